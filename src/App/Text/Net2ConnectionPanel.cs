using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Text
{
    /// <summary>
    /// The Net2 connection page: host, operator and password, the Connect and Sign in buttons and
    /// a status picture.
    /// </summary>
    public class Net2ConnectionPanel : SettingsPanel
    {
        private enum Status
        {
            Disconnected,
            Connected,
            Authenticated,
            Error
        }

        private readonly TextBox m_host, m_password;
        private readonly ComboBox m_operators;
        private readonly PictureBox m_statusPicture;
        private readonly Label m_sdkMismatch;
        /// <summary>
        /// Indexed by the Status value, so the size 4 must equal the number of Status members.
        /// Unset slots show no picture.
        /// </summary>
        private readonly Image[] m_statusImages = new Image[4];
        private Status m_status;
        /// <summary>
        /// Stays 0 until set or until an operator is chosen.
        /// </summary>
        private int m_userId;

        public event EventHandler EV_BtnConnectToNet2Click;
        public event EventHandler EV_ManualSignupClick;
        public event EventHandler EV_Net2HostChanged;
        public event EventHandler EV_SignupParamChanged;

        public Net2ConnectionPanel(ToolTip toolTip) : base(toolTip)
        {
            m_host = AddTextBox("Net2 host", "The host the Net2 server runs on.", () => EV_Net2HostChanged?.Invoke(this, EventArgs.Empty));
            AddButton("Connect", "Connects to the Net2 server and lists its operators.", () => EV_BtnConnectToNet2Click?.Invoke(this, EventArgs.Empty));
            m_operators = AddComboBox("Operator", "The operator to sign in as.", OnOperatorChosen);
            // The items are KeyValuePair<int, string>, so the list shows the operator's name.
            m_operators.DisplayMember = "Value";
            m_password = AddTextBox("Password", "The operator's password.", () => EV_SignupParamChanged?.Invoke(this, EventArgs.Empty));
            m_password.UseSystemPasswordChar = true;
            AddButton("Sign in", "Signs the operator in to the Net2 server.", () => EV_ManualSignupClick?.Invoke(this, EventArgs.Empty));
            m_statusPicture = AddRow("Status", new PictureBox { Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom }, null);
            // Without a caption the label starts at the left edge. It stays empty until
            // SDKMismatch sets it.
            m_sdkMismatch = AddRow(null, new Label { AutoSize = true, ForeColor = Color.Red }, null);
        }

        public string Net2Host
        {
            get { return m_host.Text; }
            set { SetQuietly(() => m_host.Text = value); }
        }

        public string Net2Password
        {
            get { return m_password.Text; }
            set { SetQuietly(() => m_password.Text = value); }
        }

        /// <summary>
        /// The chosen operator's id; an id set before the operator list arrives is chosen when it arrives.
        /// </summary>
        public int Net2UserId
        {
            get { return m_userId; }
            set
            {
                m_userId = value;
                // Selects quietly, so no EV_SignupParamChanged is raised. If no operator matches,
                // the selection is cleared and the id is kept.
                SetQuietly(SelectOperator);
            }
        }

        public Image DisconnectedImage { set { SetStatusImage(Status.Disconnected, value); } }
        public Image ConnectedImage { set { SetStatusImage(Status.Connected, value); } }
        public Image AuthenticatedImage { set { SetStatusImage(Status.Authenticated, value); } }
        public Image ErrorImage { set { SetStatusImage(Status.Error, value); } }

        /// <summary>
        /// Replaces every item and then reselects m_userId, so an id set earlier is chosen here. A
        /// null dictionary throws after the list is already cleared.
        /// </summary>
        public void SetOperatorList(Dictionary<int, string> operators)
        {
            SetQuietly(() =>
            {
                m_operators.Items.Clear();
                foreach (KeyValuePair<int, string> op in operators)
                {
                    m_operators.Items.Add(op);
                }
                SelectOperator();
            });
        }

        /// <summary>
        /// A failed connection shows the Disconnected picture, not the Error one.
        /// </summary>
        public void SetConnectionFailed() { ShowStatus(Status.Disconnected); }
        public void SetConnectionEstablished() { ShowStatus(Status.Connected); }
        public void SetConnectionSignedUp() { ShowStatus(Status.Authenticated); }
        public void SetConnectionError() { ShowStatus(Status.Error); }

        /// <summary>
        /// Shows the version mismatch message.
        /// </summary>
        public void SDKMismatch(string message)
        {
            m_sdkMismatch.Text = message;
        }

        private void OnOperatorChosen()
        {
            // SelectedItem is null when the selection is cleared, and the last chosen id is then
            // kept.
            if (m_operators.SelectedItem != null)
            {
                m_userId = ((KeyValuePair<int, string>)m_operators.SelectedItem).Key;
            }
            EV_SignupParamChanged?.Invoke(this, EventArgs.Empty);
        }

        private void SelectOperator()
        {
            // Cleared first, so nothing is shown when no item has the id. Keys come from a
            // dictionary, so at most one item matches.
            m_operators.SelectedIndex = -1;
            foreach (KeyValuePair<int, string> op in m_operators.Items)
            {
                if (op.Key == m_userId)
                {
                    m_operators.SelectedItem = op;
                }
            }
        }

        private void SetStatusImage(Status status, Image image)
        {
            // Redraws the current status, so an image set after the status was shown still
            // appears.
            m_statusImages[(int)status] = image;
            ShowStatus(m_status);
        }

        private void ShowStatus(Status status)
        {
            m_status = status;
            m_statusPicture.Image = m_statusImages[(int)status];
        }
    }
}
