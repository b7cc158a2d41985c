/*
 * Runs the Net2 connection and sign-up settings panel and tracks two things: whether the Net2 link
 * is fully configured (m_net2Configured) and how far the connection has got (m_connectionState).
 * The host form reads these through IsValid and IsChanged and saves them with WriteSettings. The
 * first Activate starts an automatic connect plus sign-up on a BackgroundWorker, using the stored
 * settings. Panel buttons start a manual connect on a worker, or a manual sign-up on the calling
 * thread. The worker bodies hold lockObj while they use the Net2Client and leave the operator list
 * in m_net2Operators for the completion handlers. Edits to the host or sign-up fields clear the
 * configured flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Net2Base.Generic;
using log4net;
using Net2Base.DAO;
using Net2MgrBase.Resources;
using Net2Base;
using NetworkUtils;
using App.Text;
using System.Diagnostics;
using B;

namespace Net2MgrBase.Controller
{
    public class Net2ConnectionCtrl<T> : I_Controller where T : ConfigSettings
    {
        /// <summary>
        /// Only the manual sign-up sets INCOMPATIBLE_NET2_VERSIONS. While it is set, IsChanged
        /// reports no change whatever the panel holds.
        /// </summary>
        private enum ConnectionState
        {
            NOT_CONNECTED,
            CONNECTED,
            SIGNED_UP,
            INCOMPATIBLE_NET2_VERSIONS
        }

        protected static readonly ILog m_logger = LogManager.GetLogger("Net2ConnectionCtrl");

        private Net2ConnectionPanel m_panel;
        private Net2Client m_net2Connection;
        /// <summary>
        /// Written on a worker thread by ConnectToNet2 and read later by the completion handlers,
        /// which pass it to the panel's operator list.
        /// </summary>
        private Dictionary<int, string> m_net2Operators;
        /// <summary>
        /// Set true only after a sign-up where the version check and the operator check both pass.
        /// It drives IsValid and is copied into the settings by WriteSettings.
        /// </summary>
        private bool m_net2Configured;

        private Image m_connectedImg = Net2MgrBase.Properties.Resources.Connected;
        /// <summary>
        /// Each image property forwards to the panel once it exists. The constructor copies the
        /// defaults from the field initializers onto the panel.
        /// </summary>
        public Image DisconnectedImage
        {
            get { return m_disconnectedImg; }
            set
            {
                m_disconnectedImg = value;
                if (m_panel != null) m_panel.DisconnectedImage = value;
            }
        }
        public Image ConnectedImage
        {
            get { return m_connectedImg; }
            set
            {
                m_connectedImg = value;
                if (m_panel != null) m_panel.ConnectedImage = value;
            }
        }
        public Image AuthenticatedImage
        {
            get { return m_authenticatedImg; }
            set
            {
                m_authenticatedImg = value;
                if (m_panel != null) m_panel.AuthenticatedImage = value;
            }
        }
        public Image ErrorImage
        {
            get { return m_errorImg; }
            set
            {
                m_errorImg = value;
                if (m_panel != null) m_panel.ErrorImage = value;
            }
        }

        public bool MustBeConcealed { get; set; }

        private ConnectionState m_connectionState;
        private Image m_disconnectedImg = Net2MgrBase.Properties.Resources.Disconnected, m_errorImg = Net2MgrBase.Properties.Resources.Error, m_authenticatedImg = Net2MgrBase.Properties.Resources.Authenticated;

        private T m_settings; // Reference to General settings

        private object lockObj = new object();

        /// <summary>
        /// Makes sure the automatic connect runs on the first Activate only.
        /// </summary>
        private bool m_doActivate = true;
        public event BoolValueChangeHandler OnValidityChanged;
        public event BoolValueChangeHandler OnActivityStartStop;
        /// <summary>
        /// When a handler is attached, it replaces the default level &gt;= 0 rule in
        /// OperatorIsValid.
        /// </summary>
        public event CheckValueHandler OnCheckOperator;
        /// <summary>
        /// True while a worker is running. IsValid returns false during that time.
        /// </summary>
        private bool m_activityRunning;

        /// <summary>
        /// Wires the panel events, fills the panel from the settings, and adds the panel hidden to
        /// baseForm. Activate makes it visible.
        /// </summary>
        public Net2ConnectionCtrl(Net2Client net2Connection, Form baseForm, T settings, ToolTip tooltip)
        {
            m_settings = settings;
            // Snapshot of the saved flag. IsChanged compares the live flag against the settings,
            // so a sign-up or a reset counts as a change.
            m_net2Configured = m_settings.Net2Configured;
            m_net2Connection = net2Connection;
            m_panel = new Net2ConnectionPanel(tooltip);
            m_panel.EV_BtnConnectToNet2Click += new EventHandler(OnConnectToNet2);
            m_panel.EV_ManualSignupClick += new EventHandler(OnManualSignUpToNet2);
            m_panel.EV_Net2HostChanged += new EventHandler(OnNet2HostChanged);
            m_panel.EV_SignupParamChanged += new EventHandler(OnSignUpParamChanged);

            m_panel.DisconnectedImage = DisconnectedImage;
            m_panel.ConnectedImage = ConnectedImage;
            m_panel.AuthenticatedImage = AuthenticatedImage;
            m_panel.ErrorImage = ErrorImage;

            m_panel.Net2Host = m_settings.Net2Host;
            m_panel.Net2Password = m_settings.Net2Password;
            m_panel.Net2UserId = m_settings.Net2User;

            baseForm.Controls.Add(m_panel);
            m_panel.Location = new Point(38, 68);
            m_panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_panel.Visible = false;
        }

        public void Init()
        {

        }

        /// <summary>
        /// The stored user id is not checked. Only the saved configured flag, the password and the
        /// host must be present for the automatic attempt.
        /// </summary>
        private void OnActivationInit()
        {
            if (m_net2Configured && !string.IsNullOrWhiteSpace(m_settings.Net2Password) && !string.IsNullOrWhiteSpace(m_settings.Net2Host))
            {
                AutomaticConnectAndSignUpToNet2(m_settings.Net2User, m_settings.Net2Host, m_settings.Net2Password, m_settings.Net2Port);
            }
        }

        public string Net2Host
        {
            get { return m_panel.Net2Host; }
        }

        public int Net2OperatorId
        {
            get { return m_panel.Net2UserId; }
        }

        public string Net2Password
        {
            get { return m_panel.Net2Password; }
        }

        /// <summary>
        /// Shows the panel every time. The stored-settings connect runs only on the first call,
        /// because m_doActivate is then cleared.
        /// </summary>
        public void Activate()
        {
            m_panel.Visible = true;
            m_logger.Debug("Activated.");
            if (m_doActivate)
            {
                OnActivationInit();
                m_doActivate = false;
            }
        }

        public void DeActivate()
        {
            m_panel.Visible = false;
        }

        public bool IsValid()
        {
            return m_net2Configured && !m_activityRunning;
        }

        public bool IsChanged()
        {
            if (m_connectionState == ConnectionState.INCOMPATIBLE_NET2_VERSIONS)
            {
                m_logger.Debug("IsChanged() -> incompatible sdk version.");
                return false;
            }
            // Any difference in host, password, user id or configured flag counts as a change. For
            // example, a new successful sign-up flips m_net2Configured to true while the settings
            // still say false.
            bool isChanged = !m_panel.Net2Host.Equals(m_settings.Net2Host)
                || !m_panel.Net2Password.Equals(m_settings.Net2Password)
                || m_panel.Net2UserId != m_settings.Net2User
                || !m_net2Configured.Equals(m_settings.Net2Configured);
            m_logger.DebugFormat("IsChanged() -> result: {0}.", isChanged);
            return isChanged;
        }


        public void WriteSettings()
        {
            m_settings.Net2Host = m_panel.Net2Host;
            m_settings.Net2Password = m_panel.Net2Password;
            m_settings.Net2User = m_panel.Net2UserId;
            m_settings.Net2Configured = m_net2Configured;
            m_logger.DebugFormat("WriteSettings() -> Host: {0}, Net2 configured: {1}.", m_panel.Net2Host, m_net2Configured);
        }

        /// <summary>
        /// The tuple holds the password before the host, which is the reverse of this method's
        /// parameter order. The worker reads Item2 as the password and Item3 as the host.
        /// </summary>
        private void AutomaticConnectAndSignUpToNet2(int userId, string net2Host, string password, int port)
        {
            ActivityStartStop(true);
            BackgroundWorker w = new BackgroundWorker();
            w.DoWork += new DoWorkEventHandler(AutomaticConnectAndSignUpToTheNet2ServerASync);
            w.RunWorkerCompleted += new RunWorkerCompletedEventHandler(
                AutomaticConnectAndSignUpToTheNet2ServerCompleted);
            w.WorkerReportsProgress = false;

            var args = new Tuple<int, string, string, int>(userId, password, net2Host, port);
            w.RunWorkerAsync(args);
        }

        /// <summary>
        /// Connects, signs up, reads the operator level, then checks versions. An incompatible
        /// version is reported before the operator check. The result is "OK" or a message to show,
        /// and any exception becomes the signupFailed message.
        /// </summary>
        private void AutomaticConnectAndSignUpToTheNet2ServerASync(object sender, DoWorkEventArgs e)
        {
            lock (lockObj)
            {
                try
                {
                    Tuple<int, string, string, int> data = e.Argument as Tuple<int, string, string, int>;

                    m_net2Operators = m_net2Connection.ConnectToNet2(data.Item3, data.Item4);

                    m_net2Connection.SignupToNet2(data.Item1, data.Item2, data.Item3, data.Item4);

                    int operatorLevel = m_net2Connection.GetOperatorLevel();
                    if (!IsNet2VersionCompatible(data.Item3))
                    {
                        e.Result = Generic_lang.incompatibleSDK;
                    }
                    else if (OperatorIsValid(operatorLevel))
                    {

                        e.Result = "OK";
                    }
                    else
                    {
                        e.Result = Generic_lang.insufficientOperatorRights;
                    }
                }
                catch (Exception ex)
                {
                    e.Result = string.Format(Generic_lang.signupFailed, ex.Message);
                    m_net2Configured = false;
                }
            }
        }

        /// <summary>
        /// The "OK" sentinel from the worker decides the outcome. Any other result is treated as an
        /// error string and shown.
        /// </summary>
        private void AutomaticConnectAndSignUpToTheNet2ServerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_panel.Enabled = true;
            if ("OK".Equals(e.Result))
            {
                m_panel.SetOperatorList(m_net2Operators);
                m_panel.SetConnectionSignedUp();
                m_net2Configured = true;
                m_connectionState = ConnectionState.SIGNED_UP;
            }
            else
            {
                FlexibleMessageBox.Show((string)e.Result, Generic_lang.mbErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_panel.SetConnectionFailed();
                m_net2Configured = false;
                m_connectionState = ConnectionState.NOT_CONNECTED;
            }
            ActivityStartStop(false);
            // Raised after ActivityStartStop(false), so listeners already see the activity as
            // stopped.
            OnValidityChanged?.Invoke(this, m_net2Configured);
        }

        /// <summary>
        /// Disables the panel and marks the activity as running (or the reverse), then tells
        /// listeners. IsValid depends on m_activityRunning.
        /// </summary>
        private void ActivityStartStop(bool start)
        {
            m_panel.Enabled = !start;
            m_activityRunning = start;
            OnActivityStartStop?.Invoke(this, start);
        }

        /// <summary>
        /// Any earlier sign-up is dropped before connecting. Validity is reported as false right
        /// away, and a blank host stops the attempt before any worker starts.
        /// </summary>
        private void OnConnectToNet2(object sender, EventArgs e)
        {
            string net2Host = m_panel.Net2Host;
            m_net2Configured = false;
            OnValidityChanged?.Invoke(this, false);
            ActivityStartStop(true);
            if (string.IsNullOrWhiteSpace(net2Host))
            {
                FlexibleMessageBox.Show(Generic_lang.net2HostNotEmpty, Generic_lang.mbWarningMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                ActivityStartStop(false);
                return;
            }

            BackgroundWorker w = new BackgroundWorker();
            w.DoWork += new DoWorkEventHandler(ManualConnectToTheNet2ServerASync);
            w.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ManualConnectToTheNet2ServerCompleted);
            w.WorkerReportsProgress = false;
            w.RunWorkerAsync(net2Host);

        }

        /// <summary>
        /// A null operator list counts as a failed connection, the same as an exception.
        /// </summary>
        private void ManualConnectToTheNet2ServerASync(object sender, DoWorkEventArgs e)
        {
            lock (lockObj)
            {
                try
                {
                    m_net2Operators = m_net2Connection.ConnectToNet2((string)e.Argument, m_settings.Net2Port);
                    if (m_net2Operators == null)
                    {
                        e.Result = Generic_lang.net2ConnectionFailed;
                        m_net2Configured = false;
                    }
                    else
                    {
                        e.Result = "OK";
                    }
                }
                catch (Exception ex)
                {
                    e.Result = string.Format(Generic_lang.netConnectionFailedWithMess, ex.Message);
                    m_net2Configured = false;
                }
            }
        }

        /// <summary>
        /// Success only moves the state to CONNECTED. m_net2Configured stays false, as
        /// OnConnectToNet2 left it, until a sign-up succeeds.
        /// </summary>
        private void ManualConnectToTheNet2ServerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ActivityStartStop(false);
            if ("OK".Equals(e.Result))
            {
                m_panel.SetOperatorList(m_net2Operators);
                m_panel.SetConnectionEstablished();
                m_connectionState = ConnectionState.CONNECTED;
            }
            else
            {
                FlexibleMessageBox.Show((string)e.Result, Generic_lang.mbErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_net2Configured = false;
                m_panel.SetConnectionFailed();
                m_connectionState = ConnectionState.NOT_CONNECTED;
            }
        }

        /// <summary>
        /// A new host invalidates both the connection and the sign-up, whatever the current state.
        /// </summary>
        private void OnNet2HostChanged(object sender, EventArgs e)
        {

            m_net2Configured = false;
            m_panel.SetConnectionFailed();
            m_connectionState = ConnectionState.NOT_CONNECTED;
            OnValidityChanged?.Invoke(this, false);
        }

        /// <summary>
        /// The flag is always cleared. The state drops back to CONNECTED, and listeners are
        /// notified, only when the state was SIGNED_UP.
        /// </summary>
        private void OnSignUpParamChanged(object sender, EventArgs e)
        {
            m_net2Configured = false;
            if (m_connectionState == ConnectionState.SIGNED_UP)
            {
                m_connectionState = ConnectionState.CONNECTED;
                m_panel.SetConnectionEstablished();
                OnValidityChanged?.Invoke(this, false);
            }
        }

        /// <summary>
        /// Default rule: any level of 0 or more passes. For example, 0 is accepted and -1 is
        /// rejected.
        /// </summary>
        protected bool OperatorIsValid(int operatorLevel)
        {
            if (OnCheckOperator != null)
            {
                return OnCheckOperator(this, operatorLevel);
            }
            else
            {
                return operatorLevel >= 0;
            }
        }

        /// <summary>
        /// A host on the local machine always passes. For any other host the result comes from
        /// UserSettings.IsBackwardCompatible on the server and SDK version arrays.
        /// </summary>
        private bool IsNet2VersionCompatible(string host)
        {
            int[] versionServer = m_net2Connection.GetVersion();
            int[] versionSdk = m_net2Connection.GetSdkVersion();
            string sdkStringVersion = m_net2Connection.GetSdkStringVersion();
            string serverVersion = m_net2Connection.GetServerVersion();
            m_logger.DebugFormat("Server version found: [{0}], SDK version found: [{1}], the Net2 server is running on host: [{2}].", serverVersion, sdkStringVersion, host);

            if (NetworkUtils.AdapterUtils.IsLocalAddress(host)) // if the server is found on the local machine then return true
            {
                return true;
            }
            else
            {
                return UserSettings.IsBackwardCompatible(versionServer, versionSdk);
            }
        }

        /// <summary>
        /// Runs synchronously, without lockObj or ActivityStartStop. It uses the port from the
        /// settings, not from the panel. An exception clears the flag but leaves the state and
        /// panel as they were. Listeners are always notified at the end.
        /// </summary>
        private void OnManualSignUpToNet2(object sender, EventArgs e)
        {
            int userId = m_panel.Net2UserId;
            string password = m_panel.Net2Password;
            string host = m_panel.Net2Host;
            int port = m_settings.Net2Port;

            try
            {
                m_net2Connection.SignupToNet2(userId, password, host, port);
                int operatorLevel = m_net2Connection.GetOperatorLevel();
                if (!IsNet2VersionCompatible(host))
                {
                    // This state also makes IsChanged return false until a host or connect event
                    // resets it.
                    m_connectionState = ConnectionState.INCOMPATIBLE_NET2_VERSIONS;
                    m_panel.SetConnectionError();
                    m_panel.SDKMismatch(Generic_lang.incompatibleSDK);
                    m_net2Configured = false;
                    m_logger.Debug("OnManualSignUpToNet2() -> encountered an incompatible SDK version.");
                }
                else if (OperatorIsValid(operatorLevel))
                {
                    FlexibleMessageBox.Show(Generic_lang.net2SignupSuccessful, Generic_lang.mbSuccess, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_panel.SetConnectionSignedUp();
                    m_net2Configured = true;
                    m_connectionState = ConnectionState.SIGNED_UP;
                    m_logger.Debug("OnManualSignUpToNet2() signed up successfully.");
                }
                else
                {
                    FlexibleMessageBox.Show(Generic_lang.insufficientOperatorRights, Generic_lang.mbErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    m_panel.SetConnectionEstablished();
                    m_net2Configured = false;
                    m_connectionState = ConnectionState.CONNECTED;
                    m_logger.Debug("OnManualSignUpToNet2() operator hase insufficient rights.");
                }
            }
            catch (System.Exception ex)
            {
                FlexibleMessageBox.Show(Generic_lang.signupNet2Failed + ex.Message, Generic_lang.mbErrorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
                m_net2Configured = false;
                m_logger.WarnFormat("OnManualSignUpToNet2() Exception: {0}.", ex.Message);
            }
            OnValidityChanged?.Invoke(this, m_net2Configured);
        }

    }
}
