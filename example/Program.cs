using System;
using System.IO;
using System.Windows.Forms;
using B;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Net2MgrBase;
using Net2MgrBase.Controller;

namespace Net2MgrExample
{
    /// <summary>
    /// Opens the settings window as a manager program would.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            AppIdentity.CompanyName = "Net2MgrExample";
            AppIdentity.ServiceName = "Net2MgrExampleService";

            // The pointer file sits in the same directory as manager.log.
            string pointer = a.LogPathResolver.A(AppIdentity.CompanyName);
            string logFile = Path.Combine(Path.GetDirectoryName(pointer), "manager.log");
            // Creating the pointer's directory also creates the log file's directory.
            Directory.CreateDirectory(Path.GetDirectoryName(pointer));
            var layout = new PatternLayout("%date %-5level %logger - %message%newline");
            // log4net options take effect only after ActivateOptions.
            layout.ActivateOptions();
            // MinimalLock holds the file only while writing, so other processes can open the log
            // between writes.
            var appender = new FileAppender { File = logFile, Layout = layout, LockingModel = new FileAppender.MinimalLock() };
            appender.ActivateOptions();
            BasicConfigurator.Configure(appender);
            // The pointer file is written after logging is configured, and it holds the log file's
            // full path.
            File.WriteAllText(pointer, logFile);
            LogManager.GetLogger("Program").Info("Manager started.");

            Application.EnableVisualStyles();
            var controller = new MainConfigFormCtrl<ConfigSettings, UserSettings>();
            Application.Run(controller.CreateForm(new RefusingLicenceControl()));
        }
    }
}
