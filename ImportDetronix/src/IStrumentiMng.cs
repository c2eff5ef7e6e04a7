/*
 * Adds the Datronix brand and its D1 instrument to the import framework and converts D1 CSV
 * exports into a survey book. ExtractDataByDataType routes DATRONIX_D1 text to
 * ImportFromDetronixD1, which turns each line into a GPS point from hemisphere-tagged
 * degree-minute coordinates; every serial-port and export method returns TYPENOTFOUND. The first
 * point becomes the book's only top-level entry and the rest are nested in its PointsList.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Interfaces;

namespace ImportDetronix
{
    public class IStrumentiMng : IUserInterface
    {
        public IStrumentiMng() { }

        #region Interfaccia

        public void SetFileName(string csFile)
        {
        }

        public string GetName()
        {
            return "Strumenti Datronix";
        }

        public List<IStrumento> GetMarche()
        {
            List<IStrumento> cParclist = new List<IStrumento>();
            IStrumento cParc = new IStrumento("Datronix", "Datronix");
            cParclist.Add(cParc);
            return cParclist;
        }

        public List<IStrumento> GetStrumenti()
        {
            List<IStrumento> cParclist = new List<IStrumento>();
            IStrumento cParc = new IStrumento("Datronix", "Datronix", "D1", 
                ".csv", TSDataFormat.DATRONIX_D1, TSCommunicationType.DETRONIX, true, false, false);
            cParclist.Add(cParc);
            return cParclist;
        }

        public TSErrorCode StartReadLavoriFromStation(
            TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
        {
            return TSErrorCode.TYPENOTFOUND;
        }


        public TSErrorCode ReadLavoriFromStation(
            TSCommunicationType cType, SerialPort cSerialPort,  ref int nStato, ref string csLineIn, out string csValue)
        {
            csValue = string.Empty;
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode StartReadDataFromStation(
            TSCommunicationType cType, SerialPort cSerialPort, 
            ref int nStato, string csIdLavoro, string csProtocollo)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadDataFromStation(
            TSCommunicationType cType, SerialPort cSerialPort, 
            ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = string.Empty;
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExtractDataByDataType(
            TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            // Other formats return TYPENOTFOUND and leave cLibretto as passed in.
            if (cDataFormat == TSDataFormat.DATRONIX_D1)
            {
                TSErrorCode cRes = ImportFromDetronixD1(csDataIn, ref cLibretto);
                return cRes;
            }

            return TSErrorCode.TYPENOTFOUND;
        }

        private TSErrorCode ImportFromDetronixD1(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Replaced before parsing, so if a line throws the caller still gets the points built
            // from earlier lines.
            cLibretto = new List<TSObject>();
            try 
            {
                // Records are split on CRLF, stray LFs inside a record are removed and empty
                // records skipped.
                string[] cRiga = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string csLine = string.Empty;
                TSGPSPoint cCurrPoint = null;
                for (int i = 0; i < cRiga.Length; i++)
                {
                    csLine = cRiga[i];
                    csLine = csLine.Replace("\n", "");

                    if (!String.IsNullOrEmpty(csLine))
                    {
                        //EMO15xx15.raw,N4487.94323,E1135.48641,937.594,0.056
                        string[] csArray = csLine.Split(',');
                        // Fields are file name, latitude, longitude, height and an optional fifth
                        // value used as vertical precision; fewer than four fields throws and
                        // parsing ends with ERROR after a message box.
                        string csNomeFile = csArray[0];
                        string csLat = csArray[1];
                        string csLon = csArray[2];
                        string csHgt = csArray[3];
                        // Stays empty when the fifth field is missing, and is still passed to
                        // ConvertToDouble.
                        string csPrecVert = string.Empty;
                        if (csArray.Length > 4)
                        {
                            csPrecVert = csArray[4];
                        }

                        // Hemisphere letters are read before being blanked out: S makes the
                        // latitude negative and O makes the longitude negative, while N and E keep
                        // it positive.
                        bool bSud = csLat.IndexOf('S') >= 0;
                        bool bOvest = csLon.IndexOf('O') >= 0;
                        csLat = csLat.Replace('N', ' ').Replace('S', ' ');
                        csLon = csLon.Replace('E', ' ').Replace('O', ' ');
                        
                        double dLat = TSUtil.ConvertToDouble(csLat);
                        double dLon = TSUtil.ConvertToDouble(csLon);
                        // gradi e primi (ggmm.mmmmm, come nell'esempio) in gradi decimali
                        dLat = Math.Truncate(dLat / 100) + (dLat % 100) / 60;
                        dLon = Math.Truncate(dLon / 100) + (dLon % 100) / 60;
                        // The sign is applied after conversion, so S4487.94323 becomes -45.46572.
                        if (bSud)
                        {
                            dLat = -dLat;
                        }
                        if (bOvest)
                        {
                            dLon = -dLon;
                        }
                        double dHgt = TSUtil.ConvertToDouble(csHgt);
                        double dPrecVert = TSUtil.ConvertToDouble(csPrecVert);
                        
                        // The file-name field becomes the point's name and the vertical precision
                        // is passed as the third argument.
                        TSGPSPoint cPoint = TSUtil.GetPointGps(csNomeFile, string.Empty, dPrecVert, dLat, dLon, dHgt);
                        // As in the CHC import, all points after the first go into the first
                        // point's PointsList, giving a book of at most one entry.
                        if (cCurrPoint == null)
                        {
                            cCurrPoint = cPoint;
                            cLibretto.Add(cCurrPoint);
                        }
                        else
                        {
                            cCurrPoint.PointsList.Add(cPoint);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Errore", System.Windows.Forms.MessageBoxButtons.OK,
                                         System.Windows.Forms.MessageBoxIcon.Error);
                return TSErrorCode.ERROR;
            }
            // Input with only empty lines ends here with OK and an empty book.
            return TSErrorCode.OK;
        }


        public TSErrorCode ExtractCoordinateByDataType(
            TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataToStation(
            TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, 
            List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex, ref string csDataCorr)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataByDataType(
            TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            csDataOut = string.Empty;
            return TSErrorCode.TYPENOTFOUND;
        }

        #endregion

    }
} 
