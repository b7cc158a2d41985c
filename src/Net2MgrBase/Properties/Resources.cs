using System.Drawing;

namespace Net2MgrBase.Properties
{
    /// <summary>
    /// The images the settings pages show. There is no art: each is a blank placeholder bitmap.
    /// </summary>
    internal static class Resources
    {
        internal static Image export_high { get; } = new Bitmap(32, 32);
        internal static Image Connected { get; } = new Bitmap(32, 32);
        internal static Image Disconnected { get; } = new Bitmap(32, 32);
        internal static Image Error { get; } = new Bitmap(32, 32);
        internal static Image Authenticated { get; } = new Bitmap(32, 32);
    }
}
