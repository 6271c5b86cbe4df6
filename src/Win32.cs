/*
 * Declares user32 bindings for converting a window's client coordinates to screen coordinates and
 * for moving and resizing a window, plus the POINT struct these calls marshal.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;

internal static class Win32
{
    /// <summary>
    /// Sequential layout matches the native POINT, which is two 32-bit integers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }
        /// <summary>
        /// Convert.ToInt32 rounds half to even, so 2.5 becomes 2 and 3.5 becomes 4, and it throws
        /// OverflowException outside the int range.
        /// </summary>
        public POINT(Point pt)
        {
            this.X = Convert.ToInt32(pt.X);
            this.Y = Convert.ToInt32(pt.Y);
        }
    }

    [DllImport("user32.dll")]
    internal static extern bool ClientToScreen(IntPtr hWnd, ref POINT lpPoint);

    [DllImport("user32.dll")]
    internal static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
};
