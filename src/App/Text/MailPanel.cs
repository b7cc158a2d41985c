using System;
using System.Windows.Forms;

namespace App.Text
{
    /// <summary>
    /// The mail page: SMTP server, sender, recipients, and the filter and report-level sections
    /// that stay hidden until shown.
    /// </summary>
    public class MailPanel : SettingsPanel
    {
        /// <summary>
        /// Filter and report-level rows start hidden, and their shown state is kept in the two
        /// flags below.
        /// </summary>
        private readonly CheckBox m_useMail;
        private readonly TextBox m_recipients, m_host, m_fromAddress, m_fromName, m_user, m_password, m_subjectPrefix;
        private readonly NumericUpDown m_port, m_filter, m_reportLevel;
        private bool m_filterShown, m_reportLevelShown;
        private EventHandler m_changed;

        /// <summary>
        /// Raised when the user clicks Send test e-mail.
        /// </summary>
        public event EventHandler fm;

        public MailPanel(ToolTip toolTip) : base(toolTip)
        {
            // The lambda reads m_changed when it runs, so handlers added later through
            // A(EventHandler) are still reached.
            Action changed = () => m_changed?.Invoke(this, EventArgs.Empty);
            m_useMail = AddCheckBox("Send e-mail", "Sends messages by e-mail.", changed);
            m_recipients = AddTextBox("Recipients", "The addresses the messages go to, separated by commas.", changed);
            m_host = AddTextBox("SMTP host", "The mail server.", changed);
            m_port = AddNumber("SMTP port", "The mail server's port.", changed);
            // Lowers the int.MaxValue maximum set by AddNumber, so port values above 65535 are
            // refused.
            m_port.Maximum = 65535;
            m_fromAddress = AddTextBox("Sender address", "The address the messages come from.", changed);
            m_fromName = AddTextBox("Sender name", "The name the messages come from.", changed);
            m_user = AddTextBox("SMTP user", "The user name on the mail server.", changed);
            m_password = AddTextBox("SMTP password", "The password on the mail server.", changed);
            m_password.UseSystemPasswordChar = true;
            m_subjectPrefix = AddTextBox("Subject prefix", "Put before the subject of every message.", changed);
            m_filter = AddNumber("Filter", "Which messages are sent.", changed);
            m_reportLevel = AddNumber("Report level", "From which level messages are sent.", changed);
            // The test button raises fm, not the change handler.
            AddButton("Send test e-mail", "Sends a test message to the sender address.", () => fm?.Invoke(this, EventArgs.Empty));
            // Hiding a row also hides its caption.
            ShowRow(m_filter, false);
            ShowRow(m_reportLevel, false);
        }

        /// <summary>
        /// Adds the handler raised on any edit by the user.
        /// </summary>
        public void A(EventHandler handler)
        {
            m_changed += handler;
        }

        /// <summary>
        /// Mandatory mail ticks the use-mail box and locks it.
        /// </summary>
        public void A(bool mandatory)
        {
            // Mandatory ticks the box without raising a change. Not mandatory only unlocks the box
            // and leaves its tick as it was.
            if (mandatory)
            {
                SetQuietly(() => m_useMail.Checked = true);
            }
            m_useMail.Enabled = !mandatory;
        }

        public void a(bool useMail) { SetQuietly(() => m_useMail.Checked = useMail); }
        public bool a() { return m_useMail.Checked; }
        public void A(string recipients) { SetQuietly(() => m_recipients.Text = recipients); }
        public string A() { return m_recipients.Text; }
        public void b(string host) { SetQuietly(() => m_host.Text = host); }
        public string C() { return m_host.Text; }
        /// <summary>
        /// Setting Value outside 0 to 65535 throws ArgumentOutOfRangeException, and no change is
        /// raised.
        /// </summary>
        public void A(int port) { SetQuietly(() => m_port.Value = port); }
        public int c() { return (int)m_port.Value; }
        public void B(string fromAddress) { SetQuietly(() => m_fromAddress.Text = fromAddress); }
        public string b() { return m_fromAddress.Text; }
        public void a(string fromName) { SetQuietly(() => m_fromName.Text = fromName); }
        public string B() { return m_fromName.Text; }
        public void c(string user) { SetQuietly(() => m_user.Text = user); }
        public string d() { return m_user.Text; }
        public void C(string password) { SetQuietly(() => m_password.Text = password); }
        public string D() { return m_password.Text; }
        public void D(string subjectPrefix) { SetQuietly(() => m_subjectPrefix.Text = subjectPrefix); }
        public string E() { return m_subjectPrefix.Text; }

        /// <summary>
        /// Shows or hides the filter section.
        /// </summary>
        public void B(bool shown)
        {
            // The flag is kept because Visible reads false while the panel itself is hidden, so
            // e() reports the requested state.
            m_filterShown = shown;
            ShowRow(m_filter, shown);
        }

        public bool e() { return m_filterShown; }
        /// <summary>
        /// Values below 0 throw, because the NumericUpDown minimum stays 0.
        /// </summary>
        public void B(int filter) { SetQuietly(() => m_filter.Value = filter); }
        public int G() { return (int)m_filter.Value; }

        /// <summary>
        /// Shows or hides the report-level section.
        /// </summary>
        public void b(bool shown)
        {
            // Kept for the same reason as m_filterShown, since Visible is unreliable while the
            // panel is hidden.
            m_reportLevelShown = shown;
            ShowRow(m_reportLevel, shown);
        }

        public bool F() { return m_reportLevelShown; }
        public void a(int reportLevel) { SetQuietly(() => m_reportLevel.Value = reportLevel); }
        public int f() { return (int)m_reportLevel.Value; }
    }
}
