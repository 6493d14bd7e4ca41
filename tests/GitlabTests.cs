using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BelteLor.Connectors;
using Xunit;

namespace BelteLor.Tests;

/// <summary>
/// Runs Gitlab against the stand-in server of stubs/GitlabServer, serving a folder that each test
/// makes.
/// </summary>
[Collection("Gitlab")]
public class GitlabTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;
    private readonly HttpListener _server;

    public GitlabTests()
    {
        Directory.CreateDirectory(Path.Combine(_folder, "assets/images/articles/_specials"));
        Directory.CreateDirectory(Path.Combine(_folder, "assets/images/articles/beads"));
        File.WriteAllBytes(Path.Combine(_folder, "assets/images/articles/beads/red.png"), new byte[] { 137, 80, 78, 71 });
        File.WriteAllBytes(Path.Combine(_folder, "assets/images/articles/beads/blue.png"), new byte[] { 1 });

        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = GitlabServer.Program.Start(_folder, "test-token", port);
        Environment.SetEnvironmentVariable("GITLAB_URL", $"http://127.0.0.1:{port}/api/v4");
        Environment.SetEnvironmentVariable("GITLAB_PROJECT", "42");
        Environment.SetEnvironmentVariable("GITLAB_TOKEN", "test-token");
    }

    public void Dispose()
    {
        _server.Close();
        Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task SpecialOfferDialog_GetsGroupsImagePathsAndTheImageAsBase64()
    {
        var gitlab = new Gitlab();

        // The groups are the folder names under assets/images/articles, sorted because the server
        // orders the entries.
        Assert.Equal(new[] { "_specials", "beads" }, await gitlab.Get_Groups());
        Assert.Equal(new[] { "assets/images/articles/beads/blue.png", "assets/images/articles/beads/red.png" },
            await gitlab.Get_SpecialArticleImagePaths("assets/images/articles/beads"));
        // The server sends the bytes of red.png as Base64, and Gitlab is expected to pass that
        // content on unchanged.
        Assert.Equal(Convert.ToBase64String(new byte[] { 137, 80, 78, 71 }),
            await gitlab.Get_Image("assets/images/articles/beads/red.png"));
    }

    [Fact]
    public async Task WrongToken_GivesEmptyLists()
    {
        // With the wrong token the server answers 401, and each call is expected to give an empty
        // result instead of throwing.
        Environment.SetEnvironmentVariable("GITLAB_TOKEN", "wrong");
        var gitlab = new Gitlab();

        Assert.Empty(await gitlab.Get_Groups());
        Assert.Empty(await gitlab.Get_SpecialArticleImagePaths("assets/images/articles/beads"));
        Assert.Equal("", await gitlab.Get_Image("assets/images/articles/beads/red.png"));
    }
}
