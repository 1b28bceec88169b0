/*
 * Extension method that downloads a URI's response stream and copies it into a newly created file
 * on disk.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnionLoader
{
    public static class HttpClientUtils
    {
        public static async Task DownloadFileTaskAsync(
            this HttpClient client, Uri uri, string FileName)
        {
            using (var s = await client.GetStreamAsync(uri))
            {
                // FileMode.CreateNew throws an IOException if the file already exists, so callers
                // must give a path that is not yet taken.
                using (var fs = new FileStream(FileName, FileMode.CreateNew))
                {
                    await s.CopyToAsync(fs);
                }
            }
        }
    }
}
