/*
 * Wraps a raw window handle as a Windows Forms IWin32Window so it can serve as an owner window;
 * Handle returns it unchanged.
 */
using System;

namespace cdscommon
{
    public class CWindow : System.Windows.Forms.IWin32Window
    {
        private IntPtr m_hWnd = IntPtr.Zero;

        public CWindow(IntPtr hWnd)
        {
            m_hWnd = hWnd;
        }

        #region IWin32Window Members

        public IntPtr Handle
        {
            get 
            { 
                return m_hWnd;
            }
        }

        #endregion
    }
}
