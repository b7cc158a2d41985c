using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using log4net;

namespace Net2Base
{
    /// <summary>
    /// Talks to the Net2 server over TCP: one request line a connection, reply lines until the
    /// server closes.
    /// </summary>
    public class Net2Client
    {
        private static readonly ILog m_logger = LogManager.GetLogger("Net2Client");
        private const int TimeoutMs = 10000;

        private string m_host;
        private int m_port;
        /// <summary>
        /// Stays -1 until a sign-in succeeds, and a failed sign-in leaves the previous level.
        /// </summary>
        private int m_operatorLevel = -1;
        private string m_serverVersion;

        /// <summary>
        /// Returns the server's operators, id to name.
        /// </summary>
        public Dictionary<int, string> ConnectToNet2(string host, int port)
        {
            m_host = host;
            m_port = port;
            // Cleared so the next GetServerVersion asks the host that was just set.
            m_serverVersion = null;
            var operators = new Dictionary<int, string>();
            foreach (string line in Request("OPERATORS"))
            {
                string[] parts = line.Split('\t');
                // Each line is "id<TAB>name". A non-numeric id or a line without a tab throws, and
                // a repeated id keeps the last name.
                operators[int.Parse(parts[0])] = parts[1];
            }
            return operators;
        }

        /// <summary>
        /// Signs the operator in; a refusal is thrown with the server's text.
        /// </summary>
        public void SignupToNet2(int userId, string password, string host, int port)
        {
            m_host = host;
            m_port = port;
            m_serverVersion = null;
            // The request is for example "SIGNUP 5<TAB>secret". No reply is treated as an empty
            // refusal.
            string reply = Request("SIGNUP " + userId + "\t" + password).FirstOrDefault() ?? "";
            if (!reply.StartsWith("OK "))
            {
                // "ERROR bad password" is thrown as "bad password", and any other non-OK reply is
                // thrown whole.
                throw new Exception(reply.StartsWith("ERROR ") ? reply.Substring(6) : reply);
            }
            // "OK 3" gives level 3. Text after "OK " that is not a number throws.
            m_operatorLevel = int.Parse(reply.Substring(3));
        }

        /// <summary>
        /// The level of the operator signed in last.
        /// </summary>
        public int GetOperatorLevel()
        {
            return m_operatorLevel;
        }

        /// <summary>
        /// Asks the server once per connect or sign-in; later calls reuse the reply.
        /// </summary>
        public string GetServerVersion()
        {
            if (m_serverVersion == null)
            {
                // An empty reply is cached as "", so the host is not asked again until the next
                // connect or sign-in.
                m_serverVersion = Request("VERSION").FirstOrDefault() ?? "";
            }
            return m_serverVersion;
        }

        public int[] GetVersion()
        {
            // "4.2.1" gives {4, 2, 1}. An empty or non-numeric part throws FormatException.
            return GetServerVersion().Split('.').Select(int.Parse).ToArray();
        }

        public string GetSdkStringVersion()
        {
            return string.Join(".", GetSdkVersion());
        }

        public int[] GetSdkVersion()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            return new[] { version.Major, version.Minor, version.Build };
        }

        private List<string> Request(string line)
        {
            // Only the command word is logged, so the SIGNUP password never reaches the log.
            m_logger.DebugFormat("Request to {0}:{1}: {2}", m_host, m_port, line.Split(' ')[0]);
            using (var client = new TcpClient())
            {
                // These timeouts cover sends and reads, not Connect. A read that stalls for 10 s
                // throws.
                client.ReceiveTimeout = TimeoutMs;
                client.SendTimeout = TimeoutMs;
                client.Connect(m_host, m_port);
                using (var stream = client.GetStream())
                using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    // UTF8Encoding(false) sends no byte-order mark ahead of the command.
                    writer.Write(line + "\n");
                    writer.Flush();
                    var lines = new List<string>();
                    string reply;
                    // Reads until the server closes the connection, because the reply has no end
                    // marker.
                    while ((reply = reader.ReadLine()) != null)
                    {
                        lines.Add(reply);
                    }
                    return lines;
                }
            }
        }
    }
}
