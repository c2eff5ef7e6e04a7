/*
 * Turns Pentax and ZTS survey exports into lists of TSObject records, and publishes the brands and
 * instrument entries that describe those formats. Text import enters through
 * ExtractDataByDataType, which picks one private parser by TSDataFormat. Every parser splits the
 * input on CRLF, builds a fresh list, and fills it with one of three things: TSStation objects
 * owning TSPoint lists, a single GPS station, or bare coordinate points. Serial reception exists
 * only for the R-425 communication type. StartReadDataFromStation sends ENQ once, then each
 * ReadDataFromStation call drains the port buffer and acknowledges it. Coordinate import, job
 * reading and every export call return TYPENOTFOUND.
 */
using System;
using System.Collections.Generic;
using Interfaces;
using System.IO.Ports;

namespace ImportPentax
{
    /// <summary>
    /// Declares no fields, so each call works only on its arguments and the serial port it is
    /// handed. Parser state such as the current station or point lives in locals and is lost
    /// between calls.
    /// </summary>
    public class IStrumentiMng : IUserInterface
    {
        #region IUserInterface Membri di

        /// <summary>
        /// The argument is discarded; nothing is stored.
        /// </summary>
        public void SetFileName(string csFile)
        {
            
        }

        public string GetName()
        {
            return "";
        }

        /// <summary>
        /// Aggiunge le marche di strumenti
        /// </summary>
        /// <returns>Ritorna la lista degli strumenti</returns>
        public List<IStrumento> GetMarche()
        {
            // Builds a new list on each call holding two brands. Their ids, "1" and "ZTS", are the
            // same strings that GetStrumenti passes as the second constructor argument of every
            // instrument entry.
            List<IStrumento> cListaMarche = new List<IStrumento>();

            IStrumento cNewStrumento = new IStrumento("1", "Pentax");
            cListaMarche.Add(cNewStrumento);
            cNewStrumento = new IStrumento("ZTS", "ZTS");
            cListaMarche.Add(cNewStrumento);
            return cListaMarche;
        }

        /// <summary>
        /// Aggiunge gli strumenti case di 
        /// </summary>
        /// <returns>Ritorna la lista degli strumenti</returns>
        public List<IStrumento> GetStrumenti()
        {
            // Builds a new list of eleven entries on each call. The TSDataFormat given to each
            // entry is the value ExtractDataByDataType switches on, so an entry's format, not its
            // file extension, decides which parser reads its text.
            List<IStrumento> cListaStrumenti = new List<IStrumento>();
            IStrumento cNewStrumento = new IStrumento("PENTAX_HITARGETZ320", "1", "Pentax Hi Target Z-320", ".gt7", TSDataFormat.HITARGET_Z320,
                                                    TSCommunicationType.PENTAXR425, false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            cNewStrumento = new IStrumento("PENTAX_GPSHITARGET", "1", "Pentax Gps Hi Target", ".csv", TSDataFormat.GPSHITARGET, TSCommunicationType.DEFAULT,
                                             false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            // Both R-425 entries carry TSDataFormat.DC1, so the .aux entry is also read by
            // ImportFromDC1. Only this entry and the Z-320 entry use PENTAXR425, the one
            // communication type that StartReadDataFromStation and ReadDataFromStation handle.
            cNewStrumento = new IStrumento("5743451713633337430", "1", "Pentax R-425 VDN (Dati Polari DC1)", ".dc1", TSDataFormat.DC1,
                                                    TSCommunicationType.PENTAXR425, false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            cNewStrumento = new IStrumento("5743451713633337440", "1", "Pentax R-425 VDN (Dati Polari AUX)", ".aux", TSDataFormat.DC1,
                                           TSCommunicationType.DEFAULT, false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            // R-300, PCS 515 and V-325N all use the .odb extension but carry three different
            // formats, so the same extension reaches three different parsers.
            cNewStrumento = new IStrumento("PENTAXR300", "1", "Pentax R-300", ".odb", TSDataFormat.PENTAX_ODB, TSCommunicationType.DEFAULT,
                                           false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            cNewStrumento = new IStrumento("PENTAXPCS515", "1", "Pentax PCS 515", ".odb", TSDataFormat.PENTAX_PCS515, TSCommunicationType.DEFAULT,
                                           false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            cNewStrumento = new IStrumento("PENTAXRWB", "1", "Pentax Formato RAW/RWB", ".raw", TSDataFormat.PENTAX_RWB, TSCommunicationType.DEFAULT,
                                               false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            cNewStrumento = new IStrumento("PENTAXDC16", "1", "Pentax DC16", ".txt", TSDataFormat.PENTAX_DC16, TSCommunicationType.DEFAULT,
                                                          false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            // The two ZTS entries, like DC16, use .txt. Their format values keep ZTS320 and RS232
            // text on separate parsers.
            cNewStrumento = new IStrumento("ZTS320", "ZTS", "ZTS-320", ".txt", TSDataFormat.ZTS320, TSCommunicationType.DEFAULT, false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            cNewStrumento = new IStrumento("RS232", "ZTS", "RS232", ".txt", TSDataFormat.RS232, TSCommunicationType.DEFAULT, false, false, false);
            cListaStrumenti.Add(cNewStrumento);
            cNewStrumento = new IStrumento("PENTAX_V325N", "1", "Pentax Formato V-325N- coordinate", ".odb", TSDataFormat.PENTAX_V325N, TSCommunicationType.DEFAULT,
                                               false, false, false);
            cListaStrumenti.Add(cNewStrumento);  
            return cListaStrumenti;
        }

        /// <summary>
        /// Inizializza la lettura dei lavori ricevuti dalla stazione
        /// </summary>
        /// <param name="cType">Tipo di comunicazione</param>
        /// <param name="cSerialPort">Porta seriale</param>
        /// <param name="nStato">Stato della ricezione</param>
        /// <returns>Ritorna l'errore</returns>
        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort,ref int nStato)
        {
            //per le pentax non codificate,non c'è la gestione della comunicazione
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Inizia la ricezione dei lavori dalla stazione
        /// </summary>
        /// <param name="cType">Tipo di comunicazione</param>
        /// <param name="cSerialPort">Porta seriale</param>
        /// <param name="nStato">Sstato della comunicazione</param>
        /// <returns>Ritorna l'errore</returns>
        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort,ref int nStato, ref string csLineIn, out string csValue)
        {
            // csValue must be assigned because it is an out parameter. No jobs are read, and
            // nStato and csLineIn keep the values the caller passed.
            csValue = "";
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Inizializza la lettura dati dalla stazione
        /// </summary>
        /// <param name="cType">Tipo di comunicazione</param>
        /// <param name="cSerialPort">Porta seriale</param>
        /// <param name="nStato">lo stato rimane aperto</param>
        /// <param name="csIdLavoro">identificativo del lavoro selezionato</param>
        /// <param name="csProtocollo">Protocollo di comunicazione</param>
        /// <returns>Ritorna l'errore</returns>
        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort,ref int nStato, string csIdLavoro, string csProtocollo)
        {
            // Only the R-425 type writes to the port. nStato, csIdLavoro and csProtocollo are not
            // read, and for any other type the port is left untouched.
            if (cType == TSCommunicationType.PENTAXR425)
            {
                // Exactly one byte is written here. The replies are picked up by later
                // ReadDataFromStation calls, each of which answers a non-empty chunk with ACK.
                byte[] result = { 0x05 };  //invio <ENQ>
                cSerialPort.Write(result, 0, 1);
                return TSErrorCode.OK;
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Ricezione dei dati dalla stazione
        /// </summary>
        /// <param name="cType">Tipo di comunicazione</param>
        /// <param name="cSerialPort">Porta seriale</param>
        /// <param name="nStato">lo stato è quello del lavoro in stato ricevi dati</param>
        /// <param name="csLineOut">Stringa di lavoro da formattare</param>
        /// <param name="csDataCorr">Stringa di dati dei comandi da inviare</param>
        /// <returns>Ritorna l'errore</returns>
        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort,ref int nStato,out string csLineOut,ref string csDataCorr)
        {
            // Cleared first so that the TYPENOTFOUND path still returns an assigned, empty line.
            // nStato and csDataCorr are not changed on either path.
            csLineOut = "";
            if (cType == TSCommunicationType.PENTAXR425)
            {
                // Whatever bytes are buffered right now become one line for the caller. Nothing
                // waits for a terminator, so a chunk may hold part of a record or several records.
                DataReceaveFromDC1(cSerialPort, out csLineOut);
                return TSErrorCode.OK;
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Funzione di ricezione dei dati dal DC1
        /// </summary>
        /// <param name="cSerialPort">Porta Seriale</param>
        /// <param name="csLineOut">Riga di dati</param>
        protected void DataReceaveFromDC1(SerialPort cSerialPort, out string csLineOut)
        {
            
            // Set before the early return so that an empty read still hands back an empty string
            // instead of leaving the out parameter unassigned.
            csLineOut = "";
            // Only bytes already in the driver buffer are requested, so the size is fixed before
            // reading. With an empty buffer the array has length zero.
            int nBytesToRead = cSerialPort.BytesToRead;
            byte[] Data = new byte[nBytesToRead];
            // When Read reports zero bytes, the method leaves without decoding anything and
            // without sending ACK.
            if (cSerialPort.Read(Data, 0, nBytesToRead) == 0) return;
            csLineOut = TSUtil.ConvertBytesToString(Data);
            // 0x1A is the ASCII SUB (Ctrl-Z) character.
            string csCarFineFile = Convert.ToString((char)0x1A);
            // Trim strips 0x1A only from the start and end of the chunk. One in the middle stays
            // in the text, so the Contains test only decides whether trimming is tried.
            if (csLineOut.Contains(csCarFineFile))
                csLineOut = csLineOut.Trim((char)0x1A);
            //devo rimandare la risposta OK
            byte[] result = { 0x06 };  //invio <ack>
            // ACK is written once per non-empty chunk, after the bytes have been decoded and
            // trimmed.
            cSerialPort.Write(result, 0, 1);
        }
        #region ESTRAZIONE DATI DAL FILE

        /// <summary>
        /// Dispatches on format alone. Each parser assigns a new list to cLibretto, so anything the
        /// caller's list held before is dropped. OK is returned as soon as a parser has run,
        /// whatever it found, including an empty list.
        /// </summary>
        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            switch (cDataFormat)
            {
                case TSDataFormat.DC1:
                    //devo ritornare una lista di libretti
                    ImportFromDC1(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                case TSDataFormat.PENTAX_DC16:
                    //devo ritornare una lista di libretti
                    ImportFromDC16(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                // AUX shares the DC1 parser, so both formats are read with the same exact
                // KEY:value rules.
                case TSDataFormat.AUX:
                    //devo ritornare una lista di libretti
                    ImportFromDC1(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                case TSDataFormat.PENTAX_ODB:
                    //devo ritornare una lista di libretti
                    ImportFromPentaxODB(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                case TSDataFormat.PENTAX_PCS515:
                    //devo ritornare una lista di libretti
                    ImportFromPentaxPCS515(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                case TSDataFormat.PENTAX_RWB:
                    //devo ritornare una lista di libretti
                    ImportFromPentaxRWB(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;                            
                // The GPS parser puts at most one object in the list: a TSGPSPoint acting as
                // station, with the remaining points attached to it.
                case TSDataFormat.GPSHITARGET:
                    //devo ritornare una lista di libretti
                    ImportFromGpsHiTarget(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                case TSDataFormat.ZTS320:
                    //devo ritornare una lista di libretti
                    ImportFromZts320(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                case TSDataFormat.RS232:
                    //devo ritornare una lista di libretti
                    ImportFromRS232(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
                // V-325N yields bare TSPoint coordinates placed directly in the list, with no
                // enclosing station.
                case TSDataFormat.PENTAX_V325N:
                    ImportFromPentaxV325N(csDataIn, ref cLibretto);
                    return TSErrorCode.OK;
            }
            // Any other format returns TYPENOTFOUND and leaves cLibretto as the caller passed it.
            return TSErrorCode.TYPENOTFOUND;
        }
        /// <summary>
        /// Ricerca il punto gps nella lista dei punti
        /// </summary>
        private TSGPSPoint FindPointGps(List<TSGPSPoint> cPntsList,string csStazioneName,out int nIndex)
        {
            // Linear scan that returns the first point whose Nome equals the name exactly,
            // case-sensitive. On no match or an empty list, nIndex stays -1 and null is returned.
            nIndex = -1;
            for (int i = 0; i < cPntsList.Count; i++)
            {
                TSGPSPoint cPnt = cPntsList[i];
                if (cPnt.Nome == csStazioneName)
                {
                    nIndex = i;
                    return cPnt;
                }
            }
            return null;
        }
        private TSErrorCode ImportFromGpsHiTarget(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Reads a comma-separated export whose first line is treated as a header.
            cLibretto = new List<TSObject>();
            List<TSGPSPoint> cPntsList = new List<TSGPSPoint>();
            string csLinea = string.Empty;

            string[] dellimiters = new string[] { "\r\n" };
            string[] lines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);

            for (int i = 0; i < lines.Length; i++)
            {
                // Index 0 is skipped unconditionally, so a file without a header loses its first
                // record.
                if (i == 0) continue;  //salto 
                csLinea = lines[i];

                if (string.IsNullOrEmpty(csLinea))
                    continue;

                // Fields used are 1 for name, 5 for latitude, 6 for longitude and 7 for antenna
                // height. A non-empty line with fewer than eight fields throws
                // IndexOutOfRangeException.
                string[] strArray = csLinea.Split(new string[] { "," }, System.StringSplitOptions.None);
                TSGPSPoint cPnt = new TSGPSPoint();
                cPnt.Nome = strArray[1];
                cPnt.Longitude = TSConvertAngle.DmsToDeg(strArray[6]);  //da DMS a Deg
                cPnt.Latitude = TSConvertAngle.DmsToDeg(strArray[5]);  //da DMS a Deg
                cPnt.HAntenna = TSUtil.ConvertToDouble(strArray[7]);
                cPntsList.Add(cPnt);
            }
            // With no data lines after the header, the result stays an empty list.
            if (cPntsList.Count > 0)
            {
                //elimino il primo punto perche corrisponde alla stazione
                TSGPSPoint cStationPnt = cPntsList[0];
                // Altitude is not read from the file here, so the subtraction starts from whatever
                // value TSGPSPoint already holds. It must run before HAntenna is zeroed, or
                // nothing would be subtracted.
                cStationPnt.Altitude -= cStationPnt.HAntenna;
                cStationPnt.HAntenna = 0;    //zero perche aggiungo l'altezza traguardo ok           
                // The first data row becomes the station and every later row becomes one of its
                // points. For example, rows A, B, C give station A with points B and C.
                cPntsList.RemoveAt(0);
                cStationPnt.PointsList = cPntsList;
                cLibretto.Add(cStationPnt);
            }
            return TSErrorCode.OK;
        }
        private TSErrorCode ImportFromZts320(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Lines are matched by substring: STA opens a station, SD adds a point to the current
            // station, and HVD sets the readings of the most recent point. Tests run in that
            // order, so a line containing both "STA" and "SD" is treated as a station.
            cLibretto = new List<TSObject>();
            string[] dellimiters = new string[] { "\r\n" };
            string[] lines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;
            string csLectHz = "";
            string csLectV = "";
            string csLectDist = "";
            string csNota = "";
            string csNotaPunto = "";
            string csStazione = "";
            string csHDes = "";
            string csHPrisma = "";
            string csPunto = "";
            double x;
            double y;
            double z;
            TSPoint cPoint = null;
            TSStation cStation = null;
            foreach (string strLine in lines)
            {
                csFirstLine = strLine;

                if (string.IsNullOrEmpty(csFirstLine))
                    continue;
                if (csFirstLine.Contains("STA"))
                {
                    // Substring(Length - nLast, nLast) equals Substring(8), so the first eight
                    // characters are dropped and the rest is split on commas. A line shorter than
                    // eight characters makes nLast negative and Substring throws.
                    int nLast = (csFirstLine.Length) - 8;
                    
                    csFirstLine = csFirstLine.Substring((csFirstLine.Length) - nLast,nLast);

                    string[] strArray = csFirstLine.Split(new string[] { "," }, System.StringSplitOptions.None);
                    // With fewer than three fields nothing is assigned. Because these variables
                    // live outside the loop, the new station reuses the previous station's name,
                    // height and note.
                    if (strArray.Length >= 3)
                    {   //STA 105,000.700,105/00440/Stazione
                        csStazione = strArray[0];
                        csStazione = csStazione.TrimEnd();
                        csHDes =strArray[1];
                        csNota = strArray[2];
                    }
                    // Every STA line adds a station, even one that repeats the previous name.
                    cStation = new TSStation(csStazione, csNota);
                    cStation.HStrumento = TSUtil.ConvertToDouble(csHDes);
                    cLibretto.Add(cStation);
                }
                else if (csFirstLine.Contains("SD"))
                {
                    // SD lines before the first STA line are ignored.
                    if (cStation != null)
                    {                        
                        cPoint = new TSPoint();
                        // The note is reset for each point, but csPunto and csHPrisma are not. An
                        // SD line that splits into one field keeps the previous point's name and
                        // prism height.
                        csNotaPunto = "";
                        //Corrisponde alla tipologia di battuta
                        //SD 054.000,104/00320/104
                        int nLast = (csFirstLine.Length) - 8;
                        csFirstLine = csFirstLine.Substring((csFirstLine.Length) - nLast, nLast);                       
                        string[] strArray = csFirstLine.Split(new string[] { "," }, System.StringSplitOptions.None);
                        if (strArray.Length >= 3)
                        {
                            csPunto = strArray[0];
                            csPunto = csPunto.TrimEnd();
                            csHPrisma = strArray[1];
                            csNotaPunto = strArray[2];
                        }
                        else if (strArray.Length == 2)
                        {
                            csPunto = strArray[0];
                            csPunto = csPunto.TrimEnd();
                            csHPrisma = strArray[1];                          
                        }

                        cPoint.Nome = csPunto;
                        cPoint.Commento = csNotaPunto;
                        cPoint.HPrisma = TSUtil.ConvertToDouble(csHPrisma);
                        cStation.ListaPunti.Add(cPoint);
                    }
                   
                }
                else if (csFirstLine.Contains("HVD"))
                {
                    // HVD lines before any SD are ignored. cPoint is only replaced by SD, so
                    // repeated HVD lines overwrite the same point, and an HVD line after a new STA
                    // but before its first SD updates the previous station's last point.
                    if (cPoint != null)
                    {
                        int nLast = (csFirstLine.Length) - 8;

                        csFirstLine = csFirstLine.Substring((csFirstLine.Length) - nLast, nLast);

                        //HVD 328.500,243.200,77.440
                        csLectHz = "";
                        // If the text does not split into exactly three fields, all three strings
                        // stay empty and are still converted and applied.
                        csLectV = "";
                        csLectDist = "";
                        string[] strArray = csFirstLine.Split(new string[] { "," }, System.StringSplitOptions.None);
                        if (strArray.Length == 3)
                        {   
                            csLectHz = strArray[0];
                            csLectV = strArray[1];
                            csLectDist = strArray[2];
                        }
                        //Sarebbe lettura diretta / 60 / 60
                        x = TSUtil.ConvertToDouble(csLectV) / 3240.00;   //ZENIT
                        y = TSUtil.ConvertToDouble(csLectHz) / 3240.00; 
                        z = TSUtil.ConvertToDouble(csLectDist);      //in metri

                        // The horizontal value goes first, then the zenith value, then the
                        // distance.
                        cPoint.SetValuesInclinata(y, x, z);
                    }                   
                }
            }
            return TSErrorCode.OK;
        }
        private void ImportFromRS232(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Parses comma-separated records keyed by field 0. Only lines with at least nine
            // fields are considered, and any key other than STA or SD is ignored.
            cLibretto = new List<TSObject>();
            TSStation cStation = null;

            string[] dellimiters = new string[] { "\r\n" };
            string[] flines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;

            for (int i = 0; i < flines.Length; i++)
            {
                csFirstLine = flines[i];
                if (string.IsNullOrEmpty(csFirstLine))
                    continue;
                string[] strArray = csFirstLine.Split(new string[] { "," }, System.StringSplitOptions.None);
                if (strArray.Length >= 9)
                {

                    string csChiave = strArray[0];
                    if (csChiave == "STA")
                    {
                        string csStazione = strArray[1];
                        // Station height comes from field 8. The comment comes from field 9,
                        // trimmed, and is empty when that field is absent.
                        double HStrumento = TSUtil.ConvertToDouble(strArray[8]);
                        string csCommento = strArray.Length > 9 ? strArray[9].Trim() : "";

                        cStation = new TSStation(csStazione, HStrumento, csCommento);
                        cLibretto.Add(cStation);

                    }
                    else if (csChiave == "SD")
                    {
                        // SD records are attached to the most recent STA record, so the input must
                        // open a station before its first SD record; cStation is used without a
                        // null check.
                        string csPunto = strArray[1];
                        string csCommento = strArray.Length > 9 ? strArray[9].Trim() : "";
                        string csAltezza = strArray[8];
                        // Field 2 holds the horizontal reading, field 3 the vertical reading and
                        // field 4 the distance. The target height is in field 8, as for stations.
                        string csLectHz = strArray[2];
                        string csLectV = strArray[3];
                        string csLectDist = strArray[4];

                        double h = TSUtil.ConvertToDouble(csAltezza);
                        double Hz = TSUtil.ConvertToDouble(csLectHz);
                        double V = TSUtil.ConvertToDouble(csLectV);
                        double dist = TSUtil.ConvertToDouble(csLectDist);

                        // This overload takes name, comment, height, then Hz, V and distance, the
                        // same order ImportFromPentaxRWB uses.
                        TSPoint cPoint = new TSPoint(csPunto, csCommento, h, Hz, V, dist);
                        cStation.ListaPunti.Add(cPoint);
                    }
                }       
            }
        }
        private void ImportFromPentaxPCS515(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Parses space-separated columns in which field 0 names the station of every row.
            // RemoveEmptyEntries lets columns be padded with any number of spaces.
            cLibretto = new List<TSObject>();
            TSStation cStation = null;

            string[] dellimiters = new string[] { "\r\n" };
            string[] flines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;
            string csOldStazione = "";
            int nProgPnts = 0;

            for (int i = 0; i < flines.Length; i++)
            {
                csFirstLine = flines[i];
                if (string.IsNullOrEmpty(csFirstLine))
                    continue;
                string[] strArray = csFirstLine.Split(new string[] { " " }, System.StringSplitOptions.RemoveEmptyEntries);
                // Rows with fewer than five fields are skipped entirely, so they can neither open
                // a station nor add a point.
                if (strArray.Length < 5)
                    continue;
                string csStazione = strArray[0];
                // A station is opened whenever the name differs from the previous accepted row's
                // name. A name that reappears after another station therefore gets a second
                // TSStation.
                if (csOldStazione != csStazione)
                {
                    cStation = new TSStation(csStazione, "");
                    cLibretto.Add(cStation);
                    csOldStazione = csStazione;
                    nProgPnts = 0;
                    //aggiungo anche l'altezza della stazione
                    double HStrumento = TSUtil.ConvertToDouble(strArray[4]);
                    // Instrument height is taken from field 4 of each station's first row only;
                    // the same column in later rows is ignored.
                    cStation.HStrumento = HStrumento;
                }
                // Rows with five to eight fields only serve to open a station and add no point.
                if (strArray.Length >= 9)
                {
                    
                    string csPunto = strArray[1];
                    string csChiave = strArray[2].Trim();                  
                    string csLectHz = strArray[5];
                    string csLectV = strArray[6];
                    string csLectDist = strArray[7];
                    string csHPrisma = strArray[8];
                    string csCommento = "";
                    if (strArray.Length >= 10)
                    {
                        csCommento = strArray[9];
                    }
                    // For key 3 the point name is replaced by a generated one. nProgPnts is reset
                    // per station and incremented before use.
                    if (csChiave == "3")   //significa traguardo a vuoto
                    {
                        int nStazione;
                        // For station "100", the first key-3 row gives "101" and the second gives
                        // "102". For station "ST", they give "ST1" and "ST2".
                        csPunto = int.TryParse(csStazione, out nStazione) ? (nStazione + ++nProgPnts).ToString() : csStazione + (++nProgPnts).ToString();
                    }

                    double Hz = TSUtil.ConvertToDouble(csLectHz);
                    double V = TSUtil.ConvertToDouble(csLectV);
                    double h = TSUtil.ConvertToDouble(csHPrisma);
                    double dist = TSUtil.ConvertToDouble(csLectDist);

                    // This overload takes name, Hz, comment, distance, height, V, a different
                    // order from the RS232 and RWB calls.
                    TSPoint cPoint = new TSPoint(csPunto, Hz, csCommento, dist, h, V);
                    // cStation cannot be null here, because the first accepted row always differs
                    // from the empty initial name and so opens a station.
                    cStation.ListaPunti.Add(cPoint);
                }
            }
        }

        private void ImportFromPentaxRWB(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Each line is upper-cased, then split on commas. Every value after the key carries a
            // two-character prefix that Substring(2, ...) strips: a field "XY1.500" yields
            // "1.500". A field shorter than two characters throws.
            cLibretto = new List<TSObject>();
            TSStation cStation = null;
            TSPoint cPoint = null;
            // Holds the height from the last LS record and is copied into each later SS point. It
            // carries over across OC records until another LS replaces it.
            double dHStrumento = 0;

            string[] dellimiters = new string[] { "\r\n" };
            string[] flines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;

            for (int i = 0; i < flines.Length; i++)
            {
                csFirstLine = flines[i];
                if (string.IsNullOrEmpty(csFirstLine))
                    continue;

                csFirstLine = csFirstLine.ToUpper();

                string[] strArray = csFirstLine.Split(',');

                // Records with fewer than three fields are ignored.
                if (strArray.Length >= 3)
                {
                    if (strArray[0] == "OC")  //INIZIO STAZIONE (OC,*,*) 
                    {
                        cStation = new TSStation();
                        cStation.Nome = strArray[1].Substring(2, strArray[1].Length - 2);
                        cLibretto.Add(cStation);
                    }
                    else if (strArray[0] == "LS")   //LETTURA STAZIONE
                    {
                        // LS field 1 sets the current station's instrument height. Field 2 goes to
                        // dHStrumento even when no station is open yet.
                        string csStHInst = strArray[1].Substring(2, strArray[1].Length - 2);

                        if (cStation != null)
                            cStation.HStrumento = TSUtil.ConvertToDouble(csStHInst);
                        dHStrumento = TSUtil.ConvertToDouble(strArray[2].Substring(2, strArray[2].Length - 2));
                    }
                    else if (strArray[0] == "SS")   //SET STAKE (SS,*,*,*,*,*,*,*,*) 
                    {
                        // SS reads field 2 as the point name, 3 as Hz, 4 as zenith and 5 as
                        // distance. An SS record with fewer than six fields throws.
                        string csPunto = strArray[2].Substring(2, strArray[2].Length - 2);
                        double Hz = TSUtil.ConvertToDouble(strArray[3].Substring(2, strArray[3].Length - 2));    //NON LASCIARE 0 SE FOSSE IN 0
                        double Z = TSUtil.ConvertToDouble(strArray[4].Substring(2, strArray[4].Length - 2));  //NON CAMBIARE
                        double dist = TSUtil.ConvertToDouble(strArray[5].Substring(2, strArray[5].Length - 2));  //IN METRI
                        cPoint = new TSPoint(csPunto, "", dHStrumento, Hz, Z, dist);  //CODICE.
                        // Field 6, when present, becomes the comment with every "--" removed.
                        // Unlike the other fields, it keeps its first two characters.
                        if (strArray.Length >= 7)
                        { cPoint.Commento = strArray[6].Replace("--", ""); }

                        // Points read before the first OC record are built but not stored.
                        if (cStation != null)
                            cStation.ListaPunti.Add(cPoint);
                    }
                }               
            }
        }

        private void ImportFromPentaxODB(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Parses KEY:value lines after upper-casing. Only the text before the first colon and
            // the text between the first and second colons are used.
            cLibretto = new List<TSObject>();
            TSStation cStation = null;
            TSPoint cPoint = null;

            string[] dellimiters = new string[] { "\r\n" };
            string[] flines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;
            // At the start of each iteration, csOldFirstLine receives the key of the last line
            // that had a colon. Empty or colon-less lines therefore do not break a PPD/PPT pair.
            string csOldAbbr = string.Empty;
            for (int i = 0; i < flines.Length; i++)
            {
                string csOldFirstLine = csOldAbbr;
                csFirstLine = flines[i];
                if (string.IsNullOrEmpty(csFirstLine))
                    continue;

                csFirstLine = csFirstLine.ToUpper();

                string[] strArray = csFirstLine.Split(':');

                if (strArray.Length >= 2)
                {
                    csOldAbbr = strArray[0];
                    string csValue = strArray[1];

                    // A key longer than four characters keeps only what follows its first four, so
                    // "ABCDPPT" becomes "PPT". Keys of four characters or fewer are used as they
                    // are.
                    if (csOldAbbr.Length > 4)
                        csOldAbbr = csOldAbbr.Substring(4, csOldAbbr.Length - 4);

                    if (csValue.Length > 0)
                    {
                        // When the line does not end with ':', the value's last character is
                        // dropped, so "PPT:12A" gives "12". A line ending in ':' keeps its value
                        // whole.
                        if (csFirstLine[csFirstLine.Length-1] != ':')
                            csValue = csValue.Substring(0, csValue.Length - 1);
                    }

                    // Three station keys share one handler. A station record repeating the current
                    // station's name is skipped, so consecutive duplicates do not split a station.
                    if (csOldAbbr == "STL" || csOldAbbr == "STS" || csOldAbbr == "STA")
                    {
                        if (!string.IsNullOrEmpty(csValue))
                        {
                            if (cStation != null && cStation.Nome == csValue)
                                continue;
                            cStation = new TSStation();
                            cStation.Nome = csValue;
                            cLibretto.Add(cStation);
                        }
                    }
                    else if (csOldAbbr == "STC")   //commento sulla stazione
                    {
                        if (cStation != null)
                            cStation.Commento = csValue;
                    }
                    else if (csOldAbbr == "INH")  //ALTEZZA STRUMENTO
                    {
                        if(cStation != null)
                            cStation.HStrumento = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldAbbr == "PPD" || csOldAbbr == "PPT")   //PUNTO
                    {
                        if (!string.IsNullOrEmpty(csValue))
                        {
                            if (cStation == null)
                                continue;

                            // PPT right after PPD, or PPD right after PPT, renames the current
                            // point instead of adding one, so the later value of the pair wins.
                            // PPD:5 followed by PPT:7 gives a single point named "7".
                            if (cPoint != null && (csOldAbbr == "PPT" && csOldFirstLine == "PPD"))
                            {
                                cPoint.Nome = csValue;
                                continue;
                            }
                            else if (cPoint != null && (csOldAbbr == "PPD" && csOldFirstLine == "PPT"))
                            {
                                cPoint.Nome = csValue;
                                continue;
                            }
                            // A point is only created under an open station. Point keys seen
                            // before the first station are skipped by the continue above.
                            cPoint = new TSPoint();
                            cPoint.Nome = csValue;
                            cStation.ListaPunti.Add(cPoint);
                        }
                    }
                    else if (csOldAbbr == "PPH")
                    {
                        // PPH, RTV, RTH and RTD overwrite fields of the most recent point. A new
                        // station does not reset cPoint, so such keys after a station change but
                        // before its first point update the previous station's last point.
                        if (cStation != null && cPoint != null)
                            cPoint.HPrisma = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldAbbr == "RTV")
                    {
                        if (cStation != null && cPoint != null)
                            cPoint.AngZenitale = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldAbbr == "RTH")
                    {
                        if (cStation != null && cPoint != null)
                            cPoint.Angolo = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldAbbr == "RTD")
                    {     
                        if (cStation != null && cPoint != null)
                            cPoint.DistInclinata = TSUtil.ConvertToDouble(csValue);

                    }
                    else if (csOldAbbr == "PPC")   //commento sul punto
                    {
                        if (cStation != null && cPoint != null)
                            cPoint.Commento = csValue;
                    }
                }
            }
        }

        private void ImportFromDC16(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Keys are matched with Contains rather than equality, so a key only has to include
            // the code. Branches are tested in the order STS, STC, INH, PPT, PPH, RTV, RTH, RTD,
            // PPC, and the first match wins.
            cLibretto = new List<TSObject>();
            TSStation cStation = null;
            TSPoint cPoint = null;

            string[] dellimiters = new string[] { "\r\n" };
            string[] flines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;
            string csOldFirstLine = string.Empty;
            for (int i = 0; i < flines.Length; i++)
            {
                csFirstLine = flines[i];
                if (string.IsNullOrEmpty(csFirstLine))
                    continue;

                csFirstLine = csFirstLine.ToUpper();

                string[] strArray = csFirstLine.Split(':');

                if (strArray.Length >= 2)
                {
                    csOldFirstLine = strArray[0];
                    string csValue = strArray[1];
                    if (csOldFirstLine.Contains("STS"))
                    {
                        if (!string.IsNullOrEmpty(csValue))
                        {
                            // The last character is removed when it is a letter, digit,
                            // punctuation or symbol, and kept when it is whitespace or a control
                            // character. "STS:A12X" gives "A12", while a trailing space is left in
                            // place.
                            if (char.IsLetterOrDigit(csValue[csValue.Length - 1]) || char.IsPunctuation(csValue[csValue.Length - 1])
                                || char.IsSymbol(csValue[csValue.Length - 1]))
                                csValue = csValue.Remove(csValue.Length - 1, 1);
                            // A new station is opened only when the name differs from the current
                            // one, so repeated STS records for the same station keep adding points
                            // to it.
                            if (cStation == null || cStation.Nome != csValue)
                            {
                                cStation = new TSStation();
                                cStation.Nome = csValue;

                            
                                cLibretto.Add(cStation);
                            }
                        }
                    }
                    else if (csOldFirstLine.Contains("STC"))  //commento sulla stazione
                    {
                        if (cStation != null)
                            cStation.Commento = csValue;
                    }
                    else if (csOldFirstLine.Contains("INH"))  //ALTEZZA STRUMENTO
                    {
                        if (cStation != null)
                        {
                            // For numeric values only a trailing letter or digit is removed.
                            // "1.5001" becomes "1.500", while a trailing '.' stays.
                            if (csValue.Length > 0 && char.IsLetterOrDigit(csValue[csValue.Length - 1]))
                                csValue = csValue.Remove(csValue.Length - 1, 1);
                            cStation.HStrumento = TSUtil.ConvertToDouble(csValue);
                        }
                    }
                    else if (csOldFirstLine.Contains("PPT"))   //PUNTO
                    {
                        if (!string.IsNullOrEmpty(csValue))
                        {
                            // There is no PPD pairing in this parser: every non-empty PPT under a
                            // station adds a new point.
                            if (cStation != null)
                            {
                                cPoint = new TSPoint();
                                if (char.IsLetterOrDigit(csValue[csValue.Length-1]) || char.IsPunctuation(csValue[csValue.Length - 1])
                                    || char.IsSymbol(csValue[csValue.Length - 1]))
                                    csValue = csValue.Remove(csValue.Length - 1, 1);
                                cPoint.Nome = csValue;
                               cStation.ListaPunti.Add(cPoint);
                            }
                          
                        }
                    }
                    else if (csOldFirstLine.Contains("PPH"))
                    {
                        if (cStation != null && cPoint != null)
                        {
                            // The same trimming as for INH applies here: one trailing letter or
                            // digit is cut before conversion.
                            if (csValue.Length > 0 && char.IsLetterOrDigit(csValue[csValue.Length - 1]))
                                csValue = csValue.Remove(csValue.Length - 1, 1);
                            cPoint.HPrisma = TSUtil.ConvertToDouble(csValue);
                        }
                    }
                    else if (csOldFirstLine.Contains("RTV"))
                    {
                        if (cStation != null && cPoint != null)
                        {
                            if (csValue.Length > 0 && char.IsLetterOrDigit(csValue[csValue.Length - 1]))
                                csValue = csValue.Remove(csValue.Length - 1, 1);
                            cPoint.AngZenitale = TSUtil.ConvertToDouble(csValue);
                        }
                    }
                    else if (csOldFirstLine.Contains("RTH"))
                    {
                        if (cStation != null && cPoint != null)
                        {
                            if (csValue.Length > 0 && char.IsLetterOrDigit(csValue[csValue.Length - 1]))
                                csValue = csValue.Remove(csValue.Length - 1, 1);
                            cPoint.Angolo = TSUtil.ConvertToDouble(csValue);
                        }
                    }
                    else if (csOldFirstLine.Contains("RTD"))
                    {
                        if (cStation != null && cPoint != null)
                        {
                            if (csValue.Length > 0 && char.IsLetterOrDigit(csValue[csValue.Length - 1]))
                                csValue = csValue.Remove(csValue.Length - 1, 1);
                            cPoint.DistInclinata = TSUtil.ConvertToDouble(csValue);
                        }

                    }
                    else if (csOldFirstLine.Contains("PPC") && cStation != null && cPoint != null)   //commento sul punto
                        cPoint.Commento = csValue;
                }
            }
        }

        private void ImportFromDC1(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Parses KEY:value lines using exact key matches and no trimming of values. This
            // parser also serves the AUX format.
            cLibretto = new List<TSObject>();
            TSStation cStation = null;
            TSPoint cPoint = null;

            string[] dellimiters = new string[] { "\r\n" };
            string[] flines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;
            string csOldFirstLine =string.Empty;
            for (int i = 0; i < flines.Length; i++)
            {
                // csPrevAbbr takes the key of the last line before this one that had a colon.
                // Empty and colon-less lines leave it unchanged.
                string csPrevAbbr = csOldFirstLine;
                csFirstLine = flines[i];
                if (string.IsNullOrEmpty(csFirstLine))
                    continue;

                csFirstLine = csFirstLine.ToUpper();
             
                string[] strArray = csFirstLine.Split(':');

                if (strArray.Length >= 2)
                {
                    csOldFirstLine = strArray[0];
                    string csValue = strArray[1];
                    if (csOldFirstLine == "STS" || csOldFirstLine == "STA")   
                    {
                        if (!string.IsNullOrEmpty(csValue))
                        {
                            // A station record naming the current station is skipped, so
                            // consecutive duplicates do not split a station.
                            if (cStation != null && cStation.Nome == csValue)
                                continue;
                            cStation = new TSStation();
                            cStation.Nome = csValue;
                            cLibretto.Add(cStation);
                        }
                    }
                    else if (csOldFirstLine == "STC")   //commento sulla stazione
                    {
                        if (cStation != null)
                            cStation.Commento = csValue;
                    }
                    else if (csOldFirstLine == "INH")  //ALTEZZA STRUMENTO
                    {
                        if (cStation != null)
                            cStation.HStrumento = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldFirstLine == "PPD" || csOldFirstLine == "PPT")   //PUNTO
                    {
                        if (!string.IsNullOrEmpty(csValue))
                        {
                            if (cStation != null)
                            {
                                // When PPT follows PPD, or PPD follows PPT, no point is added and
                                // only a PPT value renames it. PPD:5,PPT:7 and PPT:7,PPD:5 both
                                // give one point named "7".
                                if (cPoint != null && ((csOldFirstLine == "PPT" && csPrevAbbr == "PPD") || (csOldFirstLine == "PPD" && csPrevAbbr == "PPT")))
                                {
                                    if (csOldFirstLine == "PPT")
                                        cPoint.Nome = csValue;
                                }
                                else
                                {
                                    cPoint = new TSPoint();
                                    cPoint.Nome = csValue;
                                    cStation.ListaPunti.Add(cPoint);
                                }
                            }

                        }
                    }
                    else if (csOldFirstLine == "PPH")
                    {
                        // Measurement keys write into the most recent point and overwrite earlier
                        // values when a key repeats.
                        if (cStation != null && cPoint != null)
                            cPoint.HPrisma = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldFirstLine == "RTV")
                    {
                        if (cStation != null && cPoint != null)
                            cPoint.AngZenitale = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldFirstLine == "RTH")
                    {
                        if (cStation != null && cPoint != null)
                            cPoint.Angolo = TSUtil.ConvertToDouble(csValue);
                    }
                    else if (csOldFirstLine == "RTD")
                    {
                        if (cStation != null && cPoint != null)
                            cPoint.DistInclinata = TSUtil.ConvertToDouble(csValue);

                    }
                    else if (csOldFirstLine == "PPC" && cStation != null && cPoint != null)   //commento sul punto
                        cPoint.Commento = csValue;
                }
            }
        }

        private void ImportFromPentaxV325N(string csDataIn, ref List<TSObject> cLibretto)
        {
            // Reads one coordinate point per comma-separated line and adds it straight to
            // cLibretto, with no station.
            cLibretto = new List<TSObject>();
            string[] dellimiters = new string[] { "\r\n" };
            string[] flines = csDataIn.Split(dellimiters, System.StringSplitOptions.None);
            string csFirstLine = string.Empty;

            for (int i = 0; i < flines.Length; i++)
            {
                csFirstLine = flines[i];
                if (string.IsNullOrEmpty(csFirstLine))
                    continue;

                // Upper-casing also changes point names and codes.
                csFirstLine = csFirstLine.ToUpper();

                string[] strArray = csFirstLine.Split(',');

                // Lines with fewer than four fields are skipped.
                // "1,1000.0000,1000.0000,80.2500,140" gives point "1" at x 1000, y 1000, z 80.25
                // with code "140".
                if (strArray.Length >= 4)
                {
                   //1,1000.0000,1000.0000,80.2500,140
                   string csNomePto = strArray[0];
                   string csX = strArray[1];
                   string csY = strArray[2];
                   string xZ = strArray[3];
                   string csCodice = strArray.Length > 4 ? strArray[4] : "";

                   double x = TSUtil.ConvertToDouble(csX);
                   double y = TSUtil.ConvertToDouble(csY);
                   double z = TSUtil.ConvertToDouble(xZ);

                   TSPoint cPoint = new TSPoint(csNomePto, x, y, z, csCodice);
                   cLibretto.Add(cPoint);
                }
            }
        }
        #endregion

        /// <summary>
        /// No coordinates are read, and cCoordinate is left as passed.
        /// </summary>
        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            //per le pentax non codificate,non c'è l'importazione delle coordinate
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav,ref int m_nIdex, ref string csDataCorr)
        {          
            // Nothing is written to the port, and every ref argument keeps its value.
            return TSErrorCode.TYPENOTFOUND;
        }

        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            // Set only because csDataOut is an out parameter; no export text is produced.
            csDataOut = "";
            return TSErrorCode.TYPENOTFOUND;
        }
        #endregion
    }
}
