using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Text
{
    /// <summary>
    /// Base of the settings panels: sizes itself to fit the form below the header, lays out
    /// captioned rows, and tells user edits from values set by code.
    /// </summary>
    public abstract class SettingsPanel : UserControl
    {
        /// <summary>
        /// With the form's 650 × 517 client area, a panel is 650 - 2 × 38 = 574 wide and 517 - 68 -
        /// 56 = 393 high.
        /// </summary>
        private const int FormMargin = 38, HeaderHeight = 68, FooterHeight = 56, RowHeight = 30, CaptionWidth = 170, FieldWidth = 260;

        protected readonly ToolTip m_toolTip;
        /// <summary>
        /// The first row starts 10 px from the top, and each Add call moves this down.
        /// </summary>
        private int m_nextRow = 10;
        private bool m_settingValue;
        private readonly Dictionary<Control, Label> m_captions = new Dictionary<Control, Label>();

        protected SettingsPanel(ToolTip toolTip)
        {
            m_toolTip = toolTip;
            // Rows past the fixed height scroll instead of being cut off.
            AutoScroll = true;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (Parent != null)
            {
                // The size is set only when the parent changes. Later resizes of the parent do not
                // change it here.
                Size = new Size(Parent.ClientSize.Width - 2 * FormMargin, Parent.ClientSize.Height - HeaderHeight - FooterHeight);
            }
        }

        /// <summary>
        /// Adds a control on a new row, after a caption when one is given.
        /// </summary>
        protected T AddRow<T>(string caption, T control, string tip) where T : Control
        {
            int left = 10;
            if (caption != null)
            {
                // The caption sits 3 px lower than its field.
                var label = new Label { Text = caption, Location = new Point(10, m_nextRow + 3), AutoSize = true };
                Controls.Add(label);
                // Kept so that ShowRow can hide the caption with its control. Captionless rows
                // have no entry.
                m_captions[control] = label;
                // A captioned field starts at 10 + 170 = 180.
                left += CaptionWidth;
            }
            control.Location = new Point(left, m_nextRow);
            Controls.Add(control);
            m_toolTip?.SetToolTip(control, tip);
            // Each row takes at least 30 px, and a taller control takes its height plus 6, for
            // example a 32-pixel picture takes 38.
            m_nextRow += Math.Max(RowHeight, control.Height + 6);
            return control;
        }

        protected TextBox AddTextBox(string caption, string tip, Action userEdit)
        {
            var box = AddRow(caption, new TextBox { Width = FieldWidth }, tip);
            box.TextChanged += (sender, e) => OnUserEdit(userEdit);
            return box;
        }

        protected NumericUpDown AddNumber(string caption, string tip, Action userEdit)
        {
            // The maximum is int.MaxValue, so the (int)Value casts in the panels cannot overflow.
            // The minimum stays 0.
            var box = AddRow(caption, new NumericUpDown { Maximum = int.MaxValue, Width = FieldWidth }, tip);
            box.ValueChanged += (sender, e) => OnUserEdit(userEdit);
            return box;
        }

        protected CheckBox AddCheckBox(string caption, string tip, Action userEdit)
        {
            var box = AddRow(null, new CheckBox { Text = caption, AutoSize = true }, tip);
            box.CheckedChanged += (sender, e) => OnUserEdit(userEdit);
            return box;
        }

        protected ComboBox AddComboBox(string caption, string tip, Action userEdit)
        {
            // DropDownList lets the user pick only listed items.
            var box = AddRow(caption, new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = FieldWidth }, tip);
            box.SelectedIndexChanged += (sender, e) => OnUserEdit(userEdit);
            return box;
        }

        protected Button AddButton(string caption, string tip, Action click)
        {
            var button = AddRow(null, new Button { Text = caption, AutoSize = true }, tip);
            // Clicks are not filtered by SetQuietly, and click must not be null.
            button.Click += (sender, e) => click();
            return button;
        }

        /// <summary>
        /// Shows or hides a row's control and its caption.
        /// </summary>
        protected void ShowRow(Control control, bool shown)
        {
            control.Visible = shown;
            Label caption;
            if (m_captions.TryGetValue(control, out caption))
            {
                caption.Visible = shown;
            }
        }

        /// <summary>
        /// Sets a value from code without raising the user-edit events.
        /// </summary>
        protected void SetQuietly(Action set)
        {
            // Events that the action raises synchronously see the flag and are dropped. Do not
            // nest calls, because the inner call clears the flag when it returns.
            m_settingValue = true;
            try
            {
                set();
            }
            finally
            {
                // The flag is cleared even when the action throws, for example on an out-of-range
                // Value.
                m_settingValue = false;
            }
        }

        private void OnUserEdit(Action userEdit)
        {
            if (!m_settingValue)
            {
                userEdit?.Invoke();
            }
        }
    }
}
