using System;
using System.Collections.Generic;
using QuariTor;

namespace Interfaces
{
    /// <summary>
    /// Motore di elaborazione del libretto: calcola le coordinate di stazioni e punti,
    /// apre i file Pregeo con il motore QuariTor e disegna il libretto nel pannello grafico.
    /// </summary>
    public class TSEngineMng
    {
        // handle del motore QuariTor del file Pregeo aperto
        private int m_hEngine = 0;

        /// <summary>
        /// Ricostruisce Program.Coordinate dal libretto: la prima stazione e' l'origine, le stazioni
        /// successive prendono le coordinate calcolate per il loro nome e si orientano sul primo
        /// punto battuto gia' noto; i punti GPS portano gia' le loro coordinate.
        /// </summary>
        public void ProcessLibretto(ref List<TSObject> cLibretto, bool bVisFirstElement)
        {
            Program.Coordinate = new List<TSObject>();
            Dictionary<string, TSObject> cNoti = new Dictionary<string, TSObject>();
            bool bFirst = true;

            foreach (TSObject cObj in cLibretto)
            {
                TSGPSPoint cSessione = cObj as TSGPSPoint;
                if (cSessione != null)
                {
                    // il primo elemento (base) si mostra solo se richiesto
                    if (!bFirst || bVisFirstElement)
                        AddCoordinata(cSessione, cNoti);
                    foreach (TSGPSPoint cGps in cSessione.PointsList)
                        AddCoordinata(cGps, cNoti);
                    bFirst = false;
                    continue;
                }

                TSStation cStazione = cObj as TSStation;
                if (cStazione == null)
                    continue;

                // la stazione gia' battuta prende il posto del punto tra le coordinate
                TSObject cNota;
                if (!bFirst && cNoti.TryGetValue(cStazione.Nome, out cNota))
                {
                    cStazione.X = cNota.X;
                    cStazione.Y = cNota.Y;
                    cStazione.Z = cNota.Z;
                    Program.Coordinate[Program.Coordinate.IndexOf(cNota)] = cStazione;
                    cNoti[cStazione.Nome] = cStazione;
                }
                else if (!cNoti.ContainsKey(cStazione.Nome))
                    AddCoordinata(cStazione, cNoti);
                bFirst = false;

                // orientamento: differenza tra azimut noto e lettura del primo punto gia' noto
                double dOrient = 0;
                foreach (TSPoint cPunto in cStazione.ListaPunti)
                {
                    if (cPunto.Nome != cStazione.Nome && cNoti.TryGetValue(cPunto.Nome, out cNota)
                        && (cNota.X != cStazione.X || cNota.Y != cStazione.Y))
                    {
                        double dAz = Math.Atan2(cNota.X - cStazione.X, cNota.Y - cStazione.Y) * 200 / Math.PI;
                        dOrient = dAz - cPunto.Angolo;
                        break;
                    }
                }

                foreach (TSPoint cPunto in cStazione.ListaPunti)
                {
                    double dAz = (cPunto.Angolo + dOrient) * Math.PI / 200;
                    double dZen = cPunto.AngZenitale * Math.PI / 200;
                    cPunto.Stazione = cStazione.Nome;
                    cPunto.X = cStazione.X + cPunto.Distanza * Math.Sin(dAz);
                    cPunto.Y = cStazione.Y + cPunto.Distanza * Math.Cos(dAz);
                    cPunto.Z = cStazione.Z + cStazione.HStrumento + cPunto.DistInclinata * Math.Cos(dZen) - cPunto.HPrisma;

                    // un punto gia' noto (o una stazione) non viene ripetuto
                    if (!cNoti.ContainsKey(cPunto.Nome))
                        AddCoordinata(cPunto, cNoti);
                }
            }

            DrawLibretto();
        }

        private void AddCoordinata(TSObject cObj, Dictionary<string, TSObject> cNoti)
        {
            cNoti[cObj.Nome] = cObj;
            Program.Coordinate.Add(cObj);
        }

        /// <summary>
        /// Apre un libretto Pregeo con il motore QuariTor e ne calcola le coordinate.
        /// </summary>
        public bool OpenFilePregeo(string csFilePath, out string csPlanarMapPath)
        {
            csPlanarMapPath = csFilePath;
            if (m_hEngine != 0)
                Melbelix.EngineRelease(m_hEngine);

            m_hEngine = Melbelix.EngineCreate();
            if (m_hEngine == 0)
                return false;

            if (Melbelix.EngineImport(m_hEngine, csFilePath, Melbelix.ePregeo) != Melbelix.eOk)
            {
                LogErrors();
                return false;
            }
            Melbelix.EngineProcess(m_hEngine, 0);
            LogErrors();
            return true;
        }

        private void LogErrors()
        {
            int nErr = Melbelix.GetErrorCount(m_hEngine);
            for (int i = 0; i < nErr; i++)
            {
                string csErr;
                Melbelix.GetErrorAt(m_hEngine, i, out csErr);
                Program.log.Info("Pregeo: " + csErr);
            }
        }

        /// <summary>
        /// Restituisce il libretto del file Pregeo aperto (stazioni e punti con le coordinate
        /// calcolate dal motore) e aggiorna Program.Coordinate.
        /// </summary>
        public void GetLibretto(out List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();
            Program.Coordinate = new List<TSObject>();
            if (m_hEngine == 0)
                return;

            List<string> cNomi = new List<string>();
            List<AnObject> cItems = new List<AnObject>();
            Melbelix.GetSurvey(m_hEngine).GetItems(Melbelix.PELVIDOR_STATION_CEL, cItems);
            foreach (AnStationCel cStaz in cItems)
            {
                string csName, csComm;
                double dHStrum;
                cStaz.StationCelGetData(out csName, out csComm, out dHStrum);
                TSStation cStazione = new TSStation(csName, dHStrum, csComm);
                SetCoord(cStazione, cNomi);
                cLibretto.Add(cStazione);

                List<AnPointCel> cPts = new List<AnPointCel>();
                cStaz.GetItems(cPts);
                foreach (AnPointCel cPt in cPts)
                {
                    string csPt, csPtComm;
                    double dAngOriz, dAngVert, dDistInc, dHPrisma;
                    cPt.GetData(out csPt, out csPtComm, out dAngOriz, out dAngVert, out dDistInc, out dHPrisma);
                    TSPoint cPunto = new TSPoint(csPt, csPtComm, dHPrisma, dAngOriz, dAngVert, dDistInc);
                    cPunto.Stazione = csName;
                    SetCoord(cPunto, cNomi);
                    cStazione.ListaPunti.Add(cPunto);
                }
            }
        }

        private void SetCoord(TSObject cObj, List<string> cNomi)
        {
            double dX, dY, dZ;
            int nProcessed;
            if (!Melbelix.CoordDicGet(m_hEngine, cObj.Nome, out dX, out dY, out dZ, out nProcessed))
                return;
            cObj.X = dX;
            cObj.Y = dY;
            cObj.Z = dZ;
            if (cNomi.Contains(cObj.Nome))
            {
                // la stazione gia' battuta prende il posto del punto tra le coordinate
                if (cObj is TSStation)
                    Program.Coordinate[cNomi.IndexOf(cObj.Nome)] = cObj;
                return;
            }
            cNomi.Add(cObj.Nome);
            Program.Coordinate.Add(cObj);
        }

        /// <summary>
        /// Disegna stazioni e punti del libretto sui layer delle impostazioni.
        /// </summary>
        public void DrawLibretto()
        {
            if (Program.HDraw == 0)
                return;

            TSDrawMng.LayersLibrettoClear();
            TSDrawMng.LayersLibrettoCreate();
            foreach (TSObject cObj in Program.Coordinate)
            {
                if (cObj is TSStation)
                    TSDrawMng.DrawStazione(cObj.Nome, cObj.Commento, cObj.X, cObj.Y, cObj.Z);
                else
                    TSDrawMng.DrawPoint(cObj.Nome, cObj.Commento, cObj.X, cObj.Y, cObj.Z);
            }
        }
    }
}
