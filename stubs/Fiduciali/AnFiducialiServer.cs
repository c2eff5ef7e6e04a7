// Stand-in locale del web server dei punti fiduciali interrogato da Melbelix.AnFiducialiMng (il servizio
// reale non è raggiungibile da qui). GET <prefisso> risponde "OK"; GET <prefisso>?nome=NOME risponde
// "latitudine;longitudine" in gradi, oppure 404 se il nome non è noto.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Threading;

namespace FiducialiStandIn
{
    public class AnFiducialiServer : IDisposable
    {
        private HttpListener m_cListener = new HttpListener();
        private Dictionary<string, double[]> m_cPunti;

        /// <summary>cPunti: nome -> { latitudine, longitudine }</summary>
        public AnFiducialiServer(string csPrefisso, Dictionary<string, double[]> cPunti)
        {
            m_cPunti = new Dictionary<string, double[]>(cPunti, StringComparer.OrdinalIgnoreCase);
            m_cListener.Prefixes.Add(csPrefisso);
            m_cListener.Start();
            new Thread(Servi) { IsBackground = true }.Start();
        }

        private void Servi()
        {
            while (m_cListener.IsListening)
            {
                HttpListenerContext cCtx;
                try { cCtx = m_cListener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }

                string csNome = cCtx.Request.QueryString["nome"];
                double[] aCoord;
                string csRisposta = "OK";
                if (csNome != null)
                {
                    if (m_cPunti.TryGetValue(csNome, out aCoord))
                        csRisposta = string.Format(CultureInfo.InvariantCulture, "{0};{1}", aCoord[0], aCoord[1]);
                    else
                    {
                        cCtx.Response.StatusCode = 404;
                        csRisposta = "Punto non trovato";
                    }
                }
                byte[] aDati = Encoding.UTF8.GetBytes(csRisposta);
                cCtx.Response.ContentLength64 = aDati.Length;
                cCtx.Response.OutputStream.Write(aDati, 0, aDati.Length);
                cCtx.Response.Close();
            }
        }

        public void Dispose()
        {
            m_cListener.Close();
        }
    }
}
