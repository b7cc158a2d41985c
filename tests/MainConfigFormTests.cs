using System.Linq;
using System.Windows.Forms;
using a;
using App.Text;
using B;
using Net2MgrBase.Controller;
using Xunit;

namespace Net2MgrBase.Tests
{
    /// <summary>
    /// A licence control of the tests' own; each answer is set by the test.
    /// </summary>
    internal class TestLicenceControl : I_LicenceControl
    {
        /// <summary>
        /// Public fields let a test change the answers between calls.
        /// </summary>
        public bool Licensed, TrialValid;

        /// <summary>
        /// The kind is ignored, so every kind gets the same answer.
        /// </summary>
        public bool IsLicensed(LicenceKind lt = default(LicenceKind)) { return Licensed; }
        public bool IsTrialValid() { return TrialValid; }
        public string GetMachineIdentifier() { return "test"; }
    }

    public class MainConfigFormTests
    {
        [Fact]
        public void ChangeSavedFromReportsPageIsLoadedAgain()
        {
            Ui.FreshSettings();
            var stored = ConfigSettings.Load<ConfigSettings>();
            // Set and saved before the form is created; the test depends on the form starting from
            // this stored state.
            stored.Net2Configured = true;
            stored.W();

            MainConfigForm form = new MainConfigFormCtrl<ConfigSettings, UserSettings>().CreateForm(new TestLicenceControl());
            form.Show();
            // The form is expected to show six page buttons.
            Assert.Equal(6, form.PageButtons.Controls.Count);
            Ui.Click(form.PageButtons, "Reports");
            var panel = Ui.Find<ReportSelectionPanel>(form);
            Assert.True(panel.Visible);
            // Opening the Reports page hides the Net2 connection page.
            Assert.False(Ui.Find<Net2ConnectionPanel>(form).Visible);
            Ui.Field<TextBox>(panel, "Destination host").Text = "reports.local";
            Assert.True(form.SaveButton.Enabled);
            form.SaveButton.PerformClick();
            form.Close();

            // Loading from disk again shows that Save wrote the file and did not only change
            // memory.
            Assert.Equal("reports.local", ConfigSettings.Load<ConfigSettings>().ReportSettings.ReportsDestination);
        }
    }
}
