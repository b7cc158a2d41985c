/*
 * Declares operations to query, start and stop a service and to check or configure its web server.
 */
namespace Net2MgrBase.Controller
{
    public interface I_ServiceControl
    {
        bool IsServiceInstalled();
        bool IsServiceRunning();
        void StartService();
        void StopService();
        string GetFriendlyName();
        bool InitializeWebServer();
        bool IsWebServerInstalled();
        bool GetWebServerConfiguration();
    }
}
