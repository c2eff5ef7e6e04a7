/*
 * Provides a plug-in for the host's instrument interface that supports one generic text format. It
 * parses pipe-separated station and observation records into a list of stations, each holding its
 * points, and it sends observations to an instrument over a serial port. Reading from stations,
 * coordinate import and text export all report TYPENOTFOUND. The serial export is a polling state
 * machine: the caller passes the same nIndex and csDataCorr on every call. Each call consumes the
 * waiting bytes and answers at most one complete reply line, until STOP is returned.
 */
using Interfaces;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;


namespace ImportDll
{
    public class IStrumentiMng : IUserInterface
    {

        public void SetFileName(string csFile)
        {
            
        }

        public string GetName()
        {
            return "";
        }

        public List<IStrumento> GetMarche()
        {
            return new List<IStrumento> { };
        }


        public List<IStrumento> GetStrumenti()
        {
            // formato GENERICA sotto la marca "Generale" (codice 0) dell'host
            return new List<IStrumento> { new IStrumento("GENERICA", "0", "Formato Generica", ".txt", TSDataFormat.GENERICA, TSCommunicationType.DEFAULT, false) };
        }

        /// <summary>
        /// The station-reading calls below do nothing with the port or nStato; they report
        /// TYPENOTFOUND and leave any out parameters empty.
        /// </summary>
        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue)
        {
            csValue = "";
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Parses text only when the format is GENERICA; any other format returns TYPENOTFOUND and
        /// leaves cLibretto untouched. For GENERICA the caller's list is replaced rather than
        /// appended to.
        /// </summary>
        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            if (cDataFormat == TSDataFormat.GENERICA)
            {
                cLibretto = new List<TSObject>();

                // Only CRLF separates records, so a bare LF stays inside a line. Each record is
                // split on '|', and its first field selects the record type.
                string[] splitLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                TSStation cCurStation = null;
                for (int i = 0; i < splitLine.Length; i++)
                {
                    string line=splitLine[i];

                    string[] splitLine2 = line.Split(new char[] { '|' });
                    // Types 0 and 9 are skipped explicitly; empty lines and any other code are
                    // also ignored, because only 1 and 2 are handled below.
                    if (splitLine2[0] == "0")
                        continue;
                    if (splitLine2[0] == "9")
                        continue;

                    // A type 1 record opens a station and needs at least three fields, with an
                    // optional comment as the fourth. For example, "1|S1|1.55" yields station S1
                    // with HStrumento from ConvertToDouble("1.55") and an empty comment. Later
                    // type 2 records attach to it until the next type 1.
                    if (splitLine2[0] == "1")
                    {
                        string Nome = splitLine2[1];
                        double HStrumento = TSUtil.ConvertToDouble(splitLine2[2]);
                        string Commento = splitLine2.Length > 3 ? splitLine2[3] : "";

                        cCurStation = new TSStation(Nome, HStrumento, Commento);
                        cLibretto.Add(cCurStation);
                    }
                    else if (splitLine2[0] == "2" && cCurStation!=null)
                    {
                        // Observation records need at least six fields: name, Angolo, AngZenitale,
                        // DistInclinata, HPrisma, then an optional comment. Observations before
                        // the first station are dropped, because cCurStation is still null.
                        string Nome = splitLine2[1];
                        double Angolo = TSUtil.ConvertToDouble(splitLine2[2]);
                        double AngZenitale = TSUtil.ConvertToDouble(splitLine2[3]);
                        double DistInclinata = TSUtil.ConvertToDouble(splitLine2[4]);
                        double HPrisma = TSUtil.ConvertToDouble(splitLine2[5]);
                        string Commento = splitLine2.Length > 6 ? splitLine2[6] : "";

                        TSPoint cPoint= new TSPoint(Nome, Commento, HPrisma, Angolo, AngZenitale, DistInclinata);
                        cCurStation.ListaPunti.Add(cPoint);
                    }
                }

                return TSErrorCode.OK;
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Handles only one communication type; others return TYPENOTFOUND. Starting from -1, each
        /// matching reply moves nIndex through -2, -3 and -4 during the handshake. After that,
        /// nIndex runs from 0 to cCoordinate.Count as objects are sent. csDataCorr carries a
        /// partial reply between calls.
        /// </summary>
        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int nIndex, ref string csDataCorr)
        {
            // CTRL_Z followed by CRLF answers some handshake steps and also ends the transfer.
            char CTRL_Z = (char)0x1A;
            string ctrlZ = CTRL_Z + "\r\n";
            if (cType == TSCommunicationType.LEICA_LW300)
            {
                string csReaded = ReadData(cSerialPort);
                // With nothing waiting on the port, the call returns at once and keeps its state.
                if (string.IsNullOrEmpty(csReaded))
                {
                    return TSErrorCode.OK;
                }

                // Without a newline the reply is incomplete, so it is kept in csDataCorr for the
                // next call.
                if (!csReaded.Contains("\n"))
                {
                    csDataCorr += csReaded;
                    return TSErrorCode.OK;
                }

                csDataCorr += csReaded;
                // Each check compares the whole buffer, so a reply must arrive as exactly one
                // line; two lines read together match none of the fixed replies. This request is
                // answered at any step and does not move nIndex.
                if (csDataCorr == "FORM/CONF/LIST\r\n")
                {
                    SendData(cSerialPort, "Lw_300,7,2,1\r\n");
                    csDataCorr = "";
                    return TSErrorCode.OK;
                }
                else if (csDataCorr == "?\r\n" && nIndex == -1)
                {
                    // The same "?" reply means different things depending on the step. At -1 and
                    // -2 it is answered with CTRL_Z, and the step advances.
                    nIndex--;
                    SendData(cSerialPort, ctrlZ);
                    csDataCorr = "";
                    return TSErrorCode.OK;
                }
                else if (csDataCorr == "?\r\n" && nIndex == -2)
                {
                    nIndex = -3;
                    SendData(cSerialPort, ctrlZ);
                    csDataCorr = "";
                    return TSErrorCode.OK;
                }
                else if (csDataCorr == "JOB/RCV/OBSERV/1\r\n" && nIndex == -3)
                {
                    nIndex = -4;
                    SendData(cSerialPort, "Lw_300,7,2,1\r\n");
                    csDataCorr = "";
                    return TSErrorCode.OK;
                }
                else if (csDataCorr == "?\r\n" && nIndex == -4)
                {
                    // The last handshake step sends the header: job name, two fixed fields and the
                    // object count. For 12 objects, stations included, that is "JOB1,1,1,12\r\n".
                    // Sending then starts at index 0.
                    nIndex = 0;
                    SendData(cSerialPort, csNomeLav + ",1,1," + cCoordinate.Count + "\r\n");
                    csDataCorr = "";
                    return TSErrorCode.OK;
                }
                else if (csDataCorr == "JOB/CONF/LIST\r\n")
                {
                    // This request resends the same header whatever nIndex is.
                    SendData(cSerialPort, csNomeLav + ",1,1," + cCoordinate.Count + "\r\n");
                    csDataCorr = "";
                    return TSErrorCode.OK;
                }
                else if (nIndex >= 0 && nIndex < cCoordinate.Count)
                {
                    // Each complete reply releases the next object. Stations send nothing but
                    // still advance nIndex, so with [station, point] the first reply sends nothing
                    // and the second sends the point.
                    TSObject cObject = cCoordinate[nIndex];
                    if (!(cObject is TSStation) && cObject is TSPoint)
                    {
                        string csPointLine = GetPointLine(cObject as TSPoint, 16); 
                        SendData(cSerialPort, csPointLine);
                    }

                    nIndex++;
                    csDataCorr = "";
                    return TSErrorCode.OK;
                }
                else
                {
                    // Reached after the last object, or when a reply fits no step. The transfer is
                    // closed with CTRL_Z, and STOP tells the caller to stop polling.
                    SendData(cSerialPort, ctrlZ);
                    csDataCorr = "";
                    return TSErrorCode.STOP;
                }
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Builds one record for a station. Each value is a fixed prefix followed by a field nLen
        /// wide. Coordinates and height use three decimals with separators removed, so they become
        /// integers in thousandths.
        /// </summary>
        private string GetStationLine(TSStation cPoint, int nLen)
        {
            string csInfo = "";

            string retval = "*110000+" + GSI_FIS(cPoint.Nome, nLen);


            csInfo = cPoint.X.ToString("n3").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 84..10+" + GSI_FIS(csInfo, nLen);

            csInfo = cPoint.Y.ToString("n3").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 85..10+" + GSI_FIS(csInfo, nLen);

            csInfo = cPoint.Z.ToString("n3").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 86..10+" +  GSI_FIS(csInfo, nLen);

            csInfo = cPoint.HStrumento.ToString("n3").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 88..10+" + GSI_FIS(csInfo, nLen);

            retval += " 71....+" + GSI_FIS(cPoint.Commento, nLen);

            retval += "\r\n";
            
            return retval;
        }

        /// <summary>
        /// Builds the record for one observation; ExportDataToStation calls it with width 16.
        /// </summary>
        private string GetPointLine(TSPoint cPoint, int nLen)
        {
            string csInfo="";
            string retval= "*110000+" + GSI_FIS(cPoint.Nome, nLen);

            // Formatting with n5 and then dropping both '.' and ',' removes decimal and group
            // separators in either culture, leaving the angle in units of 1e-5: 123.45678 becomes
            // "12345678". Distances and heights use n3, so 1234.5 becomes "1,234.500" and then
            // "1234500".
            csInfo = cPoint.Angolo.ToString("n5").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 21.102+" +  GSI_FIS(csInfo, nLen);
            
            csInfo = cPoint.AngZenitale.ToString("n5").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 22.102+" + GSI_FIS(csInfo, nLen);
            
            csInfo = cPoint.DistInclinata.ToString("n3").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 31..10+" + GSI_FIS(csInfo, nLen);
            
            csInfo = cPoint.HPrisma.ToString("n3").Replace(".", "");
            csInfo = csInfo.Replace(",", "");
            retval += " 87..10+" + GSI_FIS(csInfo, nLen);

            retval += " 71....+" + GSI_FIS(cPoint.Commento, nLen);

            retval += "\r\n";

            return retval;
        }

        /// <summary>
        /// Fits a value to exactly nLen characters. Longer text keeps its first nLen characters,
        /// and shorter text is left-padded with '0'. For nLen 16, "12345678" becomes
        /// "0000000012345678", and an empty comment becomes sixteen zeros.
        /// </summary>
        private string GSI_FIS(string csInfo, int nLen)
        {
            if (nLen < csInfo.Length)
                csInfo = csInfo.Substring(0, nLen);

            string csZeros = "";
            int nZero = nLen - csInfo.Length;
            for (int i = 0; i < nZero; i++)
                csZeros += "0";

            csInfo = csZeros + csInfo;

            return csInfo;
        }






        /// <summary>
        /// Writes every byte of the converted string in a single Write call.
        /// </summary>
        private bool SendData(SerialPort cSerialPort, string csData)
        {
            byte[] bData = TSUtil.ConvertStringToBytes(csData);
            cSerialPort.Write(bData, 0, bData.Length);
            return false;
        }

        /// <summary>
        /// Reads only the bytes already buffered, without waiting for more, and returns an empty
        /// string when none are available. This lets each export call return quickly.
        /// </summary>
        private string ReadData(SerialPort cSerialPort)
        {
            string csValue = "";
            int count = cSerialPort.BytesToRead;
            if (count > 0)
            {
                byte[] buffer = new byte[count];
                cSerialPort.Read(buffer, 0, count);
                csValue += TSUtil.ConvertBytesToString(buffer);
            }

            return csValue;
        }

        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            csDataOut = "";
            return TSErrorCode.TYPENOTFOUND;
        }
    }
}
