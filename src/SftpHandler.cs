/*
 * Lists and mirrors image folders on a remote server over SFTP. All methods share the one client
 * that the constructor connects, using the connection data built by SshParent. Get_FilePath builds
 * remote folder paths under Basedir. The index and customer listings download each regular file
 * into a local Cache folder and return wrapper objects, while the waregroup listings return names
 * only. Upload and delete pass paths straight to the client.
 */
using BelteLor.Classes.FileServices;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace BelteLor
{
    /// <summary>
    /// Connects in the constructor, so creating an instance blocks on the network and throws if the
    /// server is unreachable or its host key is not the one that SSH_HOST_KEY names.
    /// </summary>
    class SftpHandler : SshParent
    {
        readonly Renci.SshNet.SftpClient _sftpClient;
        public SftpHandler()
        {

            _sftpClient = new Renci.SshNet.SftpClient(connectionInfo);
            // The fingerprint is written as ssh-keygen -l prints it: "SHA256:" and unpadded base64.
            _sftpClient.HostKeyReceived += (sender, e) => e.CanTrust =
                "SHA256:" + Convert.ToBase64String(SHA256.HashData(e.HostKey)).TrimEnd('=') == Environment.GetEnvironmentVariable("SSH_HOST_KEY");
            _sftpClient.Connect();
        }

        ~SftpHandler()
        {
            _sftpClient.Disconnect();
        }

        /// <summary>
        /// Any type without its own case falls to the default and gets the bare base directory. For
        /// example, ImageIndex with absolute false gives "images/index/".
        /// </summary>
        public static string Get_FilePath(SftpFileType type, bool absolute = true)
        {
            switch (type)
            {
                case SftpFileType.ArticleGroups:
                    return (absolute ? Basedir : "") + "images/articles/";
                case SftpFileType.ImageIndex:
                    return (absolute ? Basedir : "") + "images/index/";
                case SftpFileType.ImageCustomer:
                    return (absolute ? Basedir : "") + "images/customerWorks/";
                default:
                    return absolute ? Basedir : "";
            }
        }

        public List<WebIndexPreviewImage> GetFiles_Web_Index_Images()
        {
            var files = new List<WebIndexPreviewImage>();

            foreach (SftpFile file in _sftpClient.ListDirectory(Get_FilePath(SftpFileType.ImageIndex)))
            {
                // ListDirectory also returns the "." and ".." entries, and these must not be
                // treated as images.
                if (file.Name == "." || file.Name == "..")
                    continue;

                // This relative path resolves against the process's current working directory, so
                // the cache moves with it.
                string outputDirPath = @"Cache\indexImages\";
                string outputFilePath = outputDirPath + file.Name;

                CreateDirIfNotExists(outputDirPath);

                // The wrapper is created before the download, so it refers to the local path even
                // when that file was cached by an earlier call.
                var imgFile = new WebIndexPreviewImage(file, outputFilePath);
                files.Add(imgFile);
                DownloadFile(file, outputFilePath);
            }
            return files;
        }
        public List<string> GetFiles_Articles_Waregroups()
        {
            var files = new List<string>();

            foreach (SftpFile file in _sftpClient.ListDirectory(Get_FilePath(SftpFileType.ArticleGroups)))
            {
                if (file.Name == "." || file.Name == "..")
                    continue;

                files.Add(file.Name);

            }
            return files;
        }

        public List<string> GetFiles_Articles_Waregroups_Images(string folder)
        {
            var files = new List<string>();
            foreach (SftpFile file in _sftpClient.ListDirectory(Get_FilePath(SftpFileType.ArticleGroups) + "/" + folder + "/"))
            {
                if (file.Name == "." || file.Name == "..")
                    continue;

                files.Add(file.Name);
            }
            return files;
        }

        public List<WebCustomerImage> GetFiles_Web_customer_Images(int customerWorksId)
        {
            var files = new List<WebCustomerImage>();

            // The id is appended with no trailing slash; for example, 12 lists
            // ".../images/customerWorks/12".
            foreach (SftpFile file in _sftpClient.ListDirectory(Get_FilePath(SftpFileType.ImageCustomer) + customerWorksId))
            {
                if (file.Name == "." || file.Name == "..")
                    continue;

                // Each customer work gets its own cache subfolder, so equal file names in
                // different works do not collide.
                string outputDirPath = @"Cache\customer\" + customerWorksId + @"\";
                string outputFilePath = outputDirPath + file.Name;

                CreateDirIfNotExists(outputDirPath);

                var imgFile = new WebCustomerImage(file, outputFilePath);
                files.Add(imgFile);
                DownloadFile(file, outputFilePath);
            }
            return files;
        }

        void DownloadFile(SftpFile file, string output)
        {
            // Subdirectories from a listing are passed in too and are skipped here.
            if (file.IsDirectory)
                return;
            // An existing local copy is kept as it is, so a remote file that changes under the
            // same name is not fetched again.
            if (File.Exists(output))
                return;

            // CreateNew throws if the file appeared since the check above, instead of overwriting
            // it.
            var of = new FileStream(output, FileMode.CreateNew);
            try
            {
                _sftpClient.DownloadFile(file.FullName, of);
            }
            catch
            {
                // A partial copy is removed, so the next listing downloads the file again.
                of.Close();
                File.Delete(output);
                throw;
            }
            of.Close();
        }

        void CreateDirIfNotExists(string dirPath)
        {
            if (!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);
        }

        /// <summary>
        /// The source must exist, because FileMode.Open throws otherwise. The destination is used
        /// as a full remote path, so callers build it with Get_FilePath.
        /// </summary>
        public void UploadFile(string source, string destination)
        {
            using (var of = new FileStream(source, FileMode.Open))
            {
                _sftpClient.UploadFile(of, destination);
            }

        }

        /// <summary>
        /// The path goes to the server unchanged; it can be absolute or relative to the login
        /// directory.
        /// </summary>
        public void DeleteFile(string file)
        {
            _sftpClient.DeleteFile(file);
        }
    }
}
