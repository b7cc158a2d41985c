/*
 * Binds a mail settings panel to the shared settings object. The constructor fills the panel from
 * settings and hides it on the host form; panel changes raise validity and mail-enabled events;
 * IsChanged compares panel against settings; and WriteSettings copies every value back. With mail
 * switched off in the panel the page is valid, and with it on the required fields depend on the
 * value c() returns. A panel button sends a test email using the values currently entered, not the
 * saved ones.
 */
using Net2Base.Generic;
using Net2MgrBase.Resources;
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Net2MgrBase.Controller
{
    public class MailSettingsCtrl<T> : I_Controller where T : B.ConfigSettings
    {
        protected static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger("MailSettingsCtrl");


        private bool m_mailIsMandatory;

        public bool MailSettingIsMandatory
        {
            set
            {
                m_mailIsMandatory = value;
                // Forwarded to the panel when one exists; the field is also read by the
                // constructor's mandatory-mail branch.
                if (m_panel != null)
                {
                    m_panel.A(value);
                }
            }
        }

        public bool MustBeConcealed { get; set; }

        public event BoolValueChangeHandler OnValidityChanged;
        public event BoolValueChangeHandler OnMailHandlingEnabledChanged;

        /// <summary>
        /// Last known state of the panel's mail switch, so OnMailHandlingEnabledChanged is raised
        /// only when the switch actually flips.
        /// </summary>
        private bool m_useMail;
        public bool MailFiltersEnabled
        {
            set
            {
                // Each of these enable flags is followed by reloading the matching stored value
                // into the panel.
                m_panel.B(value);
                m_panel.B(m_settings.i());
            }
        }
        public bool MailReportLevelsEnabled
        {
            set
            {
                m_panel.b(value);
                m_panel.a(m_settings.J());
            }
        }

        private T m_settings;
        private App.Text.MailPanel m_panel;

        public MailSettingsCtrl(Form baseForm, T settings, ToolTip tooltip)
        {
            m_settings = settings;

            m_panel = new App.Text.MailPanel(tooltip);
            m_panel.A(m_settings.e());
            m_panel.A(m_settings.l());
            m_panel.b(m_settings.j());
            m_panel.a(m_settings.K());
            m_panel.B(m_settings.k());
            m_panel.C(m_settings.o());
            m_panel.c(m_settings.P());
            m_panel.D(m_settings.L());
            m_panel.A(new EventHandler(this.HandleSomeChanged));
            m_panel.fm += new EventHandler(SendTestEmail);


            // Mandatory mail forces the panel switch on. Otherwise the panel switch and m_useMail
            // both start from the stored H value.
            if (m_mailIsMandatory)
            {
                m_panel.A(true);
                m_useMail = true;
            }
            else
            {
                m_panel.a(m_settings.H());
                m_useMail = m_settings.H();
            }

            baseForm.Controls.Add(m_panel);
            m_panel.Location = new System.Drawing.Point(38, 68);
            m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.Visible = false;
        }

        private void HandleSomeChanged(object sender, EventArgs e)
        {
            // Validity is reported on every change, but the mail-enabled event fires only when the
            // switch differs from m_useMail.
            if (m_useMail != m_panel.a())
            {
                m_useMail = m_panel.a();
                OnMailHandlingEnabledChanged?.Invoke(this, m_useMail);
            }
            OnValidityChanged?.Invoke(this, IsValid());
        }
       
        public bool IsValid()
        {
            if (!(m_panel.a()))
            {
                return true;
            }
            // A() must be filled whenever mail is on.
            if (string.IsNullOrWhiteSpace(m_panel.A()))
            {
                return false;
            }
            // When c() returns 25, only C, b and B are required. Any other value also requires D
            // and d, the values that GetSmtpPassWord and GetSmtpUserName return.
            if (m_panel.c() == 25)
            {
                return !(string.IsNullOrWhiteSpace(m_panel.C())
                         || string.IsNullOrWhiteSpace(m_panel.b())
                         || string.IsNullOrWhiteSpace(m_panel.B()));
            }
            else
            {
                return !(string.IsNullOrWhiteSpace(m_panel.C())
                         || string.IsNullOrWhiteSpace(m_panel.b())
                         || string.IsNullOrWhiteSpace(m_panel.B())
                         || string.IsNullOrWhiteSpace(m_panel.D())
                         || string.IsNullOrWhiteSpace(m_panel.d()));
            }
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

        /// <summary>
        /// Filter and report-level values are compared only when those sections are switched on in
        /// the panel or in the stored settings.
        /// </summary>
        public bool IsChanged()
        {
            bool ret = m_panel.a() != m_settings.H()
                        || !m_panel.C().Equals(m_settings.j())
                        || m_panel.c() != m_settings.l()
                        || !m_panel.B().Equals(m_settings.K())
                        || !m_panel.A().Equals(m_settings.e())
                        || !m_panel.b().Equals(m_settings.k())
                        || !m_panel.E().Equals(m_settings.L())
                        || !m_panel.D().Equals(m_settings.o())
                        || !m_panel.d().Equals(m_settings.P());

            // For example, with the filter section off in both the panel and the settings, a
            // differing filter value from G() is ignored.
            if (m_panel.e() || m_settings.h())
            {
                ret = ret || m_settings.h() != m_panel.e() || m_settings.i() != m_panel.G();
            }
            if (m_panel.F() || m_settings.I())
            {
                ret = ret || m_settings.I() != m_panel.F() || m_settings.J() != m_panel.f();
            }

            m_logger.DebugFormat("IsChanged() -> {0}.", ret);
            return ret;
        }

        public void WriteSettings()
        {
            // Several setters share a name and are told apart by argument type, so each call must
            // stay paired with its panel value.
            m_settings.B(m_panel.a());
            m_settings.B(m_panel.C());
            m_settings.C(m_panel.c());
            m_settings.E(m_panel.D());
            m_settings.e(m_panel.d());
            m_settings.b(m_panel.B());
            m_settings.a(m_panel.A());
            m_settings.C(m_panel.b());
            m_settings.c(m_panel.E());
            m_settings.C(m_panel.F());
            m_settings.b(m_panel.e());
            m_settings.B(m_panel.G());
            m_settings.b(m_panel.f());
            
            m_logger.DebugFormat("WriteSettings() use mail: {0}.", m_panel.a());
        }

        public bool IsMailEnabled()
        {
            return m_panel.a();
        }

        public string GetSmtpUserName()
        {
            return m_panel.d();
        }
        public string GetSmtpPassWord()
        {
            return m_panel.D();
        }
        public string GetMailFromName()
        {
            return m_panel.B();
        }

        private void SendTestEmail(object sender, EventArgs e)
        {
            // The entry assembly's name is placed into the test email body.
            var programName = Assembly.GetEntryAssembly().GetName().Name;
            try
            {
                using (new A.DisposableScope())
                {
                    // The subject is the panel's E() text plus a fixed suffix. The send runs
                    // inside an A.DisposableScope, which is disposed even when sending throws.
                    a.TestEmailSender.A(m_panel.b(), m_panel.B(), m_panel.E() + Generic_lang.subjTestEmail,
                                                                   string.Format(Generic_lang.bodyTestEmail, programName),
                                                                   m_panel.d(), m_panel.D(), m_panel.C(), m_panel.c());
                }
                FlexibleMessageBox.Show(Generic_lang.testEmailSent, Generic_lang.mbSuccess, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // Any send failure is shown by its message in an error box; success is shown only
                // after the send call returns.
                FlexibleMessageBox.Show(ex.Message, Generic_lang.mbErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
