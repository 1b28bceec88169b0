using System;

namespace UnionLoader
{
    /// <summary>
    /// A file of the download server's list.
    /// </summary>
    public class UFileInfo
    {
        /// <summary>Path relative to the game folder, starting with a backslash, e.g. "\Data\a.bin".</summary>
        public string FP { get; set; }

        /// <summary>Last write time in UTC.</summary>
        public DateTime LMD { get; set; }

        /// <summary>MD5 of the file's bytes, lowercase hex.</summary>
        public string MD5 { get; set; }
    }
}
