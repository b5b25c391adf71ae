/*
 * Starts MLPrint.exe from this program's own folder with the /startup argument; any failure is
 * ignored.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace MLStartup
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // EscapedCodeBase is a URI, so LocalPath turns it into a file path first.
                var s = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), "MLPrint.exe");
                var argument = "/startup";
                Process.Start(s, argument);
            }
            catch { }
        }
    }
}
