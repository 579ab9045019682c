/*
 * Runs the application's shared start-up repeatedly, scripting the licence dialog and pressing OK
 * on each message box while keeping its text. Together the tests check first-run setup and
 * file-type registration, the trial's day count and end, refusal of a made-up key, and the
 * one-time update offer. The constructor deletes the licence and update-check keys under the
 * current user along with the Updates.xml file, and clears InTrial, so every test begins as a
 * first start. StartUp returns the licence dialog's heading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TELTATRO.AppKit;
using TELTATRO.CheckForUpdatesKit;
using TELTATRO.CoreKit;
using TELTATRO.InstallLingoKit;
using TELTATRO.LicensingKit;
using Xunit;
using Win32 = Microsoft.Win32;

namespace Lingo.Tests
{
    /// <summary>
    /// The program's start-up without its WPF window: App's LingoApplication, as WpfApp starts it.
    /// </summary>
    public class StartUpTests : IDisposable
    {
        /// <summary>
        /// This path under the current user holds the licence state and is deleted before each
        /// test.
        /// </summary>
        const string LicenseKey = @"Software\TorbeTra\Lingo\License";

        /// <summary>
        /// The text of every message box answered during StartUp, in order.
        /// </summary>
        readonly List<string> mMessages = new List<string>();

        public StartUpTests()
        {
            // Passing false means no error is raised when the key is absent.
            Win32.Registry.CurrentUser.DeleteSubKeyTree(LicenseKey, false);
            Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\TorbeTra\Lingo\CheckForUpdates", false);
            File.Delete("Updates.xml");
            GlobalVariables.InTrial = false;
        }

        /// <summary>
        /// The tests after these run outside a trial.
        /// </summary>
        public void Dispose()
        {
            GlobalVariables.InTrial = false;
        }

        /// <summary>
        /// Starts the application, handing the licence dialog to answer and pressing OK on
        /// message boxes; the dialog's heading.
        /// </summary>
        string StartUp(Action<LicenseDialog> answer)
        {
            string heading = null;
            Ui.Answering(form =>
            {
                if (form is LicenseDialog dialog)
                {
                    heading = Ui.Find<Label>(dialog, "Heading").Text;
                    answer(dialog);
                }
                else if (form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance) is FieldInfo text)
                {
                    mMessages.Add((string)text.GetValue(form));
                    Ui.Press(form, "OK");
                }
            }, () => new App.Lingo.LingoApplication().StartUpShared());
            return heading;
        }

        static void SetTrialStart(int daysAgo)
        {
            // Backdates the trial start in yyyy-MM-dd form. For example, 10 days ago leaves 30 −
            // 10 = 20 days.
            new Registry("Lingo/License").Set("Trial/21/Start", DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd"));
        }

        [Fact]
        public void FirstStartSetsTheProgramUpStartsTheTrialAndRegistersTheFileTypes()
        {
            string heading = StartUp(dialog => Ui.Click(dialog, "ContinueTrial"));

            Assert.Equal("30 days left in your trial of TorbeTra Lingo V7.", heading);
            Assert.IsType<App.Lingo.LingoApplication>(TELTATRO.AppKit.Application.Shared);
            Assert.Equal("TorbeTra Lingo V7", GlobalVariables.ProgramTitle);
            Assert.Equal(ReleaseStatus.Final, GlobalVariables.ReleaseStatus);
            Assert.True(GlobalVariables.InTrial);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), new Registry("Lingo/License").GetString("Trial/21/Start", null));
            // Each extension's default value under the user's Software\Classes must name its
            // ProgId.
            foreach (var type in new[] { new[] { ".liprj", "TELTATRO.Lingo.Project" }, new[] { ".liprjzip", "TELTATRO.Lingo.ProjectPackage" }, new[] { ".litdb", "TELTATRO.Lingo.Termbase" } })
            {
                using (Win32.RegistryKey key = Win32.Registry.CurrentUser.OpenSubKey(@"Software\Classes\" + type[0]))
                {
                    Assert.Equal(type[1], key.GetValue(""));
                }
            }
        }

        [Fact]
        public void TheTrialCountsDaysFromItsStartAndStopsTheProgramOnceOver()
        {
            SetTrialStart(10);
            Assert.Equal("20 days left in your trial of TorbeTra Lingo V7.", StartUp(dialog => Ui.Click(dialog, "ContinueTrial")));
            // Starting up again leaves an existing trial start untouched.
            Assert.Equal(DateTime.Today.AddDays(-10).ToString("yyyy-MM-dd"), new Registry("Lingo/License").GetString("Trial/21/Start", null));

            SetTrialStart(30);
            bool couldContinue = true;
            // Once the trial is over, ContinueTrial is disabled, and Quit makes StartUpShared
            // throw LicenseException.
            Assert.Throws<LicenseException>(() => StartUp(dialog =>
            {
                couldContinue = Ui.Find<Button>(dialog, "ContinueTrial").Enabled;
                Ui.Click(dialog, "Quit");
            }));
            Assert.False(couldContinue);
        }

        [Fact]
        public void AMadeUpKeyIsRefusedAndTheTrialGoesOn()
        {
            // A made-up key made of two base64 parts joined by a dot.
            string key = Convert.ToBase64String(Encoding.UTF8.GetBytes("7|Made up")) + "." + Convert.ToBase64String(new byte[128]);
            bool closedByActivate = false;
            StartUp(dialog =>
            {
                Ui.Find<TextBox>(dialog, "Key").Text = key;
                // Activate is clicked once the key text is in. StartUp answers the refusal message
                // with OK, the dialog does not close with OK, and ContinueTrial then closes it.
                Ui.Later(() =>
                {
                    Ui.Click(dialog, "Activate");
                    closedByActivate = dialog.DialogResult == DialogResult.OK;
                    Ui.Click(dialog, "ContinueTrial");
                });
            });

            Assert.False(closedByActivate);
            Assert.Equal(new[] { "This license key is not valid for this version." }, mMessages);
            Assert.True(GlobalVariables.InTrial);
            // The refused key is never stored.
            Assert.False(new Registry("Lingo/License").HasValue("Key"));
        }

        [Fact]
        public void ANewerVersionIsOfferedOnce()
        {
            // The update entries for this product are out of version order, with one entry for
            // another product. Only the highest version of this product, 7.2, is offered.
            File.WriteAllText("Updates.xml", "<Updates>" +
                "<Update Product=\"Lingo\" Version=\"7.0\" ReleaseDate=\"2013-02-15\" Url=\"http://vendor.example/7.0\"/>" +
                "<Update Product=\"Lingo\" Version=\"7.2\" ReleaseDate=\"2013-09-01\" Url=\"http://vendor.example/7.2\"/>" +
                "<Update Product=\"Lingo\" Version=\"7.1\" ReleaseDate=\"2013-05-01\" Url=\"http://vendor.example/7.1\"/>" +
                "<Update Product=\"Align\" Version=\"8.0\" ReleaseDate=\"2014-01-01\" Url=\"http://vendor.example/align\"/></Updates>");
            // Two start-ups produce a single message: the second does not offer the same version
            // again.
            StartUp(dialog => Ui.Click(dialog, "ContinueTrial"));
            StartUp(dialog => Ui.Click(dialog, "ContinueTrial"));

            Assert.Equal(new[] { "TorbeTra Lingo V7 7.2 is available." + Environment.NewLine + Environment.NewLine + "You can get it at http://vendor.example/7.2" }, mMessages);
        }
    }
}
