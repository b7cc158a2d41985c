using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using App.Text;
using log4net;
using Net2Base;
using Net2MgrBase.Properties;

namespace Net2MgrBase.Controller
{
    /// <summary>
    /// Builds the settings window: loads the settings, creates the six pages on the form, shows one
    /// page at a time, keeps Save enabled while every page is valid and saves the changed pages.
    /// </summary>
    public class MainConfigFormCtrl<T, Y, F>
            where T : B.ConfigSettings, new()
            where Y : B.UserSettings, new()
            where F : MainConfigForm, new()
    {
        private static readonly ILog m_logger = LogManager.GetLogger("MainConfigFormCtrl");

        private readonly List<I_Controller> m_pages = new List<I_Controller>();
        private I_Controller m_shownPage;
        private T m_settings;
        private F m_form;

        /// <summary>
        /// Loads the settings and returns the window with its pages, the first page shown.
        /// </summary>
        public F CreateForm(I_LicenceControl licenceControl)
        {
            // Loaded once, and every page edits this same instance, which Save writes out.
            m_settings = B.ConfigSettings.Load<T>();
            m_form = new F();
            var toolTip = new ToolTip();

            var net2Page = new Net2ConnectionCtrl<T>(new Net2Client(), m_form, m_settings, toolTip);
            var mailPage = new MailSettingsCtrl<T>(m_form, m_settings, toolTip);
            var apiPage = new ServiceAPISettingsCtrl(m_form, m_settings.ServiceApiSettings, toolTip);
            // Any of these three pages reporting validity makes Save re-check every page.
            net2Page.OnValidityChanged += OnValidityChanged;
            mailPage.OnValidityChanged += OnValidityChanged;
            apiPage.OnValidityChanged += OnValidityChanged;
            // Page buttons appear in the order the pages are added.
            AddPage("Net2", net2Page);
            AddPage("Mail", mailPage);
            AddPage("Reports", new ReportSelectionCtrl(m_form, m_settings.ReportSettings, toolTip));
            AddPage("Service API", apiPage);
            AddPage("Licence", new LicenceHandlerCtrl<T>(m_form, m_settings, licenceControl, toolTip));
            AddPage("Log", new LogSettingsCtrl<T>(m_form, m_settings, toolTip));

            Settings geometry = Settings.Default;
            m_form.Size = new Size(geometry.window_width, geometry.window_height);
            // -1 in either coordinate means no stored position, so Windows places the window.
            if (geometry.window_top != -1 && geometry.window_left != -1)
            {
                m_form.StartPosition = FormStartPosition.Manual;
                m_form.Location = new Point(geometry.window_left, geometry.window_top);
            }
            // The geometry is stored on every close, whether or not the settings were saved.
            m_form.FormClosing += (sender, e) => StoreGeometry();
            m_form.SaveButton.Click += (sender, e) => Save();

            // Shows the first page that is not concealed. When every page is concealed, null is
            // passed and no page is shown.
            ShowPage(m_pages.FirstOrDefault(page => !page.MustBeConcealed));
            // Sets the starting state of Save, and the arguments are ignored.
            OnValidityChanged(this, true);
            return m_form;
        }

        private void AddPage(string caption, I_Controller page)
        {
            // Init runs before MustBeConcealed is read. Concealed pages are kept in m_pages but
            // get no button.
            page.Init();
            m_pages.Add(page);
            if (!page.MustBeConcealed)
            {
                var button = new Button { Text = caption, AutoSize = true };
                button.Click += (sender, e) => ShowPage(page);
                m_form.PageButtons.Controls.Add(button);
            }
        }

        private void ShowPage(I_Controller page)
        {
            // The old page is deactivated before the new one is activated.
            m_shownPage?.DeActivate();
            m_shownPage = page;
            page?.Activate();
        }

        private void OnValidityChanged(object sender, bool valid)
        {
            // The reported value is ignored, and one invalid page keeps Save disabled.
            m_form.SaveButton.Enabled = m_pages.All(page => page.IsValid());
        }

        /// <summary>
        /// Writes each changed page into the settings, then the settings file.
        /// </summary>
        private void Save()
        {
            // Unchanged pages are not written. W runs even when no page changed.
            foreach (I_Controller page in m_pages.Where(page => page.IsChanged()))
            {
                page.WriteSettings();
            }
            m_settings.W();
            m_logger.Debug("Settings saved.");
        }

        private void StoreGeometry()
        {
            Settings geometry = Settings.Default;
            geometry.window_width = m_form.Width;
            geometry.window_height = m_form.Height;
            geometry.window_top = m_form.Top;
            geometry.window_left = m_form.Left;
            geometry.Save();
        }
    }
}
