namespace B
{
    /// <summary>
    /// Per-user settings of the manager program and the version rule for remote Net2 servers.
    /// </summary>
    public class UserSettings
    {
        /// <summary>
        /// True when the server version is equal to or newer than the SDK version, compared part by
        /// part, major first.
        /// </summary>
        public static bool IsBackwardCompatible(int[] server, int[] sdk)
        {
            for (int i = 0; i < server.Length && i < sdk.Length; i++)
            {
                if (server[i] != sdk[i])
                {
                    return server[i] > sdk[i];
                }
            }
            return true;
        }
    }
}
