/*
 * Declares a handler that receives the sender and whether it is running.
 */
namespace Net2MgrBase.Controller
{
    public delegate void OnStateChange(object sender, bool isRunning);
}
