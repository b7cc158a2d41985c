using System;
using System.Windows.Forms;
using Net2Base.DAO;

namespace App.Text
{
    /// <summary>
    /// The service API page: interface type, port and the certificate the API is secured with.
    /// </summary>
    public class ServiceApiPanel : SettingsPanel
    {
        private readonly ComboBox m_interfaceType;
        private readonly NumericUpDown m_port;
        private readonly TextBox m_store, m_storeLocation, m_friendlyName, m_certificate, m_password;

        /// <summary>
        /// Raised when the user clicks Check certificate.
        /// </summary>
        public event EventHandler CheckCertificate;

        /// <summary>
        /// Raised on any edit by the user.
        /// </summary>
        public event EventHandler Change;

        public ServiceApiPanel(ToolTip toolTip) : base(toolTip)
        {
            Action changed = () => Change?.Invoke(this, EventArgs.Empty);
            m_interfaceType = AddComboBox("Interface", "Where the service API listens.", changed);
            // Enum.GetValues lists the values sorted by numeric value, with one item for each.
            foreach (ServiceAPIInterfaceType type in Enum.GetValues(typeof(ServiceAPIInterfaceType)))
            {
                m_interfaceType.Items.Add(type);
            }
            // Selects the first item quietly, so the getter has an item to unbox before any value
            // is set.
            SetQuietly(() => m_interfaceType.SelectedIndex = 0);
            m_port = AddNumber("Port", "The port the service API listens on.", changed);
            // Lowers AddNumber's int.MaxValue maximum, and values outside 0 to 65535 throw.
            m_port.Maximum = 65535;
            m_store = AddTextBox("Certificate store", "The store the certificate is put in.", changed);
            m_storeLocation = AddTextBox("Store location", "The location of the certificate store.", changed);
            m_friendlyName = AddTextBox("Friendly name", "The certificate's friendly name.", changed);
            m_certificate = AddTextBox("Certificate file", "The path of the certificate file (.pfx).", changed);
            m_password = AddTextBox("Certificate password", "The password of the certificate file.", changed);
            m_password.UseSystemPasswordChar = true;
            // The check button raises CheckCertificate, not Change.
            AddButton("Check certificate", "Shows the certificates in the file.", () => CheckCertificate?.Invoke(this, EventArgs.Empty));
        }

        public ServiceAPIInterfaceType ServiceAPIInterfaceType
        {
            // Unboxing a null SelectedItem would throw, which is why an item is selected in the
            // constructor.
            get { return (ServiceAPIInterfaceType)m_interfaceType.SelectedItem; }
            // The boxed enum value matches the list item by Equals, so the same value selects the
            // existing item.
            set { SetQuietly(() => m_interfaceType.SelectedItem = value); }
        }

        public int ServiceAPIInterfacePort
        {
            get { return (int)m_port.Value; }
            set { SetQuietly(() => m_port.Value = value); }
        }

        public string ServiceAPICertificateStore
        {
            get { return m_store.Text; }
            set { SetQuietly(() => m_store.Text = value); }
        }

        public string ServiceAPICertificateStoreLocation
        {
            get { return m_storeLocation.Text; }
            set { SetQuietly(() => m_storeLocation.Text = value); }
        }

        public string ServiceAPIFriendlyName
        {
            get { return m_friendlyName.Text; }
            set { SetQuietly(() => m_friendlyName.Text = value); }
        }

        public string ServiceAPICertificate
        {
            get { return m_certificate.Text; }
            set { SetQuietly(() => m_certificate.Text = value); }
        }

        public string ServiceAPICertificatePassword
        {
            get { return m_password.Text; }
            set { SetQuietly(() => m_password.Text = value); }
        }
    }
}
