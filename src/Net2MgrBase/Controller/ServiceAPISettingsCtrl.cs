/*
 * Edits the service API settings (interface type, port, certificate store, friendly name, store
 * location, certificate file and password) through a panel. On save it applies them to the Windows
 * firewall and to HTTPS URL ACLs through NetshAclTool. Init fills the panel, IsValid and IsChanged
 * check the panel against the rules and the saved settings, and WriteSettings copies the values
 * back. WriteSettings then updates the firewall rule and moves the ACL from the old address to the
 * new one. The panel's Change event re-evaluates validity for listeners. CheckCertificate loads
 * the certificate file with its password and shows what it contains.
 */
using log4net;
using Net2Base.DAO;
using Net2MgrBase.Resources;
using App.Text;
using NetworkUtils;
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;

namespace Net2MgrBase.Controller
{
    public class ServiceAPISettingsCtrl : I_Controller
    {
        private static readonly ILog m_logger = LogManager.GetLogger("ServiceAPISettingsCtrl");

        private ServiceApiPanel m_panel;
        private ServiceApiSettings m_settings;

        public bool MustBeConcealed { get; set; }

        public event BoolValueChangeHandler OnValidityChanged;


        public ServiceAPISettingsCtrl(Form baseForm, ServiceApiSettings settings, ToolTip tooltip)
        {
            m_settings = settings;
            m_panel = new ServiceApiPanel(tooltip);
            m_panel.CheckCertificate += HandleCheckCertificate;
            m_panel.Change += HandleChange;
            baseForm.Controls.Add(m_panel);
            m_panel.Location = new Point(38, 68);
            m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.Visible = false;
        }

        public void WriteSettings()
        {
            // The old type and port are captured before they are overwritten, so DeleteACL can
            // remove the reservation that matched them.
            Net2Base.DAO.ServiceAPIInterfaceType origServiceAPIInterfaceType = m_settings.ServiceAPIInterfaceType;
            int origServiceAPIInterfacePort = m_settings.ServiceAPIInterfacePort;

            m_settings.ServiceAPIInterfaceType = m_panel.ServiceAPIInterfaceType;
            m_settings.ServiceAPIInterfacePort = m_panel.ServiceAPIInterfacePort;
            m_settings.ServiceAPICertificateStore = m_panel.ServiceAPICertificateStore;
            m_settings.ServiceAPIFriendlyName = m_panel.ServiceAPIFriendlyName;
            m_settings.ServiceAPICertificateStoreLocation = m_panel.ServiceAPICertificateStoreLocation;
            m_settings.ServiceAPICertificate = m_panel.ServiceAPICertificate;
            m_settings.ServiceAPICertificatePassword = m_panel.ServiceAPICertificatePassword;

            // The firewall is updated first, then the old ACL is removed, then the new one is set.
            // When type and port are unchanged, the same reservation is deleted and added again.
            ConfigureFirewall(m_settings.ServiceAPIInterfacePort, m_settings.ServiceAPIInterfaceType);
            DeleteACL(origServiceAPIInterfaceType, origServiceAPIInterfacePort);
            SetACL(m_settings.ServiceAPIInterfaceType, m_settings.ServiceAPIInterfacePort);
        }

        public void Init()
        {
            m_panel.ServiceAPIInterfaceType = m_settings.ServiceAPIInterfaceType;
            m_panel.ServiceAPIInterfacePort = m_settings.ServiceAPIInterfacePort;
            m_panel.ServiceAPICertificateStore = m_settings.ServiceAPICertificateStore;
            m_panel.ServiceAPIFriendlyName = m_settings.ServiceAPIFriendlyName;
            m_panel.ServiceAPICertificateStoreLocation = m_settings.ServiceAPICertificateStoreLocation;
            m_panel.ServiceAPICertificate = m_settings.ServiceAPICertificate;
            m_panel.ServiceAPICertificatePassword = m_settings.ServiceAPICertificatePassword;
        }


        public void Activate()
        {
            m_panel.Visible = true;
        }

        public void DeActivate()
        {
            m_panel.Visible = false;
        }

        /// <summary>
        /// Type None needs nothing more. Any other type needs all four certificate fields to be
        /// non-blank. Port and store location are not checked here.
        /// </summary>
        public bool IsValid()
        {
            if (m_panel.ServiceAPIInterfaceType != Net2Base.DAO.ServiceAPIInterfaceType.None)
            {
                if (string.IsNullOrWhiteSpace(m_panel.ServiceAPICertificate) || string.IsNullOrWhiteSpace(m_panel.ServiceAPICertificatePassword) ||
                    string.IsNullOrWhiteSpace(m_panel.ServiceAPICertificateStore) || string.IsNullOrWhiteSpace(m_panel.ServiceAPIFriendlyName))
                {
                    return false;
                }
            }
            return true;
        }

        public bool IsChanged()
        {
            if (m_panel.ServiceAPIInterfaceType != m_settings.ServiceAPIInterfaceType ||
                m_panel.ServiceAPIInterfacePort != m_settings.ServiceAPIInterfacePort ||
                !m_panel.ServiceAPICertificateStore.Equals(m_settings.ServiceAPICertificateStore) ||
                !m_panel.ServiceAPIFriendlyName.Equals(m_settings.ServiceAPIFriendlyName) ||
                !m_panel.ServiceAPICertificateStoreLocation.Equals(m_settings.ServiceAPICertificateStoreLocation) ||
                !m_panel.ServiceAPICertificate.Equals(m_settings.ServiceAPICertificate) ||
                !m_panel.ServiceAPICertificatePassword.Equals(m_settings.ServiceAPICertificatePassword))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the path of the service executable next to this assembly from the unescaped
        /// CodeBase path plus ServiceName.exe. RemoteIPAccess removes any old rule and adds an
        /// inbound TCP rule for the port, limited to that executable. Every other type only removes
        /// the rule.
        /// </summary>
        private void ConfigureFirewall(int port, ServiceAPIInterfaceType apiInterface)
        {
            string serviceName = AppIdentity.ServiceName;
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            string execFilePath = System.IO.Path.Combine(Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path)), serviceName + ".exe");
            string ruleName = serviceName + " Service API In";
            var firewallManager = new Firewall();

            if (apiInterface == ServiceAPIInterfaceType.RemoteIPAccess)
            {
                m_logger.DebugFormat("Adding firewall rule '{0}': TCP Port '{1}', path '{2}'.", ruleName, port, execFilePath
                );
                // The result of this removal is ignored, so a rule that does not exist does not
                // stop the add.
                firewallManager.RemoveRule(ruleName);
                if (!firewallManager.AddInBoundRule(ruleName, Firewall.Protocol.TCP, port.ToString(), "", execFilePath, false))
                {
                    m_logger.ErrorFormat("Configuring firewall failed: {0}", firewallManager.LastError);
                    MessageBox.Show(Generic_lang.serviceAPIConfigFirewallFailed + " " + firewallManager.LastError);
                    return;
                }
            }
            else
            {
                m_logger.DebugFormat("Removing firewal rule '{0}'.", ruleName);
                if (!firewallManager.RemoveRule(ruleName))
                {
                    m_logger.ErrorFormat("Configuring firewall failed: {0}", firewallManager.LastError);
                    MessageBox.Show(Generic_lang.serviceAPIConfigFirewallFailed + " " + firewallManager.LastError);
                }
            }
        }

        /// <summary>
        /// A non-zero netsh result is turned into an exception. Like any other failure here, it is
        /// only logged as a warning and does not stop the save.
        /// </summary>
        private void DeleteACL(ServiceAPIInterfaceType apiInterface, int port)
        {
            string addrString = GetACLAddress(apiInterface, port);
            m_logger.DebugFormat("Deleting ACL for '{0}'", addrString);
            try
            {
                int reason = NetshAclTool.DeleteSSLCertACL(addrString);
                if (reason != 0)
                {
                    throw new Exception(string.Format(Generic_lang.netshResult, reason));
                }
            }
            catch (Exception ex)
            {
                m_logger.WarnFormat("Deleting ACL failed: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Nothing is set when GetACLAddress returns null, which happens for the None type. A
        /// non-zero netsh result is turned into an exception so it shares the same log entry and
        /// warning box.
        /// </summary>
        private void SetACL(ServiceAPIInterfaceType apiInterface, int port)
        {
            string addrString = GetACLAddress(apiInterface, port);
            if (addrString != null)
            {
                m_logger.DebugFormat("Setting ACL for '{0}'", addrString);
                try
                {
                    int reason = NetshAclTool.SetSSLCertACL(addrString);
                    if (reason != 0)
                    {
                        throw new Exception(string.Format(Generic_lang.netshResult, reason));
                    }
                }
                catch (Exception ex)
                {
                    m_logger.ErrorFormat("Setting ACL failed: {0}", ex.Message);
                    MessageBox.Show(Generic_lang.setACLFailed + " " + ex.Message, Generic_lang.error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private string GetACLAddress(ServiceAPIInterfaceType apiInterface, int port)
        {
            string aclAddrString = null;
            if (apiInterface == ServiceAPIInterfaceType.LocalHost)
            {
                aclAddrString = string.Format("https://localhost:{0}/", port);
            }
            else if (apiInterface == ServiceAPIInterfaceType.RemoteIPAccess)
            {
                aclAddrString = string.Format("https://+:{0}/", port);
            }
            return aclAddrString;
        }

        /// <summary>
        /// Imports every certificate in the file with the given password and lists each one's
        /// subject, issuer and expiry in a single box. Any exception from the import or the reading
        /// is shown as an error box instead.
        /// </summary>
        private void HandleCheckCertificate(object sender, EventArgs eventArgs)
        {
            try
            {
                X509Certificate2Collection coll = new X509Certificate2Collection();
                coll.Import(m_panel.ServiceAPICertificate, m_panel.ServiceAPICertificatePassword, X509KeyStorageFlags.PersistKeySet);
                StringBuilder builder = new StringBuilder();
                foreach (X509Certificate2 cert in coll)
                {
                    builder.Append("--- " + Generic_lang.certificate + " ---\r\n");
                    builder.Append("  " + Generic_lang.subject + ": " + cert.Subject + "\r\n");
                    builder.Append("  " + Generic_lang.issuer + ": " + cert.Issuer + "\r\n");
                    builder.Append("  " + Generic_lang.expires + ": " + cert.GetExpirationDateString() + "\r\n");
                }
                MessageBox.Show(builder.ToString(), Generic_lang.info, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Generic_lang.error, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Each panel edit re-runs IsValid, so the host form can enable or disable saving straight
        /// away.
        /// </summary>
        private void HandleChange(object sender, EventArgs e)
        {
            OnValidityChanged?.Invoke(this, IsValid());
        }
    }
}
