// Stand-in for PriraRexControlLibrary.IO.FileInfo, a control library that can't be had: wraps
// System.IO.FileInfo with the members the program calls.
using System.IO;

namespace PriraRexControlLibrary.IO
{
    public class FileInfo
    {
        readonly System.IO.FileInfo _info;

        public FileInfo(string fileName)
        {
            _info = new System.IO.FileInfo(fileName);
        }

        public string Name { get { return _info.Name; } }

        public string FullName { get { return _info.FullName; } }

        public string DirectoryName { get { return _info.DirectoryName; } }

        /// <summary>
        /// DirectoryName without a long-path prefix, for showing to the user.
        /// </summary>
        public string DirectoryNameClean { get { return PathHelper.RemoveLongPathPrefix(DirectoryName); } }

        public long Length { get { return _info.Length; } }

        public System.DateTime LastWriteTime { get { return _info.LastWriteTime; } }

        public bool Exists { get { return _info.Exists; } }

        public void Refresh()
        {
            _info.Refresh();
        }

        public void Delete()
        {
            _info.Delete();
        }

        public FileStream OpenRead()
        {
            return _info.OpenRead();
        }
    }
}
