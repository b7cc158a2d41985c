namespace a
{
    /// <summary>
    /// The licence kinds; NONE comes first because it is default(LicenceKind).
    /// </summary>
    public enum LicenceKind
    {
        NONE,
        SMALL,
        MED,
        BIG
    }
}
