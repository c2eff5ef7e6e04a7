/*
 * Writes the coordinate list and the survey book held in Program as pipe-delimited text files.
 * Each method returns false and leaves the file untouched when its source list is empty; otherwise
 * it overwrites the file and returns true.
 */
using System;
using Interfaces;
using System.IO;

namespace Interfaces
{
    public class TSPregeoMng
    {
        public static bool ExportCoordinate(String csFilePath)
        {
            if (Program.Coordinate.Count == 0)
                return false;

            if (File.Exists(csFilePath))
                File.Delete(csFilePath);

            using StreamWriter file = new StreamWriter(csFilePath);

            foreach (TSObject item in Program.Coordinate)
            {
                // Numbers use the current culture's formatting, so the decimal separator depends
                // on system settings. Each line ends with a trailing pipe.
                string csLine = String.Format("{0}|{1}|{2}|{3}|{4}|", item.Nome, item.X.ToString(), item.Y.ToString(), item.Z.ToString(),
                                item.Commento);

                file.WriteLine(csLine);
            }

            file.Flush();
            file.Close();

            return true;
        }

        public static bool ExportPregeo(String csFilePath)
        {
            if (Program.Libretto.Count == 0)
                return false;

            using StreamWriter file = new StreamWriter(csFilePath);

            // Two fixed header lines precede the data.
            string csLine = "0|||||||||";
            file.WriteLine(csLine);
            csLine = "9||||||||";
            file.WriteLine(csLine);

            // Only TSStation entries of Libretto are exported. Each station line, starting with 1,
            // is followed by one line starting with 2 for each of its points.
            foreach (TSStation cStazione in System.Linq.Enumerable.OfType<TSStation>(Program.Libretto))
            {
                csLine = String.Format("1|{0}|{1}|{2}|", cStazione.Nome, cStazione.HStrumento, cStazione.Commento);
                file.WriteLine(csLine);

                foreach (TSPoint cPunto in cStazione.ListaPunti)
                {
                    csLine = String.Format("2|{0}|{1}|{2}|{3}|{4}|{5}|", cPunto.Nome, cPunto.Angolo, cPunto.AngZenitale, cPunto.DistInclinata,
                                cPunto.HPrisma, cPunto.Commento);

                    file.WriteLine(csLine);
                }
            }

            file.Flush();
            file.Close();

            return true;
        }
    }
}
