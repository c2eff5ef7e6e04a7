// Stand-in di TET_dotnet (libreria commerciale di estrazione da PDF, non disponibile qui): solo i membri
// chiamati da Melbelix.AnPdfMng. La lettura del PDF e delle immagini la fa il pacchetto NuGet PdfPig.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace TET_dotnet
{
    public class TET : IDisposable
    {
        private class Documento
        {
            public PdfDocument Pdf;
            public List<IPdfImage> Immagini = new List<IPdfImage>();
            public List<string> SpaziColore = new List<string>();
        }

        private List<Documento> m_cDocumenti = new List<Documento>();
        private List<Queue<int>> m_cPagine = new List<Queue<int>>();

        /// <summary>Opzioni globali (es. searchpath): PdfPig non ne ha bisogno</summary>
        public string option { get; set; }
        /// <summary>Indice in images[] dell'ultima immagine trovata da get_image_info</summary>
        public int imageid { get; private set; }

        public int open_document(string filename, string optlist)
        {
            try
            {
                m_cDocumenti.Add(new Documento { Pdf = PdfDocument.Open(filename) });
                return m_cDocumenti.Count - 1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public void close_document(int doc)
        {
            m_cDocumenti[doc].Pdf.Dispose();
        }

        /// <summary>Percorsi pCOS usati: "length:pages" e "images[N]/Width|Height|bpc|colorspaceid"</summary>
        public double pcos_get_number(int doc, string path)
        {
            Documento d = m_cDocumenti[doc];
            if (path == "length:pages") return d.Pdf.NumberOfPages;
            Match m = Regex.Match(path, @"^images\[(\d+)\]/(\w+)$");
            if (!m.Success) throw new ArgumentException("Percorso pCOS non gestito: " + path);
            IPdfImage img = d.Immagini[int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)];
            switch (m.Groups[2].Value)
            {
                case "Width": return img.WidthInSamples;
                case "Height": return img.HeightInSamples;
                case "bpc": return img.BitsPerComponent;
                case "colorspaceid":
                    string csSpazio = img.ColorSpaceDetails == null ? "" : img.ColorSpaceDetails.Type.ToString();
                    if (!d.SpaziColore.Contains(csSpazio)) d.SpaziColore.Add(csSpazio);
                    return d.SpaziColore.IndexOf(csSpazio);
            }
            throw new ArgumentException("Percorso pCOS non gestito: " + path);
        }

        /// <summary>Aggiunge le immagini della pagina a images[] e restituisce l'handle della pagina</summary>
        public int open_page(int doc, int pagenumber, string optlist)
        {
            Documento d = m_cDocumenti[doc];
            if (pagenumber < 1 || pagenumber > d.Pdf.NumberOfPages) return -1;
            Queue<int> cCoda = new Queue<int>();
            foreach (IPdfImage img in d.Pdf.GetPage(pagenumber).GetImages())
            {
                d.Immagini.Add(img);
                cCoda.Enqueue(d.Immagini.Count - 1);
            }
            m_cPagine.Add(cCoda);
            return m_cPagine.Count - 1;
        }

        public void close_page(int page)
        {
            m_cPagine[page].Clear();
        }

        /// <summary>Passa all'immagine successiva della pagina (imageid); -1 quando non ce ne sono più</summary>
        public int get_image_info(int page)
        {
            if (m_cPagine[page].Count == 0) return -1;
            imageid = m_cPagine[page].Dequeue();
            return 1;
        }

        /// <summary>PNG quando PdfPig sa decodificare l'immagine, altrimenti il flusso JPEG così com'è</summary>
        private static byte[] Dati(IPdfImage img, out string csEstensione)
        {
            byte[] aPng;
            if (img.TryGetPng(out aPng))
            {
                csEstensione = ".png";
                return aPng;
            }
            byte[] aRaw = img.RawMemory.ToArray();
            csEstensione = ".jpg";
            return aRaw.Length > 2 && aRaw[0] == 0xFF && aRaw[1] == 0xD8 ? aRaw : null;
        }

        public byte[] get_image_data(int doc, int imageid, string optlist)
        {
            string csEst;
            return Dati(m_cDocumenti[doc].Immagini[imageid], out csEst);
        }

        /// <summary>Scrive l'immagine nel file "filename={...}" delle opzioni, aggiungendo l'estensione del formato</summary>
        public int write_image_file(int doc, int imageid, string optlist)
        {
            Match m = Regex.Match(optlist ?? "", @"filename=\{([^}]*)\}");
            if (!m.Success) return -1;
            string csEst;
            byte[] aDati = Dati(m_cDocumenti[doc].Immagini[imageid], out csEst);
            if (aDati == null) return -1;
            File.WriteAllBytes(m.Groups[1].Value + csEst, aDati);
            return csEst == ".png" ? 40 : 20;
        }

        public void Dispose()
        {
            foreach (Documento d in m_cDocumenti) d.Pdf.Dispose();
            m_cDocumenti.Clear();
        }
    }
}
