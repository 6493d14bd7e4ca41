using Renci.SshNet.Sftp;

namespace BelteLor.Classes.FileServices;

/// <summary>
/// An index image on the web server and the path of its copy in the local cache.
/// </summary>
public class WebIndexPreviewImage
{
    public SftpFile SftpFile { get; }

    public string LocalCopy { get; }

    public WebIndexPreviewImage(SftpFile sftpFile, string localCopy)
    {
        SftpFile = sftpFile;
        LocalCopy = localCopy;
    }
}
