using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace UnionLoader
{
    public static class Utils
    {
        /// <summary>
        /// The image built in as a WPF resource at the given path of this assembly.
        /// </summary>
        public static ImageSource LoadBitmapFromResource(string path)
        {
            return new BitmapImage(new Uri($"pack://application:,,,/{typeof(Utils).Assembly.GetName().Name};component/{path}"));
        }

        /// <summary>
        /// MD5 of the file's bytes as lowercase hex with no separators, the form of UFileInfo.MD5.
        /// </summary>
        public static string GetMD5Checksum(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return Convert.ToHexStringLower(MD5.HashData(stream));
            }
        }
    }
}
