using System.Windows.Forms;

namespace Net2Base.Generic
{
    /// <summary>
    /// Message box used by the settings pages.
    /// </summary>
    public static class FlexibleMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
