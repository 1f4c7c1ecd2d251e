/*
 * Runs the media endpoints against a real FTP server. FtpApiFactory starts a pyftpdlib process
 * that serves a temporary directory on a free loopback port, and it points the API's FtpSettings
 * and MediaBaseUrl at that server. The test reads file names, contents and deletions straight from
 * that directory instead of going through the API. The factory constructor waits until the server
 * accepts connections, so no client is made before it is ready.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Hosting;
using MIVAZA.Models;

namespace MIVAZA.Tests;

/// <summary>The API with its FtpSettings pointed at a pyftpdlib server on a free loopback port.</summary>
public class FtpApiFactory : ApiFactory
{
    /// <summary>
    /// Temporary directory served as the FTP root; the API's /uploads remote directory is expected
    /// inside it.
    /// </summary>
    public string Root { get; } = Directory.CreateTempSubdirectory("mivaza-ftp").FullName;
    public string MediaBaseUrl => $"ftp://127.0.0.1:{_port}/uploads";
    private readonly int _port;
    private readonly Process _server;

    public FtpApiFactory()
    {
        // Binding to port 0 lets the OS pick a free port, and the listener is stopped at once so
        // the FTP server can bind that same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        _port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        _server = Process.Start("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {_port} -w -d {Root} -u mivaza -P mivaza");
        // Polls the port every 100 ms until a connection succeeds. After 100 failed attempts,
        // about ten seconds, the exception filter no longer matches and the SocketException
        // escapes the constructor.
        for (var attempt = 0; ; attempt++)
        {
            try
            {
                using var probe = new TcpClient("127.0.0.1", _port);
                break;
            }
            catch (SocketException) when (attempt < 100)
            {
                Thread.Sleep(100);
            }
        }
    }

    /// <summary>
    /// These settings are applied after the base configuration, so they sit on top of whatever the
    /// base sets.
    /// </summary>
    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        base.ConfigureWebHost(builder);
        builder.UseSetting("FtpSettings:Host", "127.0.0.1");
        builder.UseSetting("FtpSettings:Port", $"{_port}");
        builder.UseSetting("FtpSettings:Username", "mivaza");
        builder.UseSetting("FtpSettings:Password", "mivaza");
        builder.UseSetting("FtpSettings:RemoteDirectory", "/uploads");
        builder.UseSetting("MediaBaseUrl", MediaBaseUrl);
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        // The server is killed, waited for and its directory removed only while the process is
        // still running; if it has already exited, the temporary directory stays.
        if (!_server.HasExited)
        {
            _server.Kill();
            _server.WaitForExit();
            Directory.Delete(Root, true);
        }
    }
}

public class MediaControllerTests : IClassFixture<FtpApiFactory>
{
    private readonly FtpApiFactory _factory;

    public MediaControllerTests(FtpApiFactory factory) => _factory = factory;

    /// <summary>
    /// Builds the multipart body that create and update take: the file part plus FileName, FileType
    /// and AltText fields, with the file content given as text.
    /// </summary>
    private static MultipartFormDataContent Form(string fileName, string text, string altText) => new()
    {
        { new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes(text)), "file", fileName },
        { new StringContent(fileName), "FileName" },
        { new StringContent("text/plain"), "FileType" },
        { new StringContent(altText), "AltText" }
    };

    [Fact]
    public async Task StoresMediaFilesOnFtpGivesTheirUrlAndRemovesThemOnDelete()
    {
        var admin = _factory.Admin();

        // Stored names are prefixed with the new media id, so the file is expected at
        // uploads/{id}_notes.txt under the FTP root.
        var created = await (await admin.PostAsync("api/Media", Form("notes.txt", "first", "Notes"))).Read<MediaModel>();
        var firstFile = Path.Combine(_factory.Root, "uploads", $"{created.MediaId}_notes.txt");
        var firstText = File.ReadAllText(firstFile);
        var list = await (await admin.GetAsync("api/Media")).Read<List<MediaModel>>();
        // An update with no file part must keep the stored file and name and change only the alt
        // text.
        var textOnly = await admin.PutAsync($"api/Media/{created.MediaId}", new MultipartFormDataContent
        {
            { new StringContent("notes.txt"), "FileName" },
            { new StringContent("text/plain"), "FileType" },
            { new StringContent("Meeting notes"), "AltText" }
        });
        var textOnlyMedia = await textOnly.Read<MediaModel>();
        // An update with a file replaces the stored file, so the name becomes {id}_report.txt and
        // the new content must be on disk.
        var updated = await (await admin.PutAsync($"api/Media/{created.MediaId}", Form("report.txt", "second", "Report"))).Read<MediaModel>();
        var read = await (await admin.GetAsync($"api/Media/{created.MediaId}")).Read<MediaModel>();
        var url = await (await admin.GetAsync($"api/Media/{created.MediaId}/url")).Ok();
        var secondFile = Path.Combine(_factory.Root, "uploads", $"{created.MediaId}_report.txt");
        var secondText = File.ReadAllText(secondFile);
        var delete = await admin.DeleteAsync($"api/Media/{created.MediaId}");

        Assert.Equal(($"{created.MediaId}_notes.txt", "first"), (created.FileName, firstText));
        Assert.Contains(list, m => m.MediaId == created.MediaId);
        Assert.Equal((HttpStatusCode.OK, "Meeting notes", created.FileName), (textOnly.StatusCode, textOnlyMedia.AltText, textOnlyMedia.FileName));
        Assert.Equal(($"{created.MediaId}_report.txt", "Report"), (updated.FileName, read.AltText));
        Assert.Equal("second", secondText);
        // The URL is MediaBaseUrl joined with the stored file name.
        Assert.Equal($"{_factory.MediaBaseUrl}/{created.MediaId}_report.txt", url);
        Assert.Equal(HttpStatusCode.NoContent, delete.StatusCode);
        // Deleting the record must also remove its file from the FTP directory.
        Assert.False(File.Exists(secondFile));
        Assert.Equal(HttpStatusCode.NotFound, (await admin.GetAsync($"api/Media/{created.MediaId}")).StatusCode);
    }
}
