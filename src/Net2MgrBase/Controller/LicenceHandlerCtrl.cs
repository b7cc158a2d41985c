/*
 * Drives a licence panel that it creates, hides on the host form and shows only through Activate.
 * Init copies the stored settings and licence scopes into the panel, then runs a silent licence
 * check. Panel events either store the entered value and run a check with message boxes, reload
 * the panel when the licence type changes, or write a licence file to a chosen path. Each check
 * puts a licensed, trial or expired status text on the panel, and WriteSettings copies the panel's
 * values back into the shared settings object.
 */
using Net2Base.Generic;
using Net2MgrBase.Properties;
using Net2MgrBase.Resources;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Net2MgrBase.Controller
{
    public class LicenceHandlerCtrl<T> : I_LicenceController<T>, I_Controller where T : B.ConfigSettings
    {
        protected static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger("LicenceHandlerCtrl");

        protected T m_settings;
        protected App.Text.LicencePanel m_panel;
        protected I_LicenceControl m_licenceController;

        public event IntValueChangeHandler OnLicenceTypeChanged;

        public a.LicenceKind LicenceType
        {
            get
            {
                // Read live from the panel, so it gives the user's current choice before anything
                // is saved.
                return m_panel.a();
            }
        }

        public bool MustBeConcealed { get; set; }


        public Image ExportLicenceImageHigh
        {
            set
            {
                m_exportLicenceImg = value;
                if (m_panel != null)
                {
                    m_panel.A(value);
                }
            }
            get
            {
                return this.m_exportLicenceImg;
            }
        }
        /// <summary>
        /// Field initializers run before the constructor body, so this default image is already set
        /// when the constructor passes it to the panel.
        /// </summary>
        private Image m_exportLicenceImg = Properties.Resources.export_high;


        public LicenceHandlerCtrl(Form baseForm, T settings, I_LicenceControl licenceController, ToolTip tooltip)
        {
            m_settings = settings;
            m_licenceController = licenceController;

            m_panel = new App.Text.LicencePanel(tooltip);
            m_panel.A(m_settings.b());
            m_panel.A(new EventHandler(this.HandleValidation));
            m_panel.B(new EventHandler(this.HandleLicenceTypeChange));
            m_panel.Fp += new App.Text.StringCallback(this.HandleWriteLicenceFile);
            m_panel.A(m_exportLicenceImg);

            // The panel is added hidden at a fixed offset and anchored on all sides, so it resizes
            // with the form; Activate makes it visible.
            baseForm.Controls.Add(m_panel);
            m_panel.Location = new System.Drawing.Point(38, 68);
            m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.Visible = false;
        }

        public void WriteSettings()
        {
            m_settings.F(m_panel.B());
            m_settings.A(m_panel.a());
            m_logger.DebugFormat("WriteSettings() -> licenceType: {0}.", m_panel.a());
        }

        public void Init()
        {
            m_panel.B(m_settings.p());
            m_panel.A(m_settings.b());
            m_panel.a(m_settings.a(m_settings.b()));
            m_panel.b(m_settings.f());

            // A NONE scope overrides the others: the panel is set to NONE and the three size flags
            // are left untouched. Otherwise each flag shows whether its kind is present.
            var existingScopes = m_settings.G();

            if (existingScopes.Contains(a.LicenceKind.NONE))
            {
                m_panel.A(a.LicenceKind.NONE);
            }
            else
            {
                m_panel.a(existingScopes.Contains(a.LicenceKind.SMALL));
                m_panel.B(existingScopes.Contains(a.LicenceKind.MED));
                m_panel.b(existingScopes.Contains(a.LicenceKind.BIG));
            }
            // Silent, so opening the page shows the status text without a message box.
            CheckValidation(true);
        }


        public void Activate()
        {
            m_panel.Visible = true;
            m_logger.Debug("Activated");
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
            // Only the value shown by panel B and the licence type count as changes; the other
            // values loaded in Init are not compared.
            var ret = !(m_settings.p().Equals(m_panel.B()) && m_settings.b() == m_panel.a());
            m_logger.DebugFormat("IsChanged() -> {0}.", ret);
            return ret;
        }

        private void HandleValidation(object sender, EventArgs e)
        {
            // The panel value is stored before the check, so the check sees what the user just
            // entered; the check then shows a message box, and W is called on the settings
            // afterwards.
            m_settings.F(m_panel.B());
            CheckValidation(false);
            m_settings.W();
        }

        private void HandleLicenceTypeChange(object sender, EventArgs e)
        {
            // The panel is reloaded with the settings' value for the newly chosen type before the
            // silent check, and listeners receive the type as an int.
            m_panel.a(m_settings.a(m_panel.a()));
            CheckValidation(true);
            OnLicenceTypeChanged?.Invoke(this, (int)LicenceType);
        }

        private void CheckValidation(bool silent)
        {
            var licenceType = LicenceType;

            m_logger.DebugFormat("Licence: {0}.", licenceType);

            string validationInfo;
            // A full licence for the selected type wins over a valid trial, and anything else
            // counts as expired. Silent only suppresses the message box; the panel status text is
            // updated in every case.
            if (m_licenceController.IsLicensed(licenceType))
            {
                validationInfo = Generic_lang.licenced;
                if (!silent)
                {
                    FlexibleMessageBox.Show(Generic_lang.appIsLicenced, Generic_lang.mbSuccess, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                m_logger.Debug("Licence is valid.");
            }
            else if (m_licenceController.IsTrialValid())
            {
                validationInfo = string.Format(Generic_lang.notLicencedTrial, m_settings.B());
                if (!silent)
                {
                    FlexibleMessageBox.Show(Generic_lang.appIsNotLicencedInTrial, Generic_lang.mbWarningMessage, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                m_logger.Debug("Licence is trial.");
            }
            else
            {
                validationInfo = Generic_lang.trialExpired;
                if (!silent)
                {
                    FlexibleMessageBox.Show(Generic_lang.trialExpired, Generic_lang.mbWarningMessage, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                m_logger.Debug("Licence is expired.");
            }
            m_panel.A(validationInfo);
        }


        private void HandleWriteLicenceFile(string path)
        {
            try
            {
                // Any exception from writing is logged and its message shown in an error box, so
                // it does not propagate into the panel's event.
                a.LicenceFileWriter<T>.A(m_settings, m_panel.a(), path);
                FlexibleMessageBox.Show(Generic_lang.licenceFileWritten + ": " + path,
                                        Generic_lang.mbSuccess, MessageBoxButtons.OK,
                                        MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                m_logger.Error("Problem creating licence file: " + ex.Message);
                FlexibleMessageBox.Show(ex.Message,
                                        Generic_lang.mbErrorMessage, MessageBoxButtons.OK,
                                        MessageBoxIcon.Hand);
            }
        }
    }
}
