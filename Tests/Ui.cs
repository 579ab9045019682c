using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELTATRO.AppKit;

// Windows Forms runs on one thread at a time here, so the tests run one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lingo.Tests
{
    /// <summary>
    /// A user's command, standing in for the commands that carry WPF images and can't be made
    /// under Mono; the handlers take it as the command they run.
    /// </summary>
    class UserCommand : Command
    {
    }

    /// <summary>
    /// Answers the modal windows a job opens, as a user would: each window that shows is handed
    /// once to the answer, which fills it in and presses a button.
    /// </summary>
    static class Ui
    {
        public static void Answering(Action<Form> answer, Action job)
        {
            var seen = new HashSet<Form>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Visible && seen.Add(f)).ToList())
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
        public static void Later(Action step)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                timer.Dispose();
                step();
            };
            timer.Start();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static void Click(Control parent, string name)
        {
            Find<Button>(parent, name).PerformClick();
        }

        /// <summary>
        /// Answers a message box with the button whose text is given.
        /// </summary>
        public static void Press(Form messageBox, string buttonText)
        {
            Button button = messageBox.Controls.OfType<Button>().Single(b => b.Text.Replace("&", "") == buttonText);
            messageBox.DialogResult = (DialogResult)Enum.Parse(typeof(DialogResult), button.Text.Replace("&", ""));
        }

        /// <summary>
        /// The text of a message box; null for any other window.
        /// </summary>
        public static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? null : (string)text.GetValue(form);
        }

        /// <summary>
        /// Runs job, answering message boxes with OK and other top-level windows with other (when
        /// given); the messages.
        /// </summary>
        public static List<string> Messages(Action<Form> other, Action job)
        {
            var messages = new List<string>();
            Answering(form =>
            {
                string text = MessageText(form);
                if (text == null)
                {
                    if (other != null && form.TopLevel)
                        other(form);
                    return;
                }
                messages.Add(text);
                Press(form, "OK");
            }, job);
            return messages;
        }
    }
}
