/*
 * Supplies MainConfigForm as the form type for the three-parameter controller, keeping the same
 * settings constraints.
 */
using a;
using App.Text;
using Net2Base.Generic;
using Net2MgrBase.Resources;
using System.Windows.Forms;

namespace Net2MgrBase.Controller
{
    public class MainConfigFormCtrl<T, Y> : MainConfigFormCtrl<T, Y, App.Text.MainConfigForm>
            where T : B.ConfigSettings, new()
            where Y : B.UserSettings, new()
    {

    }
}
