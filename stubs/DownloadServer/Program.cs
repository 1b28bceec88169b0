// Stands in for the game's download server, which can't be had here: serves the files under a folder
// as UnionLoader reads them, worked out from the folder at each request.
// Start: dotnet run --project stubs/DownloadServer -- <folder> [version]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;

var root = Path.GetFullPath(args[0]);
var version = args.Length > 1 ? int.Parse(args[1]) : 0;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:7645/");
listener.Start();
Console.WriteLine($"Serving {root} on http://127.0.0.1:7645/ with version {version}");

while (true)
{
    var context = listener.GetContext();
    try
    {
        Serve(context.Request, context.Response);
    }
    catch (Exception ex)
    {
        Console.WriteLine(ex);
        context.Response.StatusCode = 500;
    }
    context.Response.Close();
}

// "\Sub\a.bin": the path relative to the folder, starting with a backslash, as the client's FP.
string Relative(string path) => "\\" + Path.GetRelativePath(root, path).Replace(Path.DirectorySeparatorChar, '\\');

void Serve(HttpListenerRequest request, HttpListenerResponse response)
{
    var path = Uri.UnescapeDataString(request.Url.AbsolutePath);
    byte[] body;

    if (request.HttpMethod == "POST" && path == "/api/GetData")
    {
        body = JsonSerializer.SerializeToUtf8Bytes(new
        {
            Ver = version,
            Dirs = Directory.EnumerateDirectories(root, "*", SearchOption.AllDirectories).Select(Relative),
            Files = Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).Select(file => new
            {
                FP = Relative(file),
                LMD = File.GetLastWriteTimeUtc(file).ToString("o"),
                MD5 = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file)))
            })
        });
        response.ContentType = "application/json";
    }
    else if (request.HttpMethod == "GET" && path.StartsWith("/UnionFiles/"))
    {
        // The client sends "UnionFiles/" + FP, so the path arrives as /UnionFiles//Sub/a.bin.
        var file = Path.GetFullPath(Path.Combine(root, path.Substring("/UnionFiles/".Length).TrimStart('/')));
        if (!file.StartsWith(root + Path.DirectorySeparatorChar) || !File.Exists(file))
        {
            response.StatusCode = 404;
            return;
        }
        body = File.ReadAllBytes(file);
    }
    else
    {
        response.StatusCode = 404;
        return;
    }

    response.ContentLength64 = body.Length;
    response.OutputStream.Write(body);
}
