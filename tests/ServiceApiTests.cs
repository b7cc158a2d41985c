/*
 * Tests the service API settings page with the directory in Ui.Stubs first on PATH and NETSH_STATE
 * pointing at a temp file. After each save, the test reads the text left in that file to see which
 * firewall rule and URL reservations were recorded for the chosen interface type. The constructor
 * builds the page, calls Init and Activate, and finds its panel. The tests then set fields and
 * either save or watch validity.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App.Text;
using Net2Base.DAO;
using Net2MgrBase.Controller;
using Xunit;

namespace Net2MgrBase.Tests
{
    /// <summary>
    /// The service API page with the netsh stand-in first on the PATH.
    /// </summary>
    public class ServiceApiTests : IDisposable
    {
        private readonly MainConfigForm m_form = Ui.NewForm();
        private readonly string m_state = Path.GetTempFileName();
        private readonly ServiceAPISettingsCtrl m_page;
        private readonly ServiceApiPanel m_panel;

        public ServiceApiTests()
        {
            Ui.FreshSettings();
            // GetTempFileName creates an empty file. Deleting it means the file is only present
            // once something writes to it.
            File.Delete(m_state);
            Environment.SetEnvironmentVariable("NETSH_STATE", m_state);
            string path = Environment.GetEnvironmentVariable("PATH");
            // Avoids prepending the directory again each time a test class is constructed in the
            // same process.
            if (!path.StartsWith(Ui.Stubs))
            {
                Environment.SetEnvironmentVariable("PATH", Ui.Stubs + Path.PathSeparator + path);
            }
            m_page = new ServiceAPISettingsCtrl(m_form, new ServiceApiSettings(), new ToolTip());
            m_page.Init();
            m_page.Activate();
            m_panel = Ui.Find<ServiceApiPanel>(m_form);
        }

        public void Dispose()
        {
            m_form.Close();
            File.Delete(m_state);
        }

        /// <summary>
        /// Selects the interface type, writes the settings, and returns the state file as it stands
        /// after that write.
        /// </summary>
        private string SaveAs(ServiceAPIInterfaceType type)
        {
            Ui.Field<ComboBox>(m_panel, "Interface").SelectedItem = type;
            m_page.WriteSettings();
            return File.ReadAllText(m_state);
        }

        [Fact]
        public void SavingSetsFirewallRuleAndReservationForType()
        {
            Ui.Field<NumericUpDown>(m_panel, "Port").Value = 8443;
            string state = SaveAs(ServiceAPIInterfaceType.RemoteIPAccess);
            Assert.Contains("\"name\": \"Net2MgrBaseTestService Service API In\"", state);
            Assert.Contains("\"localport\": \"8443\"", state);
            Assert.Contains("Net2MgrBaseTestService.exe\"", state);
            Assert.Contains("\"https://+:8443/\"", state);

            // LocalHost drops the inbound firewall rule and the wildcard reservation, leaving only
            // the localhost one. None leaves no https reservation at all.
            state = SaveAs(ServiceAPIInterfaceType.LocalHost);
            Assert.DoesNotContain("Service API In", state);
            Assert.DoesNotContain("https://+:8443/", state);
            Assert.Contains("\"https://localhost:8443/\"", state);

            state = SaveAs(ServiceAPIInterfaceType.None);
            Assert.DoesNotContain("Service API In", state);
            Assert.DoesNotContain("https://", state);
        }

        [Fact]
        public void CertificateFieldsNeededUnlessTypeIsNone()
        {
            // Starts as true, so the later false shows that OnValidityChanged actually fired.
            bool reported = true;
            m_page.OnValidityChanged += (sender, valid) => reported = valid;
            Assert.True(m_page.IsValid());
            Ui.Field<ComboBox>(m_panel, "Interface").SelectedItem = ServiceAPIInterfaceType.LocalHost;
            Assert.False(reported);
            Ui.Field<TextBox>(m_panel, "Certificate file").Text = "api.pfx";
            Ui.Field<TextBox>(m_panel, "Certificate password").Text = "secret";
            Ui.Field<TextBox>(m_panel, "Certificate store").Text = "My";
            // Three certificate fields are not enough. Filling the friendly name then raises
            // OnValidityChanged with true.
            Assert.False(m_page.IsValid());
            Ui.Field<TextBox>(m_panel, "Friendly name").Text = "Service API";
            Assert.True(reported);
            Assert.True(m_page.IsChanged());
        }
    }
}
