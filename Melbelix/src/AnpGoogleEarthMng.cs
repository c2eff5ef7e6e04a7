using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Melbelix
{
    /// <summary>
    /// Importazione del terreno dalla vista di Google Earth: campiona la vista su una griglia,
    /// chiede alla pagina (getLatLongAlt) latitudine, longitudine e quota di ogni campione e scrive
    /// il file di importazione letto dal disegno (AnCommon.FileXmlImportTmpPath)
    /// </summary>
    class AnpGoogleEarthMng
    {
        public void InportGoogleSurface(int numCampioni, bool bInportImage, bool bTriangle, HtmlDocument cDocument,
            int nWidth, int nHeight, int xLocation, int yLocation)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.AppendChild(xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement elem = xmlDoc.CreateElement("GOOGLEIMPORT");
            xmlDoc.AppendChild(elem);
            elem.SetAttribute("import", "SI");
            elem.SetAttribute("triangoli", bTriangle ? "SI" : "NO");

            // griglia di numCampioni x numCampioni punti sulla vista
            for (int i = 0; i < numCampioni; i++)
            {
                for (int j = 0; j < numCampioni; j++)
                {
                    int x = (int)((i + 0.5) * nWidth / numCampioni);
                    int y = (int)((j + 0.5) * nHeight / numCampioni);
                    // la pagina risponde "latitudine|longitudine|quota"
                    string csCoord = System.Convert.ToString(cDocument.InvokeScript("getLatLongAlt", new object[] { x, y }));
                    string[] aParti = csCoord.Split('|');
                    if (aParti.Length != 3) continue;

                    XmlElement cPunto = xmlDoc.CreateElement("Punto");
                    cPunto.SetAttribute("Lat", AnCommon.ConvertToDouble(aParti[0]).ToString(CultureInfo.InvariantCulture));
                    cPunto.SetAttribute("Long", AnCommon.ConvertToDouble(aParti[1]).ToString(CultureInfo.InvariantCulture));
                    cPunto.SetAttribute("Alt", AnCommon.ConvertToDouble(aParti[2]).ToString(CultureInfo.InvariantCulture));
                    elem.AppendChild(cPunto);
                }
            }

            // immagine della vista, catturata dallo schermo
            if (bInportImage)
            {
                string csImage = Path.ChangeExtension(AnCommon.FileXmlImportTmpPath, ".png");
                using (Bitmap cBmp = new Bitmap(nWidth, nHeight))
                {
                    using (Graphics g = Graphics.FromImage(cBmp))
                        g.CopyFromScreen(xLocation, yLocation, 0, 0, new Size(nWidth, nHeight));
                    cBmp.Save(csImage, ImageFormat.Png);
                }
                elem.SetAttribute("immagine", csImage);
            }

            xmlDoc.Save(AnCommon.FileXmlImportTmpPath);
        }
    }
}
