using System;
using System.Diagnostics;
using System.Windows.Forms;
using App.Text;
using B;
using Net2MgrBase.Controller;
using Xunit;

namespace Net2MgrBase.Tests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test gets its own form, settings and
    /// page, and Dispose closes that form.
    /// </summary>
    public class MailTests : IDisposable
    {
        private readonly MainConfigForm m_form = Ui.NewForm();
        private readonly ConfigSettings m_settings = new ConfigSettings();
        private readonly MailSettingsCtrl<ConfigSettings> m_page;
        private readonly MailPanel m_panel;

        public MailTests()
        {
            m_page = new MailSettingsCtrl<ConfigSettings>(m_form, m_settings, new ToolTip());
            m_page.Init();
            m_page.Activate();
            m_panel = Ui.Find<MailPanel>(m_form);
        }

        public void Dispose()
        {
            m_form.Close();
        }

        private void Type(string caption, string text)
        {
            Ui.Field<TextBox>(m_panel, caption).Text = text;
        }

        private void TypePort(int port)
        {
            Ui.Field<NumericUpDown>(m_panel, "SMTP port").Value = port;
        }

        [Fact]
        public void ValidityFollowsPortRules()
        {
            // Starts true so that the check after enabling mail passes only if the page raised the
            // event with false.
            bool reported = true;
            m_page.OnValidityChanged += (sender, valid) => reported = valid;
            // With mail switched off, the page is valid even though every field is empty.
            Assert.True(m_page.IsValid());
            // The first check box on the panel switches mail on, which makes the empty required
            // fields count.
            Ui.Find<CheckBox>(m_panel).Checked = true;
            Assert.False(reported);
            Type("SMTP host", "smtp.local");
            Type("Sender address", "manager@example.com");
            Type("Sender name", "Manager");
            // Host, sender address and sender name are not enough; recipients are also required.
            Assert.False(m_page.IsValid());
            Type("Recipients", "admin@example.com");
            Assert.True(reported);
            TypePort(587);
            // In this test, port 587 makes the page invalid until SMTP user and password are
            // filled in.
            Assert.False(m_page.IsValid());
            Type("SMTP user", "user");
            Type("SMTP password", "secret");
            Assert.True(m_page.IsValid());
            // A host of only white space counts as missing.
            Type("SMTP host", " ");
            Assert.False(m_page.IsValid());
        }

        [Fact]
        public void EditsAreWrittenUnderTheirAccessors()
        {
            // Both sections are switched on first, so the filter and report level values are
            // written as well.
            m_page.MailFiltersEnabled = true;
            m_page.MailReportLevelsEnabled = true;
            Ui.Find<CheckBox>(m_panel).Checked = true;
            Type("Recipients", "admin@example.com");
            Type("SMTP host", "smtp.local");
            TypePort(587);
            Type("Sender address", "manager@example.com");
            Type("Sender name", "Manager");
            Type("SMTP user", "user");
            Type("SMTP password", "secret");
            Type("Subject prefix", "[Net2] ");
            Ui.Field<NumericUpDown>(m_panel, "Filter").Value = 3;
            Ui.Field<NumericUpDown>(m_panel, "Report level").Value = 2;
            Assert.True(m_page.IsChanged());
            m_page.WriteSettings();

            // Each edited field is read back through the accessor it is written under; swapping
            // the field behind an accessor fails here.
            Assert.True(m_settings.H());
            Assert.Equal("admin@example.com", m_settings.e());
            Assert.Equal("smtp.local", m_settings.j());
            Assert.Equal(587, m_settings.l());
            Assert.Equal("manager@example.com", m_settings.k());
            Assert.Equal("Manager", m_settings.K());
            Assert.Equal("user", m_settings.P());
            Assert.Equal("secret", m_settings.o());
            Assert.Equal("[Net2] ", m_settings.L());
            Assert.True(m_settings.h() && m_settings.I());
            Assert.Equal(3, m_settings.i());
            Assert.Equal(2, m_settings.J());
            // Writing makes the page count as unchanged again.
            Assert.False(m_page.IsChanged());
        }

        [Fact]
        public void SectionsSwitchedOffAreChanges()
        {
            m_settings.b(true);
            // Switching a section off counts as a change although no field was edited, and writing
            // stores it as off.
            m_page.MailFiltersEnabled = false;
            Assert.True(m_page.IsChanged());
            m_page.WriteSettings();
            Assert.False(m_settings.h());
            m_settings.C(true);
            m_page.MailReportLevelsEnabled = false;
            Assert.True(m_page.IsChanged());
        }

        [Fact]
        public void TestEmailReachesSmtpServer()
        {
            int port = Ui.FreePort();
            // smtpd's DebuggingServer prints each message it receives to stdout; -u keeps that
            // output unbuffered, and -W ignore keeps warnings out of it.
            var server = new Process
            {
                StartInfo = new ProcessStartInfo("python3", "-u -W ignore -m smtpd -n -c DebuggingServer 127.0.0.1:" + port)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                }
            };
            server.Start();
            // The test e-mail is sent only once the server accepts connections.
            Ui.PumpUntil(() => Ui.Connects(port));
            Type("SMTP host", "127.0.0.1");
            TypePort(port);
            Type("Sender address", "manager@example.com");
            Type("Sender name", "Manager");
            Type("Subject prefix", "[Net2] ");
            // The result box is modal; the closer dismisses it so the click returns, and it
            // records the text.
            using (var boxes = new MessageBoxCloser())
            {
                Ui.Click(m_panel, "Send test e-mail");
                Ui.PumpUntil(() => boxes.Seen.Count == 1);
                Assert.StartsWith("Success", boxes.Seen[0]);
            }
            // ReadToEnd returns only once stdout closes, so the server is killed first.
            server.Kill();
            // The subject is the prefix followed by "Test e-mail": "[Net2] " with its trailing
            // space gives "[Net2] Test e-mail".
            Assert.Contains("Subject: [Net2] Test e-mail", server.StandardOutput.ReadToEnd());

            Type("SMTP host", "127.0.0.1");
            // A newly picked free port has nothing listening on it, so sending has to report an
            // error.
            TypePort(Ui.FreePort());
            using (var boxes = new MessageBoxCloser())
            {
                Ui.Click(m_panel, "Send test e-mail");
                Ui.PumpUntil(() => boxes.Seen.Count == 1);
                Assert.StartsWith("Error", boxes.Seen[0]);
            }
        }
    }
}
