using System.Collections.Generic;

namespace UnionLoader
{
    /// <summary>
    /// The download server's answer to api/GetData.
    /// </summary>
    public class ApiResult
    {
        /// <summary>The newest loader version.</summary>
        public int Ver { get; set; }

        /// <summary>Folders, relative like UFileInfo.FP.</summary>
        public List<string> Dirs { get; set; }

        public List<UFileInfo> Files { get; set; }
    }
}
