using System;
using System.Windows.Forms;

namespace A
{
    /// <summary>
    /// Shows the wait cursor while it lives and restores the previous cursor on Dispose.
    /// </summary>
    public class DisposableScope : IDisposable
    {
        private readonly Cursor m_previous;

        public DisposableScope()
        {
            m_previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_previous;
        }
    }
}
