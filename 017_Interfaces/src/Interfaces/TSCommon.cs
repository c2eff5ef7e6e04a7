/*
 * Builds the file and folder paths the application uses, some beside the executing assembly and
 * some under the user's roaming application-data folder. Profiles live in two copies of
 * Archive.xml: a per-user copy and a default copy shipped beside the assembly.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;

namespace Interfaces
{
    public class TSCommon
    {
        /// <summary>
        /// Nothing shown assigns this after start-up, so RidOrizzonte always reads 100.
        /// </summary>
        static double g_RidOrizzonte = 100;
        public static double RidOrizzonte
        {
            get { return TSCommon.g_RidOrizzonte; }
        }

        public static string ExecutingAssemblyFolderPath
        {
            get
            {
                return Directory.GetParent
                                   (
                                    Assembly.GetExecutingAssembly().Location
                                   ).FullName;
            }
        }

        /// <summary>
        /// Every read checks both folder levels and creates any that are missing, so this getter
        /// touches the disk and can throw I/O errors.
        /// </summary>
        public static string LocalFolderPath
        {
            get
            {
                string fp = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Melbelix Group";
                if (!Directory.Exists(fp))
                    Directory.CreateDirectory(fp);

                fp = fp + @"\TotalStation";
                if (!Directory.Exists(fp))
                    Directory.CreateDirectory(fp);

                return fp;
            }
        }

        public static string FilePathProfiles
        {
            // Reading this path creates the folders but not the file itself.
            get { return LocalFolderPath + @"\Archive.xml"; }
        }

        public static string FilePathDefaultProfiles
        {
            get { return ExecutingAssemblyFolderPath + @"\Archive.xml"; }
        }

		public static string FolderPathDllImport
		{
			get { return ExecutingAssemblyFolderPath + @"\DllImport"; }
		}
    }
}
