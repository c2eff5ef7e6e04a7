/*
 * Registers the CHC brand and two CHC instruments with the import framework through
 * IUserInterface, and converts CHC i80 CSV text into a survey book. Every serial-port and export
 * method returns TYPENOTFOUND, so the only working path is ExtractDataByDataType with CHC_I80,
 * which hands the text to ImportFromCHCI80. That parser turns each line into a GPS point; the
 * first point becomes the single entry of the book and all later points are nested in its
 * PointsList.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Interfaces;
using System.Windows.Forms;

namespace ImportCHC
{
    public class IStrumentiMng : IUserInterface
    {
        #region IUserInterface

        public void SetFileName(string csFile)
        {
        }

        public string GetName()
        {
            return "Strumenti CHC";
        }

        public List<IStrumento> GetMarche()
        {
            var vMarche = new List<IStrumento> ();
            IStrumento marca;
            marca = new IStrumento("CHC", "CHC");
            vMarche.Add(marca);

            return vMarche;
        }

        public List<IStrumento> GetStrumenti()
        {
            var vStrumenti = new List<IStrumento> ();
            IStrumento strumento;

            // The 112R4 uses the CHC_NMEA_RAZOR format, which ExtractDataByDataType does not
            // handle, so parsing its data through this class yields TYPENOTFOUND.
            strumento = new IStrumento("CHC", "CHC", "CHC - 112R4 - 600", ".txt",
                                       TSDataFormat.CHC_NMEA_RAZOR,
                                       TSCommunicationType.CHC, false, false, false);
            vStrumenti.Add(strumento);

            // Only this instrument's format, CHC_I80, is parsed by this class.
            strumento = new IStrumento("CHC", "CHC", "CHC - i80", ".csv", TSDataFormat.CHC_I80,
                                       TSCommunicationType.DEFAULT, true, false, false);
            vStrumenti.Add(strumento);

            return vStrumenti;
        }

        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato,
                                                 ref string csLineIn, out string csValue)
        {
            csValue = string.Empty;
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato,
                                                    string csIdLavoro, string csProtocollo)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato,
                                               out string csLineOut, ref string csDataCorr)
        {
            csLineOut = string.Empty;            
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Any format other than CHC_I80 returns TYPENOTFOUND and leaves cLibretto as passed in.
        /// </summary>
        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
	        if (cDataFormat == TSDataFormat.CHC_I80) {
                return ImportFromCHCI80(csDataIn, ref cLibretto);
            } else {
                return TSErrorCode.TYPENOTFOUND;
            }												
        }

        private TSErrorCode ImportFromCHCI80(string csDataIn, ref List<TSObject> cLibretto)
        {
            // The caller's list is replaced before parsing, so on an exception it still receives
            // the points added before the failing line.
            cLibretto = new List<TSObject>();
            try
            {
                // Records are separated by CRLF; any bare LF left inside a record is removed, and
                // empty records are skipped.
                var vbsPoints = csDataIn.Split(new[] {"\r\n"}, StringSplitOptions.None);
                var bsLine = string.Empty;
                TSGPSPoint cPoint = null;
                for (var i = 0; i < vbsPoints.Length; i++)
                {
                    bsLine = vbsPoints[i];
                    bsLine = bsLine.Replace("\n", "");
                    if (string.IsNullOrEmpty(bsLine)) continue;
                    // Each line needs at least four comma fields (name, latitude, longitude,
                    // height); fewer fields throw IndexOutOfRangeException, which ends parsing
                    // with ERROR after a message box.
                    var arrFlds = bsLine.Split(new[] {','});
                    var poiName = arrFlds[0];
                    var latitudeDms = arrFlds[1];
                    var longitudeDms = arrFlds[2];
                    var altitudine = arrFlds[3];
                    var nLat = TSConvertAngle.DmsToDeg(latitudeDms);
                    var nLon = TSConvertAngle.DmsToDeg(longitudeDms);
                    var nAlt = TSUtil.ConvertToDouble(altitudine);
                    // GetPointGps receives an empty string and 0 as its second and third arguments
                    // for every point of this format.
                    var point = TSUtil.GetPointGps(poiName, string.Empty, 0, nLat,
                                                   nLon, nAlt);                    
                    // The first parsed line becomes the book's only top-level object; every
                    // following line is added to that point's PointsList, so the book has at most
                    // one entry.
                    if (cPoint == null)
                    {
                        cPoint = point;
                        cLibretto.Add(cPoint);
                    } else
                    {
                        cPoint.PointsList.Add(point);
                    }
                }
            } catch (Exception e)
            {
                MessageBox.Show(e.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return TSErrorCode.ERROR;
            }


            // Also reached when every line is empty, giving OK with an empty book.
            return TSErrorCode.OK;
        }
         
        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn,
                                                       ref List<TSPoint> cCoordinate)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex,
                                               ref string csDataCorr)
        {                  
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            csDataOut = string.Empty;
            return TSErrorCode.TYPENOTFOUND;
        }

        #endregion
    }
}
