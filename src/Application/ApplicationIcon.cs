using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows;
using DIcon = System.Drawing.Icon;

namespace Axis.Controls.Application {
    /// <summary>  Defines a "one-stop-shop" for getting the icon/imagesource of the current application </summary>
    public static class ApplicationIcon {

        /// <summary>  Returns an instance of the operating system's small icon for the current application. </summary>
        public static ImageSource SmallIcon {
            // Built once on first access and then shared. A null result, when there is no entry
            // assembly, is cached the same way.
            get { return LazySmallIcon.Value; }
        }

        /// <summary>   Returns an instance of the operating system's large icon for the current application. </summary>
        public static ImageSource LargeIcon {
            get { return LazyLargeIcon.Value; }
        }

        /// <summary>   Fetches the icon of the current application for the specified icon size. </summary>
        /// <param name="iconSize"> An operating system specific. </param>
        /// <returns>   An ImageSource instance representing the icon to return. </returns>
        private static ImageSource GetIconOfSize(uint iconSize) {
            // GetEntryAssembly can return null when the process was not started from a managed
            // executable. In that case no icon is produced.
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null) {
                var fileInfo = new NativeMethods.SHFILEINFO();
                // SHGFI_ICON combined with one size flag selects which of the file's icons is
                // written into hIcon.
                NativeMethods.SHGetFileInfo(
                        entryAssembly.Location,
                        0,
                        ref fileInfo,
                        (uint)Marshal.SizeOf(fileInfo),
                        NativeMethods.SHGFI_ICON | iconSize); 
                using (DIcon icon = DIcon.FromHandle(fileInfo.hIcon)) {
                    var imageSource = Imaging.CreateBitmapSourceFromHIcon(
                        icon.Handle,
                        new Int32Rect(0, 0, icon.Width, icon.Height),
                        BitmapSizeOptions.FromEmptyOptions());
                    // The handle from SHGetFileInfo must be released with DestroyIcon, because
                    // disposing the Icon wrapper does not free it. It is released only after
                    // CreateBitmapSourceFromHIcon has read from it.
                    NativeMethods.DestroyIcon(fileInfo.hIcon);
                    // Freezing is needed because the cached instance is static and may be read
                    // from any thread.
                    imageSource.Freeze();
                    return imageSource;
                }
            } else {
                return null;
            }
        }

        /// <summary> A Lazy static while loads the small icon of the current application. </summary>
        private static readonly Lazy<ImageSource> LazySmallIcon = new Lazy<ImageSource>(() => GetIconOfSize(NativeMethods.SHGFI_SMALLICON));
        /// <summary>   A Lazy static while loads the large icon of the current application. </summary>
        private static readonly Lazy<ImageSource> LazyLargeIcon = new Lazy<ImageSource>(() => GetIconOfSize(NativeMethods.SHGFI_LARGEICON));
    }
}
