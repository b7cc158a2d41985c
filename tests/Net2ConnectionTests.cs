using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Text;
using B;
using Net2Base;
using Net2MgrBase.Controller;
using NetworkUtils;
using Xunit;

namespace Net2MgrBase.Tests
{
    public class Net2ConnectionTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so the port and form exist before
        /// the settings folder is wiped.
        /// </summary>
        private readonly int m_port = Ui.FreePort();
        private readonly Process m_server;
        private readonly MainConfigForm m_form = Ui.NewForm();
        private readonly ConfigSettings m_settings;
        private readonly Net2ConnectionCtrl<ConfigSettings> m_page;
        private readonly Net2ConnectionPanel m_panel;

        public Net2ConnectionTests()
        {
            // Wiped before loading, so the settings start from defaults.
            Ui.FreshSettings();
            m_server = Ui.StartPython(m_port, string.Format("{0}/net2server.py --port {1} --version 1.0.0 --operators {0}/operators.txt", Ui.Stubs, m_port));
            m_settings = ConfigSettings.Load<ConfigSettings>();
            // The page takes the port from the settings, not from a field; the test that sets a
            // different port later relies on this.
            m_settings.Net2Port = m_port;
            m_page = new Net2ConnectionCtrl<ConfigSettings>(new Net2Client(), m_form, m_settings, new ToolTip());
            m_page.Init();
            m_page.Activate();
            m_panel = Ui.Find<Net2ConnectionPanel>(m_form);
        }

        public void Dispose()
        {
            // The server is killed before the form closes, so it does not outlive a test.
            m_server.Kill();
            m_form.Close();
        }

        private void ConnectAndSignIn(string password, MessageBoxCloser boxes)
        {
            Ui.Field<TextBox>(m_panel, "Net2 host").Text = "127.0.0.1";
            Ui.Click(m_panel, "Connect");
            var operators = Ui.Field<ComboBox>(m_panel, "Operator");
            // Connecting finishes asynchronously; the list is complete once it holds all three
            // operators.
            Ui.PumpUntil(() => operators.Items.Count == 3);
            // The first operator is the one saved as user 1 in the sign-in test.
            operators.SelectedIndex = 0;
            Ui.Field<TextBox>(m_panel, "Password").Text = password;
            Ui.Click(m_panel, "Sign in");
            // Success and failure are both reported in a single message box.
            Ui.PumpUntil(() => boxes.Seen.Count == 1);
        }

        [Fact]
        public void SignInMakesPageValidAndIsSaved()
        {
            using (var boxes = new MessageBoxCloser())
            {
                ConnectAndSignIn("net2", boxes);
                Assert.StartsWith("Success", boxes.Seen[0]);
            }
            Assert.True(m_page.IsValid());
            // A successful sign-in counts as an unsaved change.
            Assert.True(m_page.IsChanged());
            m_page.WriteSettings();
            Assert.Equal("127.0.0.1", m_settings.Net2Host);
            Assert.Equal(1, m_settings.Net2User);
            Assert.True(m_settings.Net2Configured);
        }

        [Fact]
        public void WrongPasswordLeavesPageInvalid()
        {
            using (var boxes = new MessageBoxCloser())
            {
                ConnectAndSignIn("wrong", boxes);
                Assert.Contains("wrong password", boxes.Seen[0]);
            }
            Assert.False(m_page.IsValid());
        }

        [Fact]
        public void ConnectWhereNothingListensFailsWithMessage()
        {
            // Changed after the page was created, so the connect attempt uses a port with nothing
            // listening.
            m_settings.Net2Port = Ui.FreePort();
            using (var boxes = new MessageBoxCloser())
            {
                Ui.Field<TextBox>(m_panel, "Net2 host").Text = "127.0.0.1";
                Ui.Click(m_panel, "Connect");
                Ui.PumpUntil(() => boxes.Seen.Count == 1);
                Assert.StartsWith("Error", boxes.Seen[0]);
            }
            Assert.False(m_page.IsValid());
        }

        [Fact]
        public void StoredSignInIsRepeatedWhenPageOpens()
        {
            m_settings.Net2Host = "127.0.0.1";
            m_settings.Net2User = 2;
            m_settings.Net2Password = "desk";
            m_settings.Net2Configured = true;
            // A second page on the same form; it starts from the stored sign-in (user 2, password
            // "desk").
            var page = new Net2ConnectionCtrl<ConfigSettings>(new Net2Client(), m_form, m_settings, new ToolTip());
            page.Init();
            page.Activate();
            Ui.PumpUntil(() => page.IsValid());
            // Repeating the stored sign-in makes the page valid without counting as a change.
            Assert.False(page.IsChanged());
        }
    }
}
