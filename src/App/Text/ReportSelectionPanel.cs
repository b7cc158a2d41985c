using System.Windows.Forms;

namespace App.Text
{
    /// <summary>
    /// The report selection page: which reports are sent, where, and a message on any change.
    /// </summary>
    public class ReportSelectionPanel : SettingsPanel
    {
        private readonly CheckBox m_activity, m_warning, m_error, m_messageAfterChanged;
        private readonly TextBox m_destination;
        private readonly NumericUpDown m_port;

        public ReportSelectionPanel(ToolTip toolTip) : base(toolTip)
        {
            // These rows pass no edit action, so user edits here raise no event.
            m_activity = AddCheckBox("Send activity reports", "Sends a report of the activity.", null);
            m_warning = AddCheckBox("Send warning reports", "Sends a report of each warning.", null);
            m_error = AddCheckBox("Send error reports", "Sends a report of each error.", null);
            m_messageAfterChanged = AddCheckBox("Send a message on any change", "Sends a message whenever something changes.", null);
            m_destination = AddTextBox("Destination host", "The host the reports are sent to.", null);
            m_port = AddNumber("Destination port", "The port the reports are sent to.", null);
            // Lowers AddNumber's int.MaxValue maximum. A ReportsPort outside 0 to 65535 throws.
            m_port.Maximum = 65535;
        }

        public bool ActivityReportActive
        {
            get { return m_activity.Checked; }
            // These setters use no SetQuietly, since these rows raise no edit events.
            set { m_activity.Checked = value; }
        }

        public bool WarningReportActive
        {
            get { return m_warning.Checked; }
            set { m_warning.Checked = value; }
        }

        public bool ErrorReportActive
        {
            get { return m_error.Checked; }
            set { m_error.Checked = value; }
        }

        public bool MessageAfterChangedActive
        {
            get { return m_messageAfterChanged.Checked; }
            set { m_messageAfterChanged.Checked = value; }
        }

        public string ReportsDestination
        {
            get { return m_destination.Text; }
            set { m_destination.Text = value; }
        }

        public int ReportsPort
        {
            get { return (int)m_port.Value; }
            set { m_port.Value = value; }
        }
    }
}
