/*
 * Declares queries for licence state, trial validity and the machine identifier.
 */
using System.Windows.Forms;
using a;

namespace Net2MgrBase.Controller
{
    public interface I_LicenceControl
    {
        bool IsLicensed(LicenceKind lt = default(LicenceKind));
        bool IsTrialValid();
        string GetMachineIdentifier();
    }
}
