namespace Net2Base.DAO
{
    /// <summary>
    /// Where the service API listens: not at all, on this machine only, or on every address.
    /// </summary>
    public enum ServiceAPIInterfaceType
    {
        None,
        LocalHost,
        RemoteIPAccess
    }
}
