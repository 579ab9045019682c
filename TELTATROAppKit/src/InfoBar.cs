/*
 * A label docked to the top, in the system tooltip colours, that wraps its text and keeps its
 * height fitted to it. Setting InfoText and every resize both measure the text at the current
 * width and set the height to match.
 */
using System.Drawing;
using System.Windows.Forms;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A bar above an editor's document that tells what the editor is for.
    /// </summary>
    public class InfoBar : Label
    {
        public InfoBar()
        {
            // AutoSize is off so that docking sets the width and FitHeight sets the height.
            AutoSize = false;
            Dock = DockStyle.Top;
            Padding = new Padding(6, 4, 6, 4);
            BackColor = SystemColors.Info;
            ForeColor = SystemColors.InfoText;
        }

        public string InfoText
        {
            get { return Text; }
            set
            {
                Text = value;
                FitHeight();
            }
        }

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);
            FitHeight();
        }

        void FitHeight()
        {
            // Measures with word breaks inside the padded width, at least 1 so a collapsed bar
            // never passes a zero or negative width; the unbounded height lets the whole text
            // count.
            Size text = TextRenderer.MeasureText(Text ?? string.Empty, Font, new Size(System.Math.Max(1, Width - Padding.Horizontal), int.MaxValue), TextFormatFlags.WordBreak);
            int height = text.Height + Padding.Vertical;
            // Setting Height raises OnResize, which calls back here; this check ends that loop
            // once the height fits.
            if (Height != height)
                Height = height;
        }
    }
}
