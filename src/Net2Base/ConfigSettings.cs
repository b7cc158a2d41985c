using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using a;
using Net2Base.DAO;
using Net2MgrBase;

namespace B
{
    /// <summary>
    /// The manager's settings, kept in one XML file, settings.xml, in the company's folder under the
    /// common application data folder.
    /// </summary>
    public class ConfigSettings
    {
        private const int TrialDays = 30;

        public string Net2Host { get; set; } = "";
        public int Net2Port { get; set; } = 8025;
        public int Net2User { get; set; }
        public string Net2Password { get; set; } = "";
        public bool Net2Configured { get; set; }

        public ReportSettings ReportSettings { get; set; } = new ReportSettings();
        public ServiceApiSettings ServiceApiSettings { get; set; } = new ServiceApiSettings();

        public DateTime FirstRunDate { get; set; }
        public LicenceKind LicenceKind { get; set; }
        public string LicenceKey { get; set; } = "";
        public List<LicenceKind> LicenceScopes { get; set; } = new List<LicenceKind>();

        public bool MailEnabled { get; set; }
        public string MailRecipients { get; set; } = "";
        public string SmtpHost { get; set; } = "";
        public int SmtpPort { get; set; } = 25;
        public string MailFromAddress { get; set; } = "";
        public string MailFromName { get; set; } = "";
        public string SmtpUser { get; set; } = "";
        public string SmtpPassword { get; set; } = "";
        public string MailSubjectPrefix { get; set; } = "";
        public bool MailFiltersEnabled { get; set; }
        public int MailFilter { get; set; }
        public bool MailReportLevelsEnabled { get; set; }
        public int MailReportLevel { get; set; }

        private static string FilePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    AppIdentity.CompanyName, "settings.xml");
            }
        }

        /// <summary>
        /// Returns the saved settings, or new settings stamped with the first-run date, which are
        /// written at once so the date stays.
        /// </summary>
        public static T Load<T>() where T : ConfigSettings, new()
        {
            if (File.Exists(FilePath))
            {
                using (var stream = File.OpenRead(FilePath))
                {
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
                }
            }
            var settings = new T();
            settings.FirstRunDate = DateTime.Now;
            settings.W();
            return settings;
        }

        /// <summary>
        /// Writes the settings file.
        /// </summary>
        public void W()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
            {
                new XmlSerializer(GetType()).Serialize(stream, this);
            }
        }

        public LicenceKind b() { return LicenceKind; }
        public void A(LicenceKind kind) { LicenceKind = kind; }
        public string p() { return LicenceKey; }
        public void F(string key) { LicenceKey = key; }

        /// <summary>
        /// The key stored for the kind: the key when it is the stored kind, else empty.
        /// </summary>
        public string a(LicenceKind kind) { return kind == LicenceKind ? LicenceKey : ""; }
        public List<LicenceKind> G() { return LicenceScopes; }

        /// <summary>
        /// The suggested licence file name.
        /// </summary>
        public string f() { return AppIdentity.ServiceName + ".lic"; }

        /// <summary>
        /// Days left of the trial counted from the first-run date.
        /// </summary>
        public int B() { return Math.Max(0, TrialDays - (DateTime.Now - FirstRunDate).Days); }

        /// <summary>
        /// The company name, which names the folder of the settings and the log pointer.
        /// </summary>
        public string E() { return AppIdentity.CompanyName; }

        public string e() { return MailRecipients; }
        public void a(string recipients) { MailRecipients = recipients; }
        public string j() { return SmtpHost; }
        public void B(string host) { SmtpHost = host; }
        public int l() { return SmtpPort; }
        public void C(int port) { SmtpPort = port; }
        public string k() { return MailFromAddress; }
        public void C(string address) { MailFromAddress = address; }
        public string K() { return MailFromName; }
        public void b(string name) { MailFromName = name; }
        public string P() { return SmtpUser; }
        public void e(string user) { SmtpUser = user; }
        public string o() { return SmtpPassword; }
        public void E(string password) { SmtpPassword = password; }
        public string L() { return MailSubjectPrefix; }
        public void c(string prefix) { MailSubjectPrefix = prefix; }
        public bool H() { return MailEnabled; }
        public void B(bool enabled) { MailEnabled = enabled; }
        public bool h() { return MailFiltersEnabled; }
        public void b(bool enabled) { MailFiltersEnabled = enabled; }
        public int i() { return MailFilter; }
        public void B(int filter) { MailFilter = filter; }
        public bool I() { return MailReportLevelsEnabled; }
        public void C(bool enabled) { MailReportLevelsEnabled = enabled; }
        public int J() { return MailReportLevel; }
        public void b(int level) { MailReportLevel = level; }
    }
}
