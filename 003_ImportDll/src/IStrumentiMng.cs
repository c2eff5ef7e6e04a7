/*
 * Implements IUserInterface with members that do no work. The name and all out strings come back
 * empty, and the lists come back new and empty. Every TSErrorCode method returns ERR_WRONGCONNECT
 * without using the serial port or the ref arguments.
 */
using System.Collections.Generic;
using Interfaces;
using System.IO.Ports;

namespace ImportDll
{
    public class IStrumentiMng : IUserInterface
    {
        public string GetName()
        {
            return "";
        }

        public List<IStrumento> GetMarche()
        {
            // Each call builds a fresh empty list, so a caller adding to it cannot affect later
            // calls.
            List<IStrumento> cMarche = new List<IStrumento>();
            return cMarche;
        }

        public List<IStrumento> GetStrumenti()
        {
            List<IStrumento> cStrumenti = new List<IStrumento>();
            return cStrumenti;
        }

        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
        {
            // Returns ERR_WRONGCONNECT for any communication type; nStato keeps the caller's
            // value.
            return TSErrorCode.ERR_WRONGCONNECT;
        }

        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineIn, out string csValue)
        {
            // Out parameters must be assigned before returning, so both are set to empty even
            // though the call fails.
            csLineIn = "";
            csValue = "";
            return TSErrorCode.ERR_WRONGCONNECT;
        }

        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
        {
            return TSErrorCode.ERR_WRONGCONNECT;
        }

        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut)
        {
            csLineOut = "";
            return TSErrorCode.ERR_WRONGCONNECT;
        }

        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSStation> cLibretto)
        {
            // cLibretto is neither replaced nor filled, so the caller's list comes back unchanged.
            return TSErrorCode.ERR_WRONGCONNECT;
        }

        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            return TSErrorCode.ERR_WRONGCONNECT;
        }

        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSPoint> cCoordinate, string csNomeLav, ref int m_nIdex)
        {
            // m_nIdex and the coordinate list are neither read nor changed.
            return TSErrorCode.ERR_WRONGCONNECT;
        }

        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSPoint> cCoordinate, out string csDataOut)
        {
            // csDataOut is empty on return, so no export text is produced.
            csDataOut = "";
            return TSErrorCode.ERR_WRONGCONNECT; 
        }
    }
}
