/*
 * Static helpers that build the program's folder and file paths from two roots: the folder of the
 * running assembly and a nested folder under the user's roaming application data. The
 * application-data path creates any missing subfolders each time it is read. The profile file
 * paths share one file name and differ only in which of these two roots they use.
 */
using System;
using System.Reflection;
using System.IO;

namespace TotalStation
{
    public class TSCommon
    {
        private static Double g_RidOrizzonte = 100.0;
        public static Double RidOrizzonte { get { return g_RidOrizzonte; } }

        #region Properties
        public static String ExecutingAssemblyFolderPath
        {
            get
            {
                Assembly l_assembly = Assembly.GetExecutingAssembly();
                // Location is the full path of the assembly file, so its parent directory is the
                // folder that holds it.
                return Directory.GetParent(l_assembly.Location).FullName;
            }
        }

        public static String LocalFolderPath
        {
            get
            {
                String l_sFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Melbelix Group";
                if (!Directory.Exists(l_sFolderPath))
                {
                    System.IO.Directory.CreateDirectory(l_sFolderPath);
                }
                l_sFolderPath = l_sFolderPath + @"\" + "TotalStation";
                // Each subfolder is checked and created in turn on every read, so callers can
                // write into the returned folder at once.
                if (!Directory.Exists(l_sFolderPath))
                {
                    System.IO.Directory.CreateDirectory(l_sFolderPath);
                }
                return l_sFolderPath;
            }
        }
        public static String FilePathProfiles
        {
            get
            {
                return LocalFolderPath + @"\" + "Archive.xml";
            }
        }
        public static String FilePathDefaultProfiles
        {
            get
            {
                // Same file name as FilePathProfiles, but it resolves beside the assembly rather
                // than in the per-user folder.
                return ExecutingAssemblyFolderPath + @"\" + "Archive.xml";
            }
        }
        #endregion
        public static String FolderPathDllImport
        {
            get
            {
                return ExecutingAssemblyFolderPath + @"\" + "DllImport";
            }
        }

    }
}
