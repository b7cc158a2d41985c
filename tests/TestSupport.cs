/*
 * Helpers shared by the test classes. Ui builds a shown MainConfigForm, finds controls by type and
 * caption, clicks buttons, and pumps the message loop while waiting. MessageBoxCloser polls the
 * open forms and closes message boxes. The assembly attribute turns off parallel runs, because
 * tests share environment variables, the settings folder, the static AppIdentity names and the
 * thread's synchronisation context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using App.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Net2MgrBase.Tests
{
    /// <summary>
    /// Builds pages on a shown form as MainConfigFormCtrl does, and drives them as a user would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Goes four levels up from the test assembly's folder to a stubs directory.
        /// </summary>
        public static readonly string Stubs = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Ui).Assembly.Location), "../../../../stubs"));

        /// <summary>
        /// Starts from no settings file, under a company folder of the tests' own.
        /// </summary>
        public static void FreshSettings()
        {
            // The folder deleted below is the directory of the path LogPathResolver.A gives for
            // CompanyName, so the names must be set first.
            AppIdentity.CompanyName = "Net2MgrBaseTests";
            AppIdentity.ServiceName = "Net2MgrBaseTestService";
            string folder = Path.GetDirectoryName(a.LogPathResolver.A(AppIdentity.CompanyName));
            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }

        public static MainConfigForm NewForm()
        {
            // Makes work posted through SynchronizationContext.Current run on this thread whenever
            // the message loop is pumped.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            var form = new MainConfigForm();
            form.Show();
            return form;
        }

        /// <summary>
        /// Searches depth first, checking each child before its descendants, and returns the first
        /// match or null.
        /// </summary>
        public static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
        {
            foreach (Control child in root.Controls)
            {
                var found = child as T;
                if (found != null && (match == null || match(found)))
                {
                    return found;
                }
                found = Find(child, match);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The text box or number box on the row with that caption.
        /// </summary>
        public static T Field<T>(Control panel, string caption) where T : Control
        {
            Label label = Find<Label>(panel, l => l.Text == caption);
            // Matches the control whose Top is exactly 3 above the label's; for example, a label
            // at 40 finds a field at 37. With no matching caption, label is null and the lambda
            // throws.
            return Find<T>(panel, c => c.Top == label.Top - 3);
        }

        public static void Click(Control panel, string caption)
        {
            Find<Button>(panel, b => b.Text == caption).PerformClick();
            // Lets handlers posted by the click run before the caller checks the result.
            Application.DoEvents();
        }

        public static void PumpUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms for up to 20 seconds. The assertion re-checks afterwards, so a
            // timeout fails with "timed out".
            while (!condition() && watch.Elapsed.TotalSeconds < 20)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition(), "timed out");
        }

        public static int FreePort()
        {
            // Port 0 lets the system choose a free port. Stop releases it for the caller to use.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static bool Connects(int port)
        {
            try
            {
                // A refused connection raises SocketException and gives false.
                new TcpClient("127.0.0.1", port).Close();
                return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Starts a Python stand-in that listens on the port, and waits until it accepts.
        /// </summary>
        public static Process StartPython(int port, string arguments)
        {
            // With UseShellExecute false, python3 is started directly and found through PATH.
            var process = Process.Start(new ProcessStartInfo("python3", arguments) { UseShellExecute = false });
            PumpUntil(() => Connects(port));
            return process;
        }
    }

    /// <summary>
    /// Closes every message box that opens while it lives and keeps caption and text of each.
    /// </summary>
    internal sealed class MessageBoxCloser : IDisposable
    {
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread only while a message loop runs, including
        /// the loop a modal message box runs itself.
        /// </summary>
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer { Interval = 100 };
        public readonly List<string> Seen = new List<string>();

        public MessageBoxCloser()
        {
            m_timer.Tick += (sender, e) =>
            {
                // Boxes are matched by a type name containing "MessageBox". ToList copies the set,
                // so closing a box does not change the collection being enumerated.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox")).ToList())
                {
                    // Gathers every private string field of the box and joins them after the
                    // window caption and ": ". This is why tests can use StartsWith on the
                    // caption.
                    var texts = box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Where(field => field.FieldType == typeof(string)).Select(field => field.GetValue(box));
                    Seen.Add(box.Text + ": " + string.Join(" ", texts));
                    box.Close();
                }
            };
            m_timer.Start();
        }

        public void Dispose()
        {
            // Stops polling. Boxes that open after this stay open.
            m_timer.Dispose();
        }
    }
}
