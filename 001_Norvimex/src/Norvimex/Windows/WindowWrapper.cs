using System;
using System.Windows.Forms;

namespace Norvimex.Windows
{
    /// <summary>
    /// A window handle given as an owner window to the dialogs.
    /// </summary>
    internal class WindowWrapper : IWin32Window
    {
        internal WindowWrapper(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; private set; }
    }
}
