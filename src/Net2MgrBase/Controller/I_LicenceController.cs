/*
 * Extends the controller contract for a settings type constrained to ConfigSettings. It adds a
 * read-only licence kind, an event for licence type changes and a settable export image.
 */
using System.Drawing;
using System.Windows.Forms;
using a;
using B;


namespace Net2MgrBase.Controller
{
    public delegate void IntValueChangeHandler(object sender, int value);

    public interface I_LicenceController<T> : I_Controller where T : ConfigSettings
    {
        /// <summary>
        /// Handlers receive the new value as an int, while LicenceType exposes a LicenceKind.
        /// </summary>
        event IntValueChangeHandler OnLicenceTypeChanged;

        LicenceKind LicenceType { get; }

        Image ExportLicenceImageHigh { get; set; }
    }
}
