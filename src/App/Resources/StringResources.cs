using System;

namespace App.Resources
{
    /// <summary>
    /// Stands for the code's hidden string table. It holds no text and decodes nothing.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// The line separator TailReader joins lines with.
        /// </summary>
        public static string GetString74()
        {
            return Environment.NewLine;
        }
    }
}
