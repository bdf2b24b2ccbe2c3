using System;

namespace NoDupe
{
    /// <summary>
    /// What the result list, Auto Mark and Delete Marked need of a duplicate file or folder.
    /// </summary>
    interface INoDupeFileDirInterface
    {
        long Length { get; }

        DateTime LastWriteTime { get; }

        bool Exists { get; }

        string FullName { get; }

        string DirectoryName { get; }

        void Delete(bool bDeletePermanently, bool bDeleteEmptyDirsOnly, string shortcutPath, out bool cancelled, out string error);
    }
}
