namespace Net2MgrBase
{
    /// <summary>
    /// Which reports are sent, to which host and port, and whether a message is sent on any change.
    /// </summary>
    public class ReportSettings
    {
        public bool ActivityReport { get; set; }
        public bool WarningReport { get; set; }
        public bool ErrorReport { get; set; }
        public bool NotifyOnChange { get; set; }
        public string ReportsDestination { get; set; } = "";
        public int ReportsPort { get; set; }
    }
}
