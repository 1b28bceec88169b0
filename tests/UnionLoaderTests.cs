/*
 * Tests the HttpClient download extension and Utils.GetMD5Checksum. A stub handler stands in for
 * the network and echoes the requested path, so each download shows which URL it fetched. A second
 * download to an existing path must throw IOException and leave the file as it was.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace UnionLoader.Tests
{
    public class UnionLoaderTests
    {
        /// <summary>
        /// Answers every request with 200 and "body of " plus the request path, e.g. "body of
        /// /UnionFiles/a.bin".
        /// </summary>
        private class BodyHandler : HttpMessageHandler
        {
            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK)
                    { Content = new StringContent("body of " + request.RequestUri.AbsolutePath) });
            }
        }

        [Fact]
        public async Task DownloadFileTaskAsync_WritesNewFileAndLeavesExistingOne()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            var path = Path.Combine(dir, "a.bin");
            using (var client = new HttpClient(new BodyHandler()))
            {
                await client.DownloadFileTaskAsync(new Uri("http://server.test/UnionFiles/a.bin"), path);
                Assert.Equal("body of /UnionFiles/a.bin", File.ReadAllText(path));

                // Known content lets the last check tell whether the failed download wrote
                // anything.
                File.WriteAllText(path, "old");
                await Assert.ThrowsAsync<IOException>(() =>
                    client.DownloadFileTaskAsync(new Uri("http://server.test/UnionFiles/b.bin"), path));
                Assert.Equal("old", File.ReadAllText(path));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void GetMD5Checksum_GivesLowercaseHex()
        {
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, Encoding.ASCII.GetBytes("abc"));
            // The well-known MD5 of the bytes "abc", as 32 lowercase hex digits.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Utils.GetMD5Checksum(path));
            File.Delete(path);
        }
    }
}
