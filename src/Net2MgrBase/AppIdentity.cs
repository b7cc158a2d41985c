namespace Net2MgrBase
{
    /// <summary>
    /// Names of the manager program that uses this library; that program sets them at start.
    /// </summary>
    public static class AppIdentity
    {
        /// <summary>
        /// Names the folder under the common application data folder that holds settings and the log pointer.
        /// </summary>
        public static string CompanyName { get; set; }

        /// <summary>
        /// Names the service executable, its firewall rule and its licence file.
        /// </summary>
        public static string ServiceName { get; set; }
    }
}
