/*
 * Exposes one internal brand and one "Communicator" instrument (JSON data, MELBELIX_CMMTR) to the
 * import framework. The only working method is ReadDataFromStation, which drains the bytes the
 * serial port holds and hands them back as text; every parsing and export method returns
 * TYPENOTFOUND, so this class does no conversion of its own.
 */
using System.Collections.Generic;
using System.IO.Ports;
using Interfaces;

namespace ImportCommunicator{ 
    public class IStrumentiMng : IUserInterface
    {
        public void SetFileName(string csFile)
        {
        }

        public string GetName()
        {
            return "Melbelix Develop";

        }

        public List<IStrumento> GetMarche()
        {
            List<IStrumento> lstMarche = new List<IStrumento>();

            IStrumento cStrumento = new IStrumento("Melbelix Internal", "Melbelix Internal");
            // The brand entry itself is flagged IsCommunicator.
            cStrumento.IsCommunicator = true;

            lstMarche.Add(cStrumento);
            return lstMarche;
        }


        public List<IStrumento> GetStrumenti()
        {
            List<IStrumento> lstStrumenti = new List<IStrumento>();

            IStrumento cStrumento = new IStrumento("Melbelix Internal", "Melbelix Internal", "Communicator", ".json", TSDataFormat.MELBELIX_CMMTR, TSCommunicationType.MELBELIX_CMMTR, false, false, true);

            lstStrumenti.Add(cStrumento);


            return lstStrumenti;
        }

        #region read data from station
        public TSErrorCode StartReadLavoriFromStation (TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ReadLavoriFromStation (TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue)
        {
            csValue = string.Empty;
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
         {
             return TSErrorCode.TYPENOTFOUND;

         }
        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
          {
            csLineOut = "";
            // Any other communication type returns TYPENOTFOUND with csLineOut empty and
            // csDataCorr untouched.
            if (cType == TSCommunicationType.MELBELIX_CMMTR)
            {
                // The buffer is sized to the bytes already waiting, so one call reads one snapshot
                // of the port's input.
                int i = cSerialPort.BytesToRead;
                byte[] bDataIn = new byte[i];

                // A read returning no bytes gives STOP and leaves csDataCorr unchanged.
                if (cSerialPort.Read(bDataIn, 0, i) == 0)
                {
                    return TSErrorCode.STOP;
                }

                // Bytes are appended to any text carried in csDataCorr, then the whole result
                // moves into csLineOut and csDataCorr is cleared, so each call returns all pending
                // text and carries nothing forward; for example carry "ab" plus received "cd"
                // gives csLineOut "abcd" and csDataCorr empty.
                csDataCorr += TSUtil.ConvertBytesToString(bDataIn);

                csLineOut =csDataCorr;
                csDataCorr = "";
                return TSErrorCode.OK;
            }

            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            return TSErrorCode.TYPENOTFOUND;            
        }

        public TSErrorCode ExtractCoordinateByDataType (TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        #endregion

        #region write data on station

        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex, ref string csDataCorr)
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
