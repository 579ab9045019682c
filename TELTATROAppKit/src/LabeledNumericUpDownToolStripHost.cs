using System;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
    /// <summary>
    /// A tool strip control of a label and a number box. The command it belongs to runs with the
    /// number when the user enters one; the editor's UI updates hand it the command's state.
    /// </summary>
    public class LabeledNumericUpDownToolStripHost : ToolStripControlHost, INumericUpDown
    {
        readonly NumericUpDown mNumber;

        public LabeledNumericUpDownToolStripHost(string text)
            : base(new FlowLayoutPanel { AutoSize = true, WrapContents = false, BackColor = System.Drawing.Color.Transparent })
        {
            mNumber = new NumericUpDown { Minimum = 1, Maximum = 1, Width = 60 };
            Label label = new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };
            Control.Controls.Add(label);
            Control.Controls.Add(mNumber);
            mNumber.KeyDown += (sender, e) =>
            {
                if (e.KeyCode != Keys.Enter)
                    return;
                e.SuppressKeyPress = true;
                OnValueEntered();
            };
            mNumber.ValueChanged += (sender, e) =>
            {
                if (mNumber.Focused)
                    OnValueEntered();
            };
        }

        /// <summary>
        /// Raised when the user enters a number.
        /// </summary>
        public event EventHandler ValueEntered;

        public decimal Minimum
        {
            get
            {
                return mNumber.Minimum;
            }
            set
            {
                if (value > mNumber.Maximum)
                {
                    mNumber.Maximum = value;
                }
                mNumber.Minimum = value;
            }
        }

        public decimal Maximum
        {
            get { return mNumber.Maximum; }
            set { mNumber.Maximum = Math.Max(value, mNumber.Minimum); }
        }

        /// <summary>
        /// The number shown; a value set is read as a number and kept within the box's range.
        /// </summary>
        public object Value
        {
            get { return mNumber.Value; }
            set { mNumber.Value = Math.Min(Math.Max(value.GetDecimalValue(mNumber.Minimum), mNumber.Minimum), mNumber.Maximum); }
        }

        /// <summary>
        /// Shows the state an update pass found for the command.
        /// </summary>
        public virtual void Update(CommandContext cc)
        {
            if (cc.Value != null)
                Value = cc.Value;
            Enabled = cc.Enabled;
        }

        void OnValueEntered()
        {
            if (ValueEntered != null)
                ValueEntered(this, EventArgs.Empty);
        }
    }
}
