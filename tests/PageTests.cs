/*
 * Exercises the report, log and licence pages against a real shown form. Each test builds a page
 * controller on m_form, drives the panel it adds through the Ui helpers, and checks both what the
 * panel shows and what ends up in the settings objects or on disk. The constructor clears the test
 * settings folder before loading ConfigSettings, so each test starts without a settings file.
 * Dispose closes the form so panels from one test do not carry into the next. MessageBoxCloser
 * closes and records any message boxes raised, so tests can check their text without blocking.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using a;
using App.Text;
using B;
using Net2Base.DAO;
using Net2MgrBase.Controller;
using Xunit;

namespace Net2MgrBase.Tests
{
    /// <summary>
    /// The report, log and licence pages on a form, as MainConfigFormCtrl builds them.
    /// </summary>
    public class PageTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so the form is built and shown
        /// before the settings folder is cleared.
        /// </summary>
        private readonly MainConfigForm m_form = Ui.NewForm();
        private readonly ConfigSettings m_settings;

        public PageTests()
        {
            // Must come before Load so that the load starts from no settings file.
            Ui.FreshSettings();
            m_settings = ConfigSettings.Load<ConfigSettings>();
        }

        public void Dispose()
        {
            m_form.Close();
        }

        [Fact]
        public void ReportPageShowsEditsAndStoresAllSix()
        {
            var settings = new ReportSettings { WarningReport = true, ReportsDestination = "old.local", ReportsPort = 25 };
            var page = new ReportSelectionCtrl(m_form, settings, new ToolTip());
            page.Init();
            page.Activate();
            var panel = Ui.Find<ReportSelectionPanel>(m_form);
            Assert.True(panel.WarningReportActive);
            Assert.Equal("old.local", panel.ReportsDestination);
            Assert.False(page.IsChanged());

            // WarningReport is the only flag set to true, so flipping every check box turns it off
            // and the other three on. The final assertions cover all six values: four flags,
            // destination and port.
            foreach (CheckBox box in panel.Controls.OfType<CheckBox>())
            {
                box.Checked = !box.Checked;
            }
            Assert.True(page.IsChanged());
            Ui.Field<TextBox>(panel, "Destination host").Text = "new.local";
            Ui.Field<NumericUpDown>(panel, "Destination port").Value = 2525;
            page.WriteSettings();
            Assert.True(settings.ActivityReport && !settings.WarningReport && settings.ErrorReport && settings.NotifyOnChange);
            Assert.Equal("new.local", settings.ReportsDestination);
            Assert.Equal(2525, settings.ReportsPort);
        }

        [Fact]
        public void ShowLogShowsLastFiveHundredLines()
        {
            var page = new LogSettingsCtrl<ConfigSettings>(m_form, m_settings, new ToolTip());
            page.Activate();
            var panel = Ui.Find<LogPanel>(m_form);
            // The first click comes before any log path has been written, so the page reports a
            // missing log file. PumpUntil waits up to 20 seconds for that box to be seen.
            using (var boxes = new MessageBoxCloser())
            {
                Ui.Click(panel, "Show log");
                Ui.PumpUntil(() => boxes.Seen.Count == 1);
                Assert.Contains("log file was not found", boxes.Seen[0]);
            }

            string log = Path.GetTempFileName();
            // The file has 600 lines and the panel keeps 500, so the first line shown is 600 - 500
            // + 1 = 101.
            File.WriteAllLines(log, Enumerable.Range(1, 600).Select(i => "line " + i));
            // Puts the temp log's path, with a trailing newline, into the file named by
            // LogPathResolver.A(m_settings.E()). The second click then finds the log.
            File.WriteAllText(LogPathResolver.A(m_settings.E()), log + "\n");
            Ui.Click(panel, "Show log");
            string[] shown = Ui.Find<TextBox>(panel).Lines;
            Assert.Equal(500, shown.Length);
            Assert.Equal("line 101", shown[0]);
            Assert.Equal("line 600", shown[499]);
        }

        [Fact]
        public void LicenceStatusFollowsLicenceControl()
        {
            var control = new TestLicenceControl { Licensed = true };
            // Each call builds a new LicenceHandlerCtrl, which adds another LicencePanel. Last()
            // picks the newest panel, and its bold label holds the status text.
            Func<string> status = () =>
            {
                new LicenceHandlerCtrl<ConfigSettings>(m_form, m_settings, control, new ToolTip()).Init();
                return Ui.Find<Label>(m_form.Controls.OfType<LicencePanel>().Last(), l => l.Font.Bold).Text;
            };
            Assert.Equal("Licensed", status());
            control.Licensed = false;
            control.TrialValid = true;
            Assert.Equal("Not licensed, trial: 30 days left", status());
            control.TrialValid = false;
            Assert.Equal("Not licensed, the trial has expired.", status());
        }

        [Fact]
        public void ValidateStoresKeyAndKindChangeLoadsItsKey()
        {
            m_settings.A(LicenceKind.MED);
            m_settings.F("MED-KEY");
            var page = new LicenceHandlerCtrl<ConfigSettings>(m_form, m_settings, new TestLicenceControl(), new ToolTip());
            page.Init();
            page.Activate();
            var panel = Ui.Find<LicencePanel>(m_form);
            var kinds = new System.Collections.Generic.List<int>();
            page.OnLicenceTypeChanged += (sender, value) => kinds.Add(value);
            var key = Ui.Field<TextBox>(panel, "Licence key");
            var kind = Ui.Field<ComboBox>(panel, "Licence kind");
            Assert.Equal("MED-KEY", key.Text);

            // SMALL has no stored key, so the key box empties. Switching back reloads "MED-KEY".
            // Each switch adds one value to kinds, giving two entries in order.
            kind.SelectedItem = LicenceKind.SMALL;
            Assert.Equal("", key.Text);
            kind.SelectedItem = LicenceKind.MED;
            Assert.Equal("MED-KEY", key.Text);
            Assert.Equal(new[] { 1, 2 }, kinds);

            key.Text = "NEW-KEY";
            using (var boxes = new MessageBoxCloser())
            {
                // TestLicenceControl leads Validate to show one box whose caption starts with
                // "Warning". The key is still stored, as the fresh Load below shows.
                Ui.Click(panel, "Validate");
                Assert.StartsWith("Warning", boxes.Seen.Single());
            }
            Assert.Equal("NEW-KEY", ConfigSettings.Load<ConfigSettings>().p());

            string file = Path.Combine(Path.GetTempPath(), m_settings.f());
            // Reads the panel's private StringCallback field Fp by reflection and calls it with a
            // temp path, so the file write is tested without going through the panel's buttons.
            var writeFile = (StringCallback)typeof(LicencePanel).GetField("Fp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
            using (var boxes = new MessageBoxCloser())
            {
                writeFile(file);
                Assert.StartsWith("Success", boxes.Seen.Single());
            }
            // The written file holds two lines: the licence kind name, then the key.
            Assert.Equal(new[] { "MED", "NEW-KEY" }, File.ReadAllLines(file));
        }
    }
}
