using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

// Windows Forms runs on one thread at a time here, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lingo.Tests {
    /// <summary>
    /// Answers the modal windows a job opens, as a user would: each window that shows is handed
    /// once to the answer, which fills it in and presses a button.
    /// </summary>
    static class Ui {
        public static void Answering(Action<Form> answer, Action job) {
            var seen = new HashSet<Form>();
            using (var timer = new Timer { Interval = 50 }) {
                timer.Tick += (s, e) => {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && seen.Add(f)).ToList())
                        answer(form);
                };
                timer.Start();
                job();
            }
        }

        /// <summary>
        /// Runs a step on the window's thread once the current message loop has settled, so a
        /// step may open a further modal window.
        /// </summary>
        public static void Later(Action step) {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) => {
                timer.Dispose();
                step();
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name) {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>
        /// Answers a message box with the button whose text is given.
        /// </summary>
        public static void Press(Form messageBox, string buttonText) {
            Button button = messageBox.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == buttonText);
            messageBox.DialogResult = (DialogResult)Enum.Parse(typeof(DialogResult), button.Text.Replace("&", ""));
        }
    }
}
