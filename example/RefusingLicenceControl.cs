// A stand-in for the manager program's licence control: it always refuses (not licensed, no trial).
using a;
using Net2MgrBase.Controller;
using System;

namespace Net2MgrExample
{
    public class RefusingLicenceControl : I_LicenceControl
    {
        public bool IsLicensed(LicenceKind lt = default(LicenceKind))
        {
            return false;
        }

        public bool IsTrialValid()
        {
            return false;
        }

        public string GetMachineIdentifier()
        {
            return Environment.MachineName;
        }
    }
}
