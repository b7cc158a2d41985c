using System.Drawing;
using System.Windows.Forms;

namespace App.Text
{
    /// <summary>
    /// The settings window: a row of page buttons above the pages, Save and Close at the bottom.
    /// </summary>
    public class MainConfigForm : Form
    {
        public FlowLayoutPanel PageButtons { get; }
        public Button SaveButton { get; }
        public Button CloseButton { get; }

        public MainConfigForm()
        {
            Text = "Settings";
            // The 38-pixel side margins and the header and footer heights match the constants in
            // SettingsPanel.
            ClientSize = new Size(650, 517);
            MinimumSize = new Size(500, 400);
            // The width is 650 - 2 × 38 = 574, and the strip ends at y = 60, inside the 68-pixel
            // header.
            PageButtons = new FlowLayoutPanel
            {
                Location = new Point(38, 12),
                Size = new Size(ClientSize.Width - 76, 48),
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            CloseButton = new Button
            {
                Text = "Close",
                Size = new Size(90, 28),
                Location = new Point(ClientSize.Width - 38 - 90, ClientSize.Height - 42),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };
            SaveButton = new Button
            {
                Text = "Save",
                Size = new Size(90, 28),
                Location = new Point(CloseButton.Left - 100, CloseButton.Top),
                Anchor = AnchorStyles.Bottom | AnchorStyles.Right
            };
            // Close only closes the window and does not save.
            CloseButton.Click += (sender, e) => Close();
            Controls.AddRange(new Control[] { PageButtons, SaveButton, CloseButton });
        }
    }
}
