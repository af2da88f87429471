using System.Diagnostics;
using System.IO;
using Mindjet.MindManager.Interop;

namespace velralio.Export2PDF
{
    /// <summary>
    /// Shared state and helpers of the add-in (a Visual Basic module).
    /// </summary>
    internal static class modUtility
    {
        // The host's Application, set by OnConnection and cleared by OnDisconnection.
        public static Application mmApp;

        public static void csTrace(string message)
        {
            Trace.WriteLine(message);
        }

        // Full path of an image in the folder that holds the add-in's assembly.
        public static string GetImagePath(string file)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(modUtility).Assembly.Location), file);
        }

        // The path itself when no file is there, else the first free "name (n).ext" beside it.
        public static string GetUniqueName(string path)
        {
            string cUnique = path;
            for (int n = 1; File.Exists(cUnique); n++)
            {
                cUnique = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + " (" + n + ")" + Path.GetExtension(path));
            }
            return cUnique;
        }
    }
}
