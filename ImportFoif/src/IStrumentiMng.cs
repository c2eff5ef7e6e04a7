/*
 * Adds the Foif brand and the OTS538 instrument to the import framework, reads raw text from the
 * serial port and converts OTS538 data into a survey book of stations and observed points.
 * ReadDataFromStation returns whatever text the port holds without decoding it;
 * ExtractDataByDataType then sends FOIF_OTS538 text to ImportFromFoifOTS538. That parser keeps
 * state across lines: a station line opens a new station, a target line sets the current point
 * name and height, and an observation line adds a point to the current station.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using Interfaces;


namespace ImportFoif
{
    public class IStrumentiMng : IUserInterface
    {
        // {{ Public methods

        public void SetFileName(string csFile)
        {
        }

        public string GetName()
        {
            return "Strumenti Foif";
        }

        public List<IStrumento> GetMarche()
        {
            List<IStrumento> cRet = new List<IStrumento>();

            IStrumento cItem = new IStrumento("Foif", "Foif");
            cRet.Add(cItem);

            return cRet;
        }

        public List<IStrumento> GetStrumenti()
        {
            List<IStrumento> cRet = new List<IStrumento>();

            // [Foif]
            IStrumento cItem = new IStrumento("Foif", "Foif", "OTS538", ".dat", TSDataFormat.FOIF_OTS538, TSCommunicationType.FOIF, false, false, false);
            cRet.Add(cItem);

            return cRet;
        }

        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue)
        {
            csValue = String.Empty;
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";
            // Other communication types return TYPENOTFOUND with csLineOut empty.
            if (cType != TSCommunicationType.FOIF)
                return TSErrorCode.TYPENOTFOUND;

            // ReadExisting returns only what is already buffered, possibly part of a line, so
            // joining successive results before parsing is up to the caller.
            string Resp = cSerialPort.ReadExisting();

            //La stringa letta dalla seriale viene inserita in csLineOut
            //sarà poi la funzione di decodifica a convertire in dato del Libretto
            csLineOut = Resp;

            return TSErrorCode.OK;
        }

        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            if (cDataFormat == TSDataFormat.FOIF_OTS538)
                return ImportFromFoifOTS538(csDataIn, ref cLibretto);
            return TSErrorCode.TYPENOTFOUND;
        }

        string GetName(string csVal)
        {
            // Takes the second space-separated token, so "STN A1" gives "A1"; a value with no
            // space throws IndexOutOfRangeException.
            string[] cVal = csVal.Split(' ');
            return cVal[1];
        }

        string GetAngle(string csVal)
        {
            string cVal = csVal.Trim();
            // Inserts a decimal point after the first four characters of the trimmed value and
            // needs at least eight: "12345678" becomes "1234.5678", and anything after the eighth
            // character is dropped.
            return cVal.Substring(0, 4) + '.' + cVal.Substring(4, 4);
        }
        TSErrorCode ImportFromFoifOTS538(string csDataIn, ref List<TSObject> cLibretto)
        {
            // [Inizializzo il libretto]
            cLibretto = new List<TSObject>();
            try
            {
                string[] cVal = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string Line = String.Empty;
                String name = "";
                // id and hi persist across lines, so every observation line uses the target name
                // and height from the most recent SS line, or empty and 0 before any.
                string id = "";
                Double hz = 0;
                Double v = 0;
                Double dist = 0;
                Double hi = 0;
                // [Scorro tutte le linee del "Daylog"]
                TSStation station = null;
                for (int i = 0; i < cVal.Length; i++)
                {
                    Line = cVal[i];
                    //Cambio il simbolo di fine linea perchè crea problemi in fase di lettura
                    Line = Line.Replace("\n", "");
                    

                    // [Controllo che il daylog non sia vuoto]
                    if (!string.IsNullOrEmpty(Line))
                    {
                        string[] items = Line.Split(',');
                        string start =  items[0];

                        // Tests run in this order: STN, then SS, then SD; Contains matches
                        // anywhere in the first field, so a field holding more than one of these
                        // tokens is handled by the first test that matches.
                        if (start.Contains("STN"))
                        {
                            station = new TSStation();
                            station.Nome = GetName(items[0]);
                            // The second field is divided by 1000, so 1500 becomes an instrument
                            // height of 1.5.
                            station.HStrumento = TSUtil.ConvertToDouble(items[1]) / 1000.0;
                            cLibretto.Add(station);
                        }
                        else if (start.Contains("SS"))
                        {
                            id = GetName(items[0]);
                            hi = TSUtil.ConvertToDouble(items[1]) / 1000.0;
                        }
                        else if (start.Contains("SD"))
                        {
                            // The horizontal angle follows the SD prefix in the first field, the
                            // vertical angle is the second field and the distance the third,
                            // divided by 1000.
                            string vh = start.Remove(0, 2);
                            hz = TSUtil.ConvertToDouble(GetAngle(vh));
                            vh = items[1];
                            v = TSUtil.ConvertToDouble(GetAngle(vh));
                            vh = items[2];
                            dist = TSUtil.ConvertToDouble(vh) / 1000.0;
                            // The point takes the last target name and height; an SD line before
                            // any STN line leaves station null, so the exception is caught and
                            // ERROR is returned.
                            TSPoint p = new TSPoint(id, name, hi, hz, v, dist);
                            station.ListaPunti.Add(p);
                            
                        }
                    }
                }

            }
            catch (Exception myException1)
            {

                MessageBox.Show(myException1.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return TSErrorCode.ERROR;
            }
            return TSErrorCode.OK;
        }

        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex, ref string csDataCorr)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            // [Inizializzo l'output]
            csDataOut = String.Empty;

            return TSErrorCode.TYPENOTFOUND;
        }
        // }}
    }
}
