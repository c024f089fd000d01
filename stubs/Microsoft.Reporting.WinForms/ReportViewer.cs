// Stand-in for the report viewer (Microsoft.Reporting.WinForms), which no registry serves.
// The WinForms control that the program hosts: it holds a LocalReport, shows its rendered plain
// text on RefreshReport and prints that text. Built for net10.0-windows only.
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Microsoft.Reporting.WinForms
{
    /// <summary>
    /// How the report is laid out on screen.
    /// </summary>
    public enum DisplayMode
    {
        PrintLayout
    }

    /// <summary>
    /// How the report is sized to the control.
    /// </summary>
    public enum ZoomMode
    {
        PageWidth
    }

    /// <summary>
    /// Shows a local report as text.
    /// </summary>
    public class ReportViewer : UserControl
    {
        private readonly TextBox mText = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            WordWrap = true,
            ScrollBars = ScrollBars.Vertical,
            Dock = DockStyle.Fill,
            BackColor = Color.White,
            Font = new Font(FontFamily.GenericMonospace, 9f)
        };

        public ReportViewer()
        {
            Controls.Add(mText);
            LocalReport = new LocalReport();
        }

        public LocalReport LocalReport { get; private set; }

        /// <summary>
        /// Page width, the one zoom there is: the text wraps to the control's width.
        /// </summary>
        [DefaultValue(ZoomMode.PageWidth)]
        public ZoomMode ZoomMode { get; set; }

        /// <summary>
        /// The print layout sets the page off from a grey margin.
        /// </summary>
        public void SetDisplayMode(DisplayMode mode)
        {
            Padding = new Padding(12);
            BackColor = SystemColors.ControlDark;
        }

        /// <summary>
        /// Starts over with an empty report.
        /// </summary>
        public void Reset()
        {
            LocalReport = new LocalReport();
            mText.Clear();
        }

        public void RefreshReport()
        {
            mText.Text = Regex.Replace(LocalReport.RenderText(), "\r?\n", "\r\n");
        }

        /// <summary>
        /// Lets the user pick a printer, then prints the report's text, as many lines as fit on
        /// each page.
        /// </summary>
        public DialogResult PrintDialog()
        {
            using (PrintDocument document = new PrintDocument())
            using (System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog { Document = document, UseEXDialog = true })
            {
                DialogResult result = dialog.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    string[] lines = Regex.Split(LocalReport.RenderText(), "\r?\n");
                    int next = 0;
                    document.PrintPage += (sender, e) =>
                    {
                        float lineHeight = mText.Font.GetHeight(e.Graphics);
                        float y = e.MarginBounds.Top;
                        while (next < lines.Length && (y == e.MarginBounds.Top || y + lineHeight <= e.MarginBounds.Bottom))
                        {
                            e.Graphics.DrawString(lines[next++], mText.Font, Brushes.Black, e.MarginBounds.Left, y);
                            y += lineHeight;
                        }
                        e.HasMorePages = next < lines.Length;
                    };
                    document.Print();
                }
                return result;
            }
        }
    }
}
