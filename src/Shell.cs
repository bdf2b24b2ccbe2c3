using System;
using System.Diagnostics;

namespace NoDupe
{
    static class Shell
    {
        /// <summary>
        /// Opens a file or a web address with the program the system chooses for it. Mono can't
        /// open a document through the shell, so elsewhere than on Windows xdg-open does it, with
        /// a quote in the path escaped as Mono reads a command line.
        /// </summary>
        internal static ProcessStartInfo Open(string path)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                return new ProcessStartInfo("xdg-open", "\"" + path.Replace("\"", "\\\"") + "\"") { UseShellExecute = false };
            return new ProcessStartInfo(path);
        }
    }
}
