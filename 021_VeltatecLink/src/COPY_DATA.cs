/*
 * Mirrors the Win32 COPYDATASTRUCT layout that WM_COPYDATA messages carry in lParam.
 */
using System;

namespace Veltatec.Link
{
    public struct COPY_DATA
    {
        public IntPtr dwData;

        public int cbData;

        public IntPtr lpData;
    }
}
