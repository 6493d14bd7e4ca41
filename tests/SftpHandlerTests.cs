/*
 * Integration tests drive SftpHandler against a live sshd by placing uniquely named images in the
 * remote index folder, then checking the listing, the downloaded local copy and deletion. One test
 * writes that folder directly through the file system, so the path from Get_FilePath must also
 * resolve locally. Another swaps SSH_HOST_KEY and restores it afterwards.
 */
using System;
using System.IO;
using BelteLor.Classes.FileServices;
using Renci.SshNet.Common;
using Xunit;

namespace BelteLor.Tests;

/// <summary>
/// Runs against the sshd that tests/run.sh starts, in the index folder under SshParent.Basedir.
/// </summary>
public class SftpHandlerTests
{
    /// <summary>
    /// Stages the bytes in a temp file, uploads it to the index path plus name, removes the temp
    /// file and returns the remote path so callers can delete it.
    /// </summary>
    private static string Upload(SftpHandler sftp, string name, byte[] bytes)
    {
        var source = Path.GetTempFileName();
        File.WriteAllBytes(source, bytes);
        var destination = SftpHandler.Get_FilePath(SftpFileType.ImageIndex) + name;
        sftp.UploadFile(source, destination);
        File.Delete(source);
        return destination;
    }

    [Fact]
    public void IndexImages_AreListedWithTheirLocalCopy_AndACachedCopyIsKept()
    {
        var sftp = new SftpHandler();
        var name = Guid.NewGuid() + ".png";
        var destination = Upload(sftp, name, new byte[] { 1, 2, 3 });

        var listing = sftp.GetFiles_Web_Index_Images();

        // The listing must skip the "." and ".." directory entries.
        Assert.DoesNotContain(listing, image => image.SftpFile.Name is "." or "..");
        var listed = Assert.Single(listing, image => image.SftpFile.Name == name);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(listed.LocalCopy));

        // Re-uploading other bytes under the same name still yields the first bytes, so the
        // existing cached copy is reused rather than fetched again.
        Upload(sftp, name, new byte[] { 9 });
        listed = Assert.Single(sftp.GetFiles_Web_Index_Images(), image => image.SftpFile.Name == name);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(listed.LocalCopy));
        sftp.DeleteFile(destination);
    }

    [Fact]
    public void IndexImage_UploadedIsListed_AndGoneAfterDelete()
    {
        var sftp = new SftpHandler();
        var name = Guid.NewGuid() + ".jpg";
        Upload(sftp, name, new byte[] { 4, 5 });
        var listed = Assert.Single(sftp.GetFiles_Web_Index_Images(), image => image.SftpFile.Name == name);

        sftp.DeleteFile(listed.SftpFile.FullName);

        Assert.DoesNotContain(sftp.GetFiles_Web_Index_Images(), image => image.SftpFile.Name == name);
    }

    [Fact]
    public void IndexImage_ThatFailsToDownload_LeavesNoCachedCopy()
    {
        var name = Guid.NewGuid() + ".png";
        var remote = SftpHandler.Get_FilePath(SftpFileType.ImageIndex) + name;
        File.WriteAllBytes(remote, new byte[] { 1 });
        // With no permission bits the server cannot read the file, so listing must throw and leave
        // no partial file in the cache folder.
        File.SetUnixFileMode(remote, UnixFileMode.None);
        try
        {
            Assert.ThrowsAny<Exception>(() => new SftpHandler().GetFiles_Web_Index_Images());
            Assert.False(File.Exists(@"Cache\indexImages\" + name));
        }
        finally
        {
            File.Delete(remote);
        }
    }

    [Fact]
    public void Handler_RefusesAServerWhoseKeyIsNotTheConfiguredOne()
    {
        var configured = Environment.GetEnvironmentVariable("SSH_HOST_KEY");
        // A well-formed SHA256 fingerprint that differs from the server's key, so connecting must
        // fail with an SshException.
        Environment.SetEnvironmentVariable("SSH_HOST_KEY", "SHA256:" + new string('A', 43));
        try
        {
            Assert.ThrowsAny<SshException>(() => new SftpHandler());
        }
        finally
        {
            // Restoring in finally keeps later tests in this process on the configured key.
            Environment.SetEnvironmentVariable("SSH_HOST_KEY", configured);
        }
    }
}
