/*
 * Carries a serial-port reading to event handlers as the data string, an optional value string and
 * a TSErrorCode status.
 */
using System;
using Interfaces;

namespace TotalStation
{
    public class SerialDataEventArgs : EventArgs
    {
        public string Data;
        public string Value;
        public TSErrorCode Stato;

        public SerialDataEventArgs(string dataInByteArray, string csValue, TSErrorCode cStato)
        {
            Data = dataInByteArray;
            Value = csValue;
            Stato = cStato;
        }

        /// <summary>
        /// With this constructor Value stays null.
        /// </summary>
        public SerialDataEventArgs(string dataInByteArray, TSErrorCode cStato)
        {
            Data = dataInByteArray;
            Stato = cStato;
        }
    }
}
