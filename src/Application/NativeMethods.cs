/*
 * Declares the Win32 calls that fetch a file's shell icon. SHGetFileInfo with SHGFI_ICON fills
 * SHFILEINFO.hIcon with a new icon handle, and the caller must later release that handle with
 * DestroyIcon.
 */
using System;
using System.Runtime.InteropServices;

namespace Axis.Controls.Application {
    /// <summary>   The shell and user32 calls that ApplicationIcon makes. </summary>
    internal static class NativeMethods {
        public const uint SHGFI_ICON = 0x100;
        /// <summary>
        /// SHGFI_LARGEICON is zero, so OR-ing it in adds no bit; the large icon is what SHGFI_ICON
        /// returns when SHGFI_SMALLICON is not set.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x0;
        public const uint SHGFI_SMALLICON = 0x1;

        /// <summary>
        /// Unicode here and on SHGetFileInfo keeps the fixed 260 and 80 character buffers in step
        /// with the wide-character call, and cbFileInfo should be this struct's marshalled size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEINFO {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }
}
