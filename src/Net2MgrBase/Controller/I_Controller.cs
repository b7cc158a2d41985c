/*
 * Declares delegates for bool-change notifications and for checking bool or object values. It also
 * declares a controller contract covering initialization, activation and deactivation, validity
 * and change queries, writing settings, and a concealment flag.
 */
namespace Net2MgrBase.Controller
{
    public delegate void BoolValueChangeHandler(object sender, bool valid);
    public delegate bool CheckBoolValueHandler(object sender, bool value);
    public delegate bool CheckValueHandler(object sender, object value);

    public interface I_Controller
    {
        void Init();
        void Activate();
        void DeActivate();
        bool IsValid();
        bool IsChanged();
        void WriteSettings();
        bool MustBeConcealed { get; set; }
    }
}
