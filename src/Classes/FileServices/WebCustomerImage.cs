using Renci.SshNet.Sftp;

namespace BelteLor.Classes.FileServices;

/// <summary>
/// A customer-work image on the web server and the path of its copy in the local cache.
/// </summary>
public class WebCustomerImage : WebIndexPreviewImage
{
    public WebCustomerImage(SftpFile sftpFile, string localCopy) : base(sftpFile, localCopy)
    {
    }
}
