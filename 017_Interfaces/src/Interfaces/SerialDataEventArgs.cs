/*
 * Carries one reading to event handlers: the received text in Data, an optional parsed Value, and
 * a TSErrorCode status in Stato.
 */
using System;

namespace Interfaces
{
    public class SerialDataEventArgs : EventArgs
    {
        public string Data;
        public string Value;
        public TSErrorCode Stato;

        public SerialDataEventArgs(string dataInByteArray, string csValue,TSErrorCode cStato)
        {
            Data = dataInByteArray;
            Value = csValue;
            Stato = cStato;
        }
        /// <summary>
        /// Leaves Value null, so handlers must check Value before using it when only data and
        /// status were given.
        /// </summary>
        public SerialDataEventArgs(string dataInByteArray, TSErrorCode cStato)
        {
            Data = dataInByteArray;
            Stato = cStato;
        }
    }
}
