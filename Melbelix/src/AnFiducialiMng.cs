using System;
using System.Globalization;
using System.Net;

namespace Melbelix
{
    /// <summary>
    /// Ricerca delle coordinate WGS84 dei punti fiduciali per nome sul web server indicato
    /// dall'impostazione FiducialiUrl: GET url?nome=NOME risponde "latitudine;longitudine" in gradi
    /// </summary>
    class AnFiducialiMng
    {
        private string m_csUrl = Properties.Settings.Default.FiducialiUrl;

        public bool VerifyConnection()
        {
            try
            {
                using (WebClient cClient = new WebClient())
                    cClient.DownloadString(m_csUrl);
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        /// <summary>Falso se il nome non è noto al server o la risposta non è valida</summary>
        public bool GetLatLongByName(string csName, out double dLat, out double dLong)
        {
            dLat = 0;
            dLong = 0;
            if (string.IsNullOrEmpty(csName)) return false;
            string csRisposta;
            try
            {
                using (WebClient cClient = new WebClient())
                    csRisposta = cClient.DownloadString(m_csUrl + "?nome=" + Uri.EscapeDataString(csName));
            }
            catch (WebException)
            {
                return false;
            }
            string[] aParti = csRisposta.Trim().Split(';');
            return aParti.Length == 2
                && double.TryParse(aParti[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dLat)
                && double.TryParse(aParti[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dLong);
        }
    }
}
