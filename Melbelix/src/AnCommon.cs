using System.IO;

namespace Melbelix
{
    /// <summary>
    /// File di scambio con il programma e nomi comuni del plug-in
    /// </summary>
    class AnCommon
    {
        /// <summary>Applicazione registrata per le XData di Melbelix</summary>
        public const string AppXDataName = "MELBELIX_P";

        /// <summary>Cartella temporanea di scambio con il programma</summary>
        public static string TmpFolder
        {
            get
            {
                string csDir = Path.Combine(Path.GetTempPath(), "Melbelix");
                if (!Directory.Exists(csDir)) Directory.CreateDirectory(csDir);
                return csDir;
            }
        }

        /// <summary>Libretto esportato dal programma (stazioni, stazioni GPS, allineamenti, poligoni)</summary>
        public static string FileXmlTmpPath
        {
            get { return Path.Combine(TmpFolder, "Libretto.xml"); }
        }

        /// <summary>Esito dell'importazione del terreno da Google Earth</summary>
        public static string FileXmlImportTmpPath
        {
            get { return Path.Combine(TmpFolder, "ImportGoogle.xml"); }
        }

        /// <summary>Pagina con il plug-in di Google Earth, accanto a Melbelix.dll</summary>
        public static string FileGEPath
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(AnCommon).Assembly.Location), "googleearth.html"); }
        }

        public static double ConvertToDouble(string csExpression)
        {
            return AnUtil.ConvertToDouble(csExpression);
        }
    }
}
