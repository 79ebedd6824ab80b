/*
 * Tests the printing path with xUnit, covering four areas: rotation of landscape and portrait
 * bitmaps, a print to a printer named PDF, and the retry or cancel error dialog, which is answered
 * by clicking its buttons from Application.Idle. The fourth area is the page layout drawn by the
 * private OnPrintPage, which the test reaches by reflection. The dialog case with a new printer
 * adds and removes a CUPS printer through lpadmin, so it needs that tool and the rights to run it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FastPrint.Tests
{
    public class FastPrintTests
    {
        /// <summary>
        /// Pixels are compared as ARGB integers because a Color read back by GetPixel carries no
        /// name, and Color equality would treat it as different from Color.Red.
        /// </summary>
        static readonly int Red = Color.Red.ToArgb();

        [Fact]
        public void RotateTurnsLandscapeClockwiseAndCopiesPortrait()
        {
            using (var landscape = new Bitmap(4, 2))
            using (var portrait = new Bitmap(2, 3))
            {
                // The red top-left pixel of a 4x2 image must land at (1,0) of the 2x4 result,
                // which is the top-right corner, so the turn is clockwise.
                landscape.SetPixel(0, 0, Color.Red);
                using (var turned = rotate.rotateBitmap(landscape))
                {
                    Assert.Equal(new Size(2, 4), turned.Size);
                    Assert.Equal(Red, turned.GetPixel(1, 0).ToArgb());
                }
                using (var copy = rotate.rotateBitmap(portrait))
                {
                    Assert.NotSame(portrait, copy);
                    Assert.Equal(portrait.Size, copy.Size);
                }
                Assert.Throws<ArgumentNullException>(() => rotate.rotateBitmap(null));
            }
        }

        [Fact]
        public void StartPrintOnThePdfPrinterSucceeds()
        {
            using (var bitmap = new Bitmap(40, 20))
                Assert.True(new BmpPrint().StartPrint(bitmap, "PDF"));
        }

        [Theory]
        [InlineData("", "指定されたプリンタが無効、または存在しません", false)]
        [InlineData("NoSuchPrinter", "印刷実行時に例外が発生しました", false)]
        [InlineData("AddedBeforeTheRetry", "印刷実行時に例外が発生しました", true)]
        public void AFailedJobOpensTheDialogThatRetriesThenPrintsOrCancels(string printer, string message, bool added)
        {
            // The first dialog is answered with retry and any second one with cancel.
            var answers = new Queue<string>(new[] { "印刷を再試行", "印刷をキャンセル" });
            var dialogs = new List<Form>();
            var texts = new List<string>();
            EventHandler answer = (s, e) =>
            {
                // Idle fires again and again while a modal dialog runs its loop, so each form is
                // handled only once by remembering it in dialogs.
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !dialogs.Contains(f));
                if (form == null) return;
                dialogs.Add(form);
                var controls = All(form).ToList();
                var click = answers.Dequeue();
                // When the printer is created before retry is clicked, the retry succeeds and no
                // second dialog appears.
                if (added)
                {
                    Lpadmin($"-p {printer} -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd");
                    _ = PrinterSettings.InstalledPrinters; // Mono reads the printer list again only here
                }
                texts.Add(string.Join("\n", controls.Select(c => c.Text)));
                ((Button)controls.First(c => c.Text == click)).PerformClick();
            };
            Application.Idle += answer;
            try
            {
                using (var bitmap = new Bitmap(40, 20))
                    Assert.Equal(added, new BmpPrint().StartPrint(bitmap, printer));
            }
            finally
            {
                Application.Idle -= answer;
                if (added) Lpadmin("-x " + printer);
            }
            // The expected count is one dialog when the retry succeeds and two when it fails again
            // and is cancelled.
            Assert.Equal(added ? 1 : 2, texts.Count);
            Assert.All(texts, text => Assert.Contains(message, text));
        }

        static void Lpadmin(string arguments) => Process.Start("lpadmin", arguments).WaitForExit();

        /// <summary>
        /// Flattens the control tree depth first, listing each parent before its children, so
        /// labels nested inside panels are found.
        /// </summary>
        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => All(c).Prepend(c));

        [Fact]
        public void OnPrintPageFitsThePictureIntoTheMarginsAndCentresIt()
        {
            var print = new BmpPrint();
            using (var picture = new Bitmap(2000, 1000))
            using (var page = new Bitmap(800, 1100))
            using (var graphics = Graphics.FromImage(page))
            {
                using (var fill = Graphics.FromImage(picture)) fill.Clear(Color.Red);
                // OnPrintPage draws the private _bitmap field, so the test sets that field
                // directly and passes a null sender.
                typeof(BmpPrint).GetField("_bitmap", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(print, picture);
                var margins = new Rectangle(50, 100, 650, 900);
                var e = new PrintPageEventArgs(graphics, margins, new Rectangle(0, 0, 800, 1100), new PageSettings());
                typeof(BmpPrint).GetMethod("OnPrintPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(print, new object[] { null, e });

                // drawn 650x325 at (50, 387)
                Assert.Equal(Red, page.GetPixel(53, 390).ToArgb());
                // Scale is min(650/2000, 900/1000) = 0.325, giving 650x325; the top is 100 + (900
                // - 325) / 2 = 387.5, and the bottom is at 712.
                Assert.Equal(Red, page.GetPixel(696, 708).ToArgb());
                // The four points outside the image sit just left of x 50, right of x 700, above y
                // 387 and below y 712.
                Assert.NotEqual(Red, page.GetPixel(46, 500).ToArgb());
                Assert.NotEqual(Red, page.GetPixel(704, 500).ToArgb());
                Assert.NotEqual(Red, page.GetPixel(300, 383).ToArgb());
                Assert.NotEqual(Red, page.GetPixel(300, 716).ToArgb());
            }
        }
    }
}
