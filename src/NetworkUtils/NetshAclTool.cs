namespace NetworkUtils
{
    /// <summary>
    /// Adds and deletes HTTP URL reservations through netsh; each call returns netsh's exit code.
    /// </summary>
    public static class NetshAclTool
    {
        public static int SetSSLCertACL(string url)
        {
            string output;
            return Firewall.RunNetsh(string.Format("http add urlacl url={0} user=Everyone", url), out output);
        }

        public static int DeleteSSLCertACL(string url)
        {
            string output;
            return Firewall.RunNetsh(string.Format("http delete urlacl url={0}", url), out output);
        }
    }
}
