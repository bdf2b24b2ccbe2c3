// Stand-in for PriraRexControlLibrary.IO.DirectoryInfo, a control library that can't be had: wraps
// System.IO.DirectoryInfo with the members the program calls.
using System.IO;
using System.Linq;

namespace PriraRexControlLibrary.IO
{
    public class DirectoryInfo
    {
        readonly System.IO.DirectoryInfo _info;

        public DirectoryInfo(string path)
        {
            _info = new System.IO.DirectoryInfo(path);
        }

        public string Name { get { return _info.Name; } }

        public string FullName { get { return _info.FullName; } }

        public System.DateTime LastWriteTime { get { return _info.LastWriteTime; } }

        public bool Exists { get { return _info.Exists; } }

        public FileAttributes Attributes { get { return _info.Attributes; } }

        public void Refresh()
        {
            _info.Refresh();
        }

        public FileInfo[] GetFiles()
        {
            return GetFiles("*", SearchOption.TopDirectoryOnly);
        }

        public FileInfo[] GetFiles(string searchPattern, SearchOption searchOption)
        {
            return _info.GetFiles(searchPattern, searchOption).Select(file => new FileInfo(file.FullName)).ToArray();
        }

        public DirectoryInfo[] GetDirectories()
        {
            return _info.GetDirectories().Select(dir => new DirectoryInfo(dir.FullName)).ToArray();
        }
    }
}
