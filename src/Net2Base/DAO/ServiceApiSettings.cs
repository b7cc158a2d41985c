namespace Net2Base.DAO
{
    /// <summary>
    /// The secured service API's interface, port and certificate.
    /// </summary>
    public class ServiceApiSettings
    {
        /// <summary>
        /// Without a setting, the interface type is the enum's 0 value and the port is 0.
        /// </summary>
        public ServiceAPIInterfaceType ServiceAPIInterfaceType { get; set; }
        public int ServiceAPIInterfacePort { get; set; }
        /// <summary>
        /// Strings default to empty rather than null, so unset values show as empty text boxes.
        /// </summary>
        public string ServiceAPICertificateStore { get; set; } = "";
        public string ServiceAPIFriendlyName { get; set; } = "";
        public string ServiceAPICertificateStoreLocation { get; set; } = "";
        public string ServiceAPICertificate { get; set; } = "";
        public string ServiceAPICertificatePassword { get; set; } = "";
    }
}
