namespace BelteLor.Classes.FileServices;

/// <summary>
/// The remote folders that SftpHandler.Get_FilePath knows.
/// </summary>
public enum SftpFileType
{
    ArticleGroups,
    ImageIndex,
    ImageCustomer
}
