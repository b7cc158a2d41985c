/*
 * Tests TailReader.ReadLastLines on files written to temp paths. It covers an empty file, fewer
 * lines than asked for, and longer files whose line count is or is not a multiple of the count.
 * Results are joined with Environment.NewLine and have no trailing newline.
 */
using System;
using System.IO;
using App.Text;
using Xunit;

namespace Net2MgrBase.Tests
{
    public class TailReaderTests
    {
        private static string Tail(int lineCount, params string[] lines)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, lines);
            // The finally deletes the temp file even when the read throws.
            try
            {
                return TailReader.ReadLastLines(path, lineCount);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void EmptyFileGivesEmptyText()
        {
            Assert.Equal("", Tail(3));
        }

        [Fact]
        public void FewerLinesThanAskedGivesAllInOrder()
        {
            Assert.Equal(string.Join(Environment.NewLine, "a", "b"), Tail(3, "a", "b"));
        }

        [Fact]
        public void WrapEndingOnBufferEndGivesLastLines()
        {
            // Six lines with room for three: 6 is a multiple of 3, so the last line lands at the
            // end of the buffer.
            Assert.Equal(string.Join(Environment.NewLine, "d", "e", "f"), Tail(3, "a", "b", "c", "d", "e", "f"));
        }

        [Fact]
        public void WrapEndingInsideBufferGivesLastLines()
        {
            // Five lines with room for three: 5 mod 3 = 2, so the oldest kept line is partway
            // through the buffer and the output must start there, giving c, d, e.
            Assert.Equal(string.Join(Environment.NewLine, "c", "d", "e"), Tail(3, "a", "b", "c", "d", "e"));
        }
    }
}
