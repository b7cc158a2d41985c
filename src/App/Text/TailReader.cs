/*
 * Returns a file's last lineCount lines as one string. Every line is cycled through a fixed ring
 * buffer, so memory depends on lineCount rather than file length; the buffer is then read
 * oldest-first and joined with a separator from the string resources.
 */
using System;
using Net2MgrBase;
using a;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;

namespace App.Text
{
    public class TailReader
    {
        public static String ReadLastLines(String fileName, int lineCount)
        {

            string[] lines = new string[lineCount];
            int last_line = -1;
            bool is_rotated = false;
            using (TextReader reader = File.OpenText(fileName))
            {
                String str = reader.ReadLine();
                while (str != null)
                {
                    // last_line is the slot of the newest stored line. A write that fills the
                    // final slot resets it to -1 and sets is_rotated, because older lines are now
                    // being overwritten.
                    lines[++last_line] = str;

                    if (last_line == lines.Length - 1)
                    {
                        last_line = -1;
                        is_rotated = true;
                    }


                    str = reader.ReadLine();
                }
            }

            // An empty file stores nothing, so an empty string is returned.
            if (!is_rotated && last_line < 0)
            {
                return String.Empty;
            }

            int start_line = 0;
            var list = new List<string>();
            // Example with lineCount 3 and five lines: slot 2 holds L3, slots 0 and 1 hold L4 and
            // L5, and last_line is 1, so reading starts at slot 2 and gives L3, L4, L5.
            if (is_rotated)
            {
                start_line = last_line + 1;
                if (start_line >= lineCount)
                {
                    start_line = 0;
                }
                // A last_line of -1 after rotation means the final write filled the buffer
                // exactly, so the newest line is in the last slot and reading runs from slot 0 to
                // the end.
                if (last_line < 0)
                {
                    last_line = lines.Length - 1;
                }
            }
            int index = start_line;
            while (true)
            {
                list.Add(lines[index]);
                if (index == last_line)
                    break;
                index++;
                if (index >= lineCount)
                {
                    index = 0;
                }
            }

            return String.Join(App.Resources.StringResources.GetString74(), list);
        }
    }
}
