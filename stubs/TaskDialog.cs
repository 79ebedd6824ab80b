// Stand-in for Ookii.Dialogs.WinForms' TaskDialog, which the NuGet registry here does not serve:
// only what BmpPrint uses, shown as a plain modal Windows Forms dialog.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ookii.Dialogs.WinForms
{
    public enum TaskDialogButtonStyle { Standard, CommandLinks }

    public enum TaskDialogIcon { Custom, Error }

    public class TaskDialogButton
    {
        public TaskDialogButton(string text) { Text = text; }

        public string Text { get; }
    }

    public class TaskDialog : Component
    {
        public string WindowTitle { get; set; }
        public string MainInstruction { get; set; }
        public string Content { get; set; }
        public string ExpandedInformation { get; set; }
        /// <summary>
        /// The stub never reads ButtonStyle, so CommandLinks still gives plain buttons; the real
        /// TaskDialog draws command links for that style.
        /// </summary>
        public TaskDialogButtonStyle ButtonStyle { get; set; }
        public TaskDialogIcon MainIcon { get; set; }
        public List<TaskDialogButton> Buttons { get; } = new List<TaskDialogButton>();

        /// <summary>Returns the button that was clicked, or null when the window is closed.</summary>
        public TaskDialogButton ShowDialog()
        {
            TaskDialogButton clicked = null;
            using (var form = new Form { Text = WindowTitle, Width = 560, Height = 500 })
            {
                var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
                if (MainIcon == TaskDialogIcon.Error)
                    panel.Controls.Add(new PictureBox { Image = SystemIcons.Error.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize });
                panel.Controls.Add(new Label { Text = MainInstruction, AutoSize = true, Font = new Font(form.Font.FontFamily, 12) });
                panel.Controls.Add(new Label { Text = Content, AutoSize = true });
                foreach (var button in Buttons)
                {
                    var link = new Button { Text = button.Text, Width = 500, Height = 32, TextAlign = ContentAlignment.MiddleLeft };
                    link.Click += (s, e) => { clicked = button; form.Close(); };
                    panel.Controls.Add(link);
                }
                // Expanded information is always visible here, while the real TaskDialog keeps it
                // collapsed behind an expander by default.
                panel.Controls.Add(new TextBox { Text = ExpandedInformation, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Width = 500, Height = 160 });
                form.Controls.Add(panel);
                form.ShowDialog();
            }
            return clicked;
        }
    }
}
