// Stand-in for OTISSoftControlLibrary.WaitCursor, a control library that can't be had: shows the
// wait cursor until it is disposed.
using System;
using System.Windows.Forms;

namespace OTISSoftControlLibrary
{
    public class WaitCursor : IDisposable
    {
        readonly Cursor _previous;

        public WaitCursor()
        {
            _previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = _previous;
        }
    }
}
