/*
 * Shows the tail of the application's log on a panel and stores no settings: Init and
 * WriteSettings do nothing, IsChanged is false and IsValid is true. When the user asks to view the
 * log, its path is read from a pointer file and the log is copied to a temp file. The last 500
 * lines of the copy are then shown, and any failure appears in a warning box.
 */
using Net2Base.Generic;
using Net2MgrBase.Resources;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Net2MgrBase.Controller
{
    public class LogSettingsCtrl<T> : I_Controller where T : B.ConfigSettings
    {
        protected static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger("LogSettingsCtrl");

        private T m_settings;
        private App.Text.LogPanel m_panel;

        public bool MustBeConcealed { get; set; }

        public LogSettingsCtrl(Form baseForm, T settings, ToolTip tooltip)
        {
            m_settings = settings;

            m_panel = new App.Text.LogPanel(tooltip);
            baseForm.Controls.Add(m_panel);
            m_panel.A(new EventHandler(this.OnShowLogClicked));
            m_panel.Location = new System.Drawing.Point(38, 68);
            m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.Visible = false;
        }

        private void OnShowLogClicked(object sender, EventArgs e)
        {
            try
            {
                var logFile = GetLogFileName();
                // The copy uses a fixed temp name that is overwritten on each view, and the tail
                // is read from the copy rather than from the log itself.
                var newFile = Path.Combine(Path.GetTempPath(), "log_copy.log");
                File.Copy(logFile, newFile, true);
                m_panel.A(App.Text.TailReader.ReadLastLines(newFile, 500));
                m_logger.Debug("Log file viewed.");
            }
            catch (Exception ex)
            {
                FlexibleMessageBox.Show(ex.Message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Virtual, so a subclass can choose the company name passed to the overload.
        /// </summary>
        protected virtual string GetLogFileName()
        {
            return GetLogFileName(m_settings.E());
        }

        protected string GetLogFileName(string companyName)
        {
            // The resolved file does not hold the log; its trimmed text is the log file's path.
            // Each missing step throws an exception with its own message.
            var path = a.LogPathResolver.A(companyName);
            var pathInfo = new FileInfo(path);
            if (!pathInfo.Exists)
            {
                throw new Exception(Generic_lang.logNotFound);
            }
            var logFile = "";
            try
            {
                logFile = File.ReadAllText(path).Trim();
            }
            catch
            {
                // Any read error is replaced by this message, so the original cause is not
                // reported.
                throw new Exception("Failed to determine log file location");
            }
            if (!File.Exists(logFile))
            {
                throw new Exception("Unexpectedly failed to locate the log file");
            }
            return logFile;
        }

        public void WriteSettings()
        {
        }

        public void Init()
        {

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

        public bool IsValid()
        {
            return true;
        }

        public bool IsChanged()
        {
            return false;
        }
    }
}
