using System;
using System.Drawing;
using System.Windows.Forms;
using a;

namespace App.Text
{
    /// <summary>
    /// The licence page: licence kind, key, the stored scopes, the validation status and the
    /// buttons that validate the key and write a licence file.
    /// </summary>
    public class LicencePanel : SettingsPanel
    {
        private readonly ComboBox m_kind;
        private readonly TextBox m_key;
        private readonly CheckBox m_small, m_med, m_big;
        private readonly Label m_status;
        private readonly Button m_validate, m_writeFile;
        private EventHandler m_kindChanged;
        private string m_suggestedFileName = "";

        /// <summary>
        /// Raised with the path the user chose for the licence file.
        /// </summary>
        public event StringCallback Fp;

        public LicencePanel(ToolTip toolTip) : base(toolTip)
        {
            m_kind = AddComboBox("Licence kind", "The kind of licence.", () => m_kindChanged?.Invoke(this, EventArgs.Empty));
            foreach (LicenceKind kind in Enum.GetValues(typeof(LicenceKind)))
            {
                m_kind.Items.Add(kind);
            }
            SetQuietly(() => m_kind.SelectedIndex = 0);
            m_key = AddTextBox("Licence key", "The licence key.", null);
            m_small = AddCheckBox("Scope SMALL", "The licence covers SMALL.", null);
            m_med = AddCheckBox("Scope MED", "The licence covers MED.", null);
            m_big = AddCheckBox("Scope BIG", "The licence covers BIG.", null);
            m_small.Enabled = m_med.Enabled = m_big.Enabled = false;
            m_status = AddRow(null, new Label { AutoSize = true, Font = new Font(Font, FontStyle.Bold) }, null);
            m_validate = AddButton("Validate", "Stores the key and checks the licence.", () => { });
            m_writeFile = AddButton("Write licence file", "Writes the licence kind and key to a file.", AskLicenceFilePath);
            m_writeFile.TextImageRelation = TextImageRelation.ImageBeforeText;
        }

        public void A(LicenceKind kind) { SetQuietly(() => m_kind.SelectedItem = kind); }
        public LicenceKind a() { return (LicenceKind)m_kind.SelectedItem; }
        public void B(string key) { m_key.Text = key; }
        public string B() { return m_key.Text; }

        /// <summary>
        /// Puts the key stored for the chosen kind in the key box.
        /// </summary>
        public void a(string key) { m_key.Text = key; }
        public void a(bool small) { m_small.Checked = small; }
        public void B(bool med) { m_med.Checked = med; }
        public void b(bool big) { m_big.Checked = big; }

        /// <summary>
        /// Shows the validation status.
        /// </summary>
        public void A(string status) { m_status.Text = status; }

        /// <summary>
        /// Adds the Validate click handler.
        /// </summary>
        public void A(EventHandler handler) { m_validate.Click += handler; }

        /// <summary>
        /// Adds the handler raised when the user changes the licence kind.
        /// </summary>
        public void B(EventHandler handler) { m_kindChanged += handler; }

        /// <summary>
        /// Shows the image on the Write licence file button.
        /// </summary>
        public void A(Image image) { m_writeFile.Image = image; }

        /// <summary>
        /// Sets the file name suggested for the licence file.
        /// </summary>
        public void b(string fileName) { m_suggestedFileName = fileName ?? ""; }

        private void AskLicenceFilePath()
        {
            using (var dialog = new SaveFileDialog { FileName = m_suggestedFileName, Filter = "Licence files (*.lic)|*.lic|All files (*.*)|*.*" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Fp?.Invoke(dialog.FileName);
                }
            }
        }
    }
}
