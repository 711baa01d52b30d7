using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace NorleZo.SecureTower.UIComponents
{
    /// <summary>
    /// Looks up shell icons by file extension.
    /// </summary>
    public static class IconExtractor
    {
        private const uint SHGFI_ICON = 0x100;
        private const uint SHGFI_SMALLICON = 0x1;
        private const uint SHGFI_USEFILEATTRIBUTES = 0x10;
        private const uint FILE_ATTRIBUTE_NORMAL = 0x80;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHFILEINFO
        {
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SHGetFileInfo(string path, uint fileAttributes, ref SHFILEINFO fileInfo, uint fileInfoSize, uint flags);

        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The icon that the shell shows for files with the extension of fileName; the file itself
        /// need not exist. Null when the shell has none.
        /// </summary>
        public static ImageSource ExtractImageSourceForExtension(string fileName, bool smallIcon)
        {
            var fileInfo = new SHFILEINFO();
            uint flags = SHGFI_ICON | SHGFI_USEFILEATTRIBUTES | (smallIcon ? SHGFI_SMALLICON : 0);
            // With SHGFI_USEFILEATTRIBUTES the shell goes by the name and attributes only, so
            // "report.pdf" is asked for as "file.pdf"; a name with no extension asks for "file".
            SHGetFileInfo("file" + Path.GetExtension(fileName), FILE_ATTRIBUTE_NORMAL, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), flags);
            if (fileInfo.hIcon == IntPtr.Zero)
                return null;

            try
            {
                return Imaging.CreateBitmapSourceFromHIcon(fileInfo.hIcon, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                // The handle from SHGetFileInfo belongs to the caller; it is destroyed after the
                // bitmap source has been made from it.
                DestroyIcon(fileInfo.hIcon);
            }
        }
    }
}
