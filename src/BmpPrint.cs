/*
 * Prints one bitmap on a single page to a named printer, scaled to fit inside the page margins and
 * centered. StartPrint stores the bitmap in the shared _bitmap field, and OnPrintPage reads that
 * field when the print run raises PrintPage, so the field must be set before Print is called.
 * StartPrint returns true only when Print finishes without throwing. If Print throws, a task
 * dialog offers retry, cancel or starting explorer.exe. Retry calls StartPrint again; the other
 * choices return false.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;


namespace FastPrint
{
    class BmpPrint
    {
        /// <summary>
        /// Null until StartPrint sets it, and OnPrintPage reads it on every page it draws.
        /// </summary>
        Bitmap _bitmap = null;

        public bool StartPrint(Bitmap bitmap, string PrinterName)
        {
            PrintDocument pd = new PrintDocument();

            // Must come before pd.Print, because Print raises PrintPage on this thread and
            // OnPrintPage draws whatever this field holds.
            this._bitmap = bitmap;   // 印刷する画像データをセットする


            // The dialog choice is only recorded here and is acted on after the dialog has been
            // disposed.
            bool retry = false;
            bool openDevices = false;
            string content = null;
            string expandedInformation = null;
            string summary = null;

            pd.PrintPage += new PrintPageEventHandler(OnPrintPage);
            try
            {
                pd.PrinterSettings.PrinterName = PrinterName;
                pd.Print();
            }
            catch (InvalidPrinterException ex)
            {
                summary = "指定されたプリンタが無効、または存在しません";
                expandedInformation = ex.ToString();
                content = ex.Message;
            }
            catch (Exception ex)
            {
                // Catches every other exception, so the more specific InvalidPrinterException
                // catch must stay above this one.
                summary = "印刷実行時に例外が発生しました";
                expandedInformation = ex.ToString();
                content = ex.Message;
            }

            // A null summary means neither catch ran, so the job was submitted.
            if (summary == null) return true;  //印刷に成功したらtrueを返す
            
            using (var dialog = new Ookii.Dialogs.WinForms.TaskDialog())
            {
                dialog.WindowTitle = "印刷";
                dialog.MainInstruction = "印刷に失敗しました";
                dialog.Content = $"{summary}\r\nメッセージ:{content}";
                dialog.ButtonStyle = Ookii.Dialogs.WinForms.TaskDialogButtonStyle.CommandLinks;
                dialog.MainIcon = Ookii.Dialogs.WinForms.TaskDialogIcon.Error;
                dialog.ExpandedInformation = $"例外の詳細:\r\n{expandedInformation}";

                var retryButton = new Ookii.Dialogs.WinForms.TaskDialogButton("印刷を再試行");
                var cancelButton = new Ookii.Dialogs.WinForms.TaskDialogButton("印刷をキャンセル");
                var devicesButton = new Ookii.Dialogs.WinForms.TaskDialogButton("デバイスとプリンタを開く");

                dialog.Buttons.Add(retryButton);
                dialog.Buttons.Add(cancelButton);
                dialog.Buttons.Add(devicesButton);

                // ShowDialog returns the clicked button, so cancel or closing the dialog leaves
                // both flags false and the method returns false.
                var result = dialog.ShowDialog();

                if (result == retryButton)
                {
                    retry = true;
                }
                else if (result == devicesButton)
                {
                    openDevices = true;
                }
            }

            if (retry)
            {
                // Each further failure nests another call.
                return StartPrint(this._bitmap, PrinterName);
            }

            if (openDevices)
            {
                // No job was printed on this path, so the method still returns false after
                // starting Explorer.
                System.Diagnostics.Process.Start("explorer.exe", "shell:::{A8A91A66-3A7D-4424-8D24-04E180695C7A}");
            }

            return false;
        }

        /// <summary>
        /// With 600x800 margin bounds and a 1200x900 bitmap, ratio is min(0.5, 0.889) = 0.5, so the
        /// drawn size is 600x450 with a top offset of (800-450)/2 = 175. A ratio above 1 enlarges
        /// small images.
        /// </summary>
        private void OnPrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            // 印刷可能範囲の幅と高さを取得する
            System.Drawing.Rectangle bounds = e.MarginBounds;

            // ビットマップ画像の幅と高さの縮小率を求める
            float ratio = Math.Min((float)bounds.Width / _bitmap.Width,
                                   (float)bounds.Height / _bitmap.Height);

            // 印刷する幅と高さ（1ページに収まるように縮小）を求める
            int drawWidth = (int)(_bitmap.Width * ratio);
            // The int cast truncates, so the drawn size never exceeds the bounds.
            int drawHeight = (int)(_bitmap.Height * ratio);

            // 印刷範囲の中央に印刷するための左と上のマージンを求める
            int left = bounds.Left + (bounds.Width - drawWidth) / 2;
            int top = bounds.Top + (bounds.Height - drawHeight) / 2;

            // PrintPageイベント発生時にビットマップを印刷する
            e.Graphics.DrawImage(_bitmap, left, top, drawWidth, drawHeight);

            // 印刷ページを終了する
            e.HasMorePages = false;
        }
    }

}
