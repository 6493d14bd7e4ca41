// Stand-in for the GitLab API, which can't be reached here: serves a folder as the repository of
// the calls that Connectors/Gitlab.cs makes, on 127.0.0.1, to requests with the given token.
//   repository/tree?path=P         the entries of folder P, each with name and path
//   repository/files/<P>?ref=...   file P with its bytes as Base64 in "content"
// Start: dotnet run --project stubs/GitlabServer -- <folder> <token> <port>
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace GitlabServer;

public static class Program
{
    public static void Main(string[] args)
    {
        Start(args[0], args[1], int.Parse(args[2]));
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string folder, string token, int port)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
                Answer(listener.GetContext(), folder, token);
        });
        return listener;
    }

    private static void Answer(HttpListenerContext context, string folder, string token)
    {
        var path = context.Request.RawUrl.Split('?')[0];
        var directory = Path.Combine(folder, HttpUtility.ParseQueryString(context.Request.Url.Query)["path"] ?? "");
        const string files = "/repository/files/";
        var file = path.Contains(files) ? Uri.UnescapeDataString(path[(path.IndexOf(files) + files.Length)..]) : null;
        object body;
        if (context.Request.Headers["PRIVATE-TOKEN"] != token)
        {
            context.Response.StatusCode = 401;
            body = new { message = "401 Unauthorized" };
        }
        else if (path.EndsWith("/repository/tree") && Directory.Exists(directory))
        {
            body = Directory.GetFileSystemEntries(directory).Order().Select(entry => new
            {
                name = Path.GetFileName(entry),
                path = Path.GetRelativePath(folder, entry),
                type = Directory.Exists(entry) ? "tree" : "blob"
            });
        }
        else if (file != null && File.Exists(Path.Combine(folder, file)))
        {
            body = new
            {
                file_name = Path.GetFileName(file),
                file_path = file,
                encoding = "base64",
                content = Convert.ToBase64String(File.ReadAllBytes(Path.Combine(folder, file)))
            };
        }
        else
        {
            context.Response.StatusCode = 404;
            body = new { message = "404 Not Found" };
        }
        context.Response.ContentType = "application/json";
        JsonSerializer.Serialize(context.Response.OutputStream, body);
        context.Response.Close();
    }
}
