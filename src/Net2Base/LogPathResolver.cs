using System;
using System.IO;

namespace a
{
    /// <summary>
    /// Finds the pointer file whose text is the path of the log file.
    /// </summary>
    public static class LogPathResolver
    {
        public static string A(string company)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                company, "logpath.txt");
        }
    }
}
