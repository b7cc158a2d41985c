using System.IO;

namespace a
{
    /// <summary>
    /// Writes a licence file: the kind's name and the key stored for it, one a line.
    /// </summary>
    public static class LicenceFileWriter<T> where T : B.ConfigSettings
    {
        public static void A(T settings, LicenceKind kind, string path)
        {
            File.WriteAllLines(path, new[] { kind.ToString(), settings.a(kind) });
        }
    }
}
