/*
 * Binds a panel of report options to ReportSettings. Init copies the settings into the panel, and
 * IsChanged compares all six options. WriteSettings copies them back and logs what will be sent
 * and where. The panel stays hidden until Activate, and IsValid always returns true, so this page
 * never blocks saving.
 */
using log4net;
using App.Text;
using System.Drawing;
using System.Windows.Forms;

namespace Net2MgrBase.Controller
{
    public class ReportSelectionCtrl : I_Controller
    {
        private static readonly ILog m_logger = LogManager.GetLogger("ReportSelectionCtrl");
        private ReportSettings m_settings;
        private ReportSelectionPanel m_panel;

        public bool MustBeConcealed { get; set; }

        /// <summary>
        /// Adds the panel to the form hidden. Init must run to load the current values before
        /// IsChanged gives a meaningful answer.
        /// </summary>
        public ReportSelectionCtrl(Form baseForm, ReportSettings settings, ToolTip tooltip)
        {
            m_settings = settings;
            m_panel = new ReportSelectionPanel(tooltip);
            baseForm.Controls.Add(m_panel);
            m_panel.Location = new Point(38, 68);
            m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.Visible = false;
        }

        public void Activate()
        {
            m_panel.Visible = true;
            m_logger.Debug("Activated.");
        }

        public void DeActivate()
        {
            m_panel.Visible = false;
        }

        public void Init()
        {
            m_panel.ActivityReportActive = m_settings.ActivityReport;
            m_panel.ErrorReportActive = m_settings.ErrorReport;
            m_panel.WarningReportActive = m_settings.WarningReport;
            m_panel.ReportsDestination = m_settings.ReportsDestination;
            m_panel.ReportsPort = m_settings.ReportsPort;
            m_panel.MessageAfterChangedActive = m_settings.NotifyOnChange;
        }

        public bool IsChanged()
        {
            // Any one of the six fields differing from the saved settings makes the page count as
            // changed.
            return m_panel.WarningReportActive != m_settings.WarningReport
                || m_panel.ActivityReportActive != m_settings.ActivityReport
                || m_panel.ErrorReportActive != m_settings.ErrorReport
                || m_panel.ReportsDestination != m_settings.ReportsDestination
                || m_panel.ReportsPort != m_settings.ReportsPort
                || m_panel.MessageAfterChangedActive != m_settings.NotifyOnChange;
        }

        public bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Copies all six options. The log line reads the destination and port back from the
        /// settings once they have been written.
        /// </summary>
        public void WriteSettings()
        {
            m_settings.ActivityReport = m_panel.ActivityReportActive;
            m_settings.WarningReport = m_panel.WarningReportActive;
            m_settings.ErrorReport = m_panel.ErrorReportActive;
            m_settings.ReportsDestination = m_panel.ReportsDestination;
            m_settings.NotifyOnChange = m_panel.MessageAfterChangedActive;
            m_settings.ReportsPort = m_panel.ReportsPort;
            m_logger.Debug($"Send activity reports: {m_panel.ActivityReportActive}, send warning reports: {m_panel.WarningReportActive}, " +
                $"send message on any modification: {m_panel.MessageAfterChangedActive} and " +
                $"send error reports: {m_panel.ErrorReportActive} at: {m_settings.ReportsDestination}:{m_settings.ReportsPort}.");
        }
    }
}
