/*
 * Moves survey points between total stations, text files and the shared Program.Coordinate and
 * Program.Libretto lists. Every instrument operation scans the plug-in folder, loads each DLL,
 * creates an instance of its IStrumentiMng type and passes it the request. The first plug-in that
 * answers anything other than INTERFACCIA_NON_TROVATA decides the outcome. Built-in code covers
 * the case where no plug-in answers: raw serial reads, a comma layout, or the user column format.
 * The status counter Stato is passed by reference to the plug-in, so a Start call, which resets it
 * to 0, should come before the matching Read calls on the same instance. Received text is appended
 * to serial_in.txt in the local folder, which StartReadDataFromStation deletes first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Reflection;

using Interfaces;

namespace TotalStation
{
    /// <summary>
    /// Classe per il parsing dei dati usando Dll
    /// </summary>
    public class TSDataParserMng
    {
        /// <summary>
        /// Data format of the instrument; UTENTE selects the built-in column parser and writer, and
        /// any other value is handed to the plug-ins.
        /// </summary>
        protected TSDataFormat m_eFormatoDati;
        public TSDataFormat DataFormat { get { return m_eFormatoDati; } set { m_eFormatoDati = value; } } 

        /// <summary>
        /// Passed unchanged to every serial plug-in call.
        /// </summary>
        protected TSCommunicationType m_eCommunicationType;
        public TSCommunicationType CommunicationType { get { return m_eCommunicationType; } set { m_eCommunicationType = value; } }

        /// <summary>
        /// Only the first character is used when splitting on import, while export writes the whole
        /// string after each field; an empty value makes both user-format paths give up.
        /// </summary>
        private string m_csSeparator = ",";
        /// <summary>
        /// Separatore per i campi
        /// </summary>
        public string Separator { get { return m_csSeparator; } set { m_csSeparator = value; } }
        /// <summary>
        /// Colonne dei dati
        /// </summary>
        private List<TSUserFormatColumn> m_cColumnsList = new List<TSUserFormatColumn>();
        /// <summary>
        /// Column order maps field positions to point properties; a null or empty list is replaced
        /// by the default Nome, Est, Nord, Quota, Commento layout before use.
        /// </summary>
        public List<TSUserFormatColumn> ColumnsList { get { return m_cColumnsList; } set { m_cColumnsList = value; } }
        /// <summary>
        /// File da importare
        /// </summary>
        private string m_csDataIn;
        /// <summary>
        /// Holds the text to import rather than a path: ImportUserFormat splits it directly and the
        /// plug-ins receive it as it is.
        /// </summary>
        public string DataIn { get { return m_csDataIn; } set { m_csDataIn = value; } }
        /// <summary>
        /// File da esportare
        /// </summary>
        private string m_csDataOut;
        /// <summary>
        /// Output buffer filled by the export builders, then written to a file or sent to the
        /// serial port.
        /// </summary>
        public string DataOut { get { return m_csDataOut; } set { m_csDataOut = value; } }

        private int m_nStato;
        /// <summary>
        /// Counter shared by reference with the plug-ins across calls; the Start methods reset it
        /// to 0.
        /// </summary>
        public int Stato { get { return m_nStato; } set { m_nStato = value; } }

        private int m_nIdex;
        /// <summary>
        /// Passed by reference to the plug-in export to the station, which may change it between
        /// calls.
        /// </summary>
        public int NIdex { get { return m_nIdex; } set { m_nIdex = value; } }
        //******* RICEZIONE DATI ***********
        public TSErrorCode ReadLavoriFromStation(SerialPort cSerialPort, out string csLineOut, out string csValueOut)
        {
            // Returns the code of the first plug-in that answers, or STRUMENTO_NON_SUPPORTATO with
            // empty outputs when none does; job lists have no built-in fallback.
            return ReadLavoriFromDll(cSerialPort, out csLineOut, out csValueOut);
        }
        /// <summary>
        /// Funzione per far partire la ricezione dei dati dalla stazione totale
        /// </summary>
        /// <returns></returns>
        public bool StartReadDataFromStation(SerialPort cSerialPort, string csIdLavoro, string csProtocollo)
        {
            try
            {
                // Reset happens first, so the plug-in starts from status 0 even if deleting the
                // file fails.
                this.Stato = 0;
                //elimino il file serial_in.txt se esiste
                string cPath = TSCommon.LocalFolderPath + "\\serial_in.txt";
                // Deleting the capture file leaves serial_in.txt with only this session's data,
                // because ReadDataFromStation appends to it; a failed delete is ignored.
                if (File.Exists(cPath))
                {
                    File.Delete(cPath);
                }
            }
            catch {; }
            StartReadDataFromDll(cSerialPort, csIdLavoro, csProtocollo);
            return true;
        }
        /// <summary>
        /// Funzione per far partire la ricezione dei dati dalla stazione totale
        /// </summary>
        private TSErrorCode StartReadDataFromDll(SerialPort cSerialPort, string csIdLavoro, string csProtocollo)
        {
            //estraggo tutti i files dll dalla directory predefinita
            string[] dllFlies = System.IO.Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            //per tutti i files
            foreach (string dllFile in dllFlies)
            {
                //creo una dictionary name-type estraendo tutti gli elementi"marca" dal file
                bool bDict = ReadDictionaryFromDll(dllFile);
                // A DLL with no type implementing IUserInterface is skipped; a DLL that has such
                // types must export one named IStrumentiMng, because the dictionary indexer below
                // throws otherwise.
                if (bDict == true)
                {
                    //creo un'istanza di dll
                    IUserInterface ddl = (IUserInterface)this.m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                    TSErrorCode eErrorCode = ddl.StartReadDataFromStation(this.CommunicationType, cSerialPort, ref m_nStato, csIdLavoro, csProtocollo);
                    // INTERFACCIA_NON_TROVATA means this plug-in does not handle the instrument,
                    // so the loop moves on to the next DLL; any other code, success or failure,
                    // ends the scan.
                    if (eErrorCode != TSErrorCode.INTERFACCIA_NON_TROVATA)
                        return eErrorCode;
                }
            }
            //ritorno un errore
            return TSErrorCode.STRUMENTO_NON_SUPPORTATO;
        }
        /// <summary>
        /// Funzione per far partire la ricezione dei lavori dalla stazione totale
        /// </summary>
        public TSErrorCode StartReadLavoriFromStation(SerialPort cSerialPort)
        {
            this.Stato = 0;
            return StartReadLavoriFromDll(cSerialPort);
        }
        /// <summary>
        /// Funzione per far partire la lettura dei lavori da Dll
        /// </summary>
        private TSErrorCode ReadLavoriFromDll(SerialPort cSerialPort, out string csLineOut, out string csValueOut)
        {
            // Outputs start empty, so callers get empty strings when no plug-in answers.
            csLineOut = "";
            csValueOut = "";
            //estraggo tutti i files dll dalla directory predefinita
            string[] dllFlies = System.IO.Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            //per tutti i files
            foreach (string dllFile in dllFlies)
            {
                //creo una dictionary name-type estraendo tutti gli elementi"marca" dal file
                bool bDict = ReadDictionaryFromDll(dllFile);
                if (bDict == true)
                {
                    //creo un'istanza di dll
                    IUserInterface ddl = (IUserInterface)this.m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                    // The plug-in fills the line and the value through ref and may advance
                    // m_nStato for the next call.
                    TSErrorCode eErrorCode = ddl.ReadLavoriFromStation(this.CommunicationType, cSerialPort, ref m_nStato, ref csLineOut, ref csValueOut);
                    
                    if (eErrorCode != TSErrorCode.INTERFACCIA_NON_TROVATA)
                        return eErrorCode;
                }
            }
            //ritorno un errore
            return TSErrorCode.STRUMENTO_NON_SUPPORTATO;
        }
        /// <summary>
        /// Funzione per far partire la lettura dei lavori da Dll
        /// </summary>
        private TSErrorCode StartReadLavoriFromDll(SerialPort cSerialPort)
        {
            //estraggo tutti i files dll dalla directory predefinita
            string[] dllFlies = System.IO.Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            //per tutti i files
            foreach (string dllFile in dllFlies)
            {
                //creo una dictionary name-type estraendo tutti gli elementi"marca" dal file
                bool bDict = ReadDictionaryFromDll(dllFile);
                if (bDict == true)
                {
                    //creo un'istanza di dll
                    IUserInterface ddl = (IUserInterface)this.m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                    TSErrorCode eErrorCode = ddl.StartReadLavoriFromStation(this.CommunicationType, cSerialPort, ref m_nStato);

                    if (eErrorCode != TSErrorCode.INTERFACCIA_NON_TROVATA)
                        return eErrorCode;
                }
            }
            //ritorno un errore
            return TSErrorCode.STRUMENTO_NON_SUPPORTATO;
        }
        /// <summary>
        /// Dictionary con Nome-ClassType
        /// </summary>
        private Dictionary<string, Type> m_cNameTypeDict;
        /// <summary>
        /// Funzione per leggere la dictionary dalle Dll
        /// </summary>
        private bool ReadDictionaryFromDll(string csFilePath)
        {
            // A new dictionary is built for each DLL, so after a true return the lookup refers
            // only to types from csFilePath.
            this.m_cNameTypeDict = new Dictionary<string, Type>();
            System.Reflection.Assembly assembly = System.Reflection.Assembly.LoadFrom(csFilePath);

            foreach (Type type in assembly.GetExportedTypes())
            {
                // The interface is matched by name with case ignored, only exported types are
                // checked, and keys are bare type names without a namespace.
                if (type.GetInterface("IUserInterface", true) != null)
                {
                    Console.WriteLine("Found Type: {0}", type.Name);
                    m_cNameTypeDict.Add(type.Name, type);
                }
            }
            // False when the DLL has no matching type, which makes the callers skip it.
            if (this.m_cNameTypeDict.Count == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Funzione per la lettura da stazione totale
        /// </summary>
        /// <returns></returns>
        public TSErrorCode ReadDataFromStation(SerialPort cSerialPort, out string csLineOut)
        {
            csLineOut = "";
            // Plug-ins are tried first; only STRUMENTO_NON_SUPPORTATO, meaning no DLL answered,
            // switches to reading the raw bytes from the port.
            TSErrorCode e = ReadDataFromDll(cSerialPort, out csLineOut);
            
            if (e == TSErrorCode.STRUMENTO_NON_SUPPORTATO)
            {
                //non c'è una dll adatta allora utilizzo quella di default
                GetDataFromStation(cSerialPort, out csLineOut);
                // The raw chunk is logged as well, and this fallback always reports SUCCESS, even
                // when no bytes were waiting.
                AppendLineToFile(csLineOut);
                return TSErrorCode.SUCCESS;
            }
            // Plug-in output is appended whatever code the plug-in returned; an empty line adds
            // nothing.
            AppendLineToFile(csLineOut);
            return e;
        }
        /// <summary>
        /// Funzione per ottenere il dato dalla porta seriale
        /// </summary>
        /// <param name="csLine"></param>
        protected void GetDataFromStation(SerialPort cSerialPort, out string csLineOut)
        {
            csLineOut = "";
            // Reads only the bytes already buffered, without waiting; with none buffered the array
            // is empty and the line stays empty.
            int nCount = cSerialPort.BytesToRead;
            byte[] buf = new byte[nCount];
            int nByteRead = cSerialPort.Read(buf, 0, nCount);
            if (nByteRead == 0) return;

            // Each byte becomes the char with the same code, so the string length equals the
            // number of bytes read.
            csLineOut = ConvertBytesToString(buf);
            string csChr26 = Convert.ToString((char)26);
            // Trim removes character code 26 only at the start and end of the line; occurrences in
            // the middle stay in the text.
            if (csLineOut.Contains(csChr26) == true)
            {
                csLineOut = csLineOut.Trim((char)26);
            }            
        }
        /// <summary>
        /// Funzione per appendere al file una riga
        /// </summary>
        /// <param name="csLine"></param>
        private void AppendLineToFile(string csLine)
        {
            // Null or empty lines return early, so no empty write is made.
            if (string.IsNullOrEmpty(csLine) == true) return;
            try
            {
                // The file is opened in append mode and written without adding a line break, so
                // successive chunks join exactly as they arrived; any I/O failure is caught and
                // that chunk is not saved.
                string csFilePath = TSCommon.LocalFolderPath + "\\serial_in.txt";
                StreamWriter cSerialInFile = new StreamWriter(csFilePath, true);
                cSerialInFile.Write(csLine);
                cSerialInFile.Flush();
                cSerialInFile.Close();
            }
            catch { }
        }
        /// <summary>
        /// Funzione per la lettura da stazione totale tramite DLL
        /// </summary>
        private TSErrorCode ReadDataFromDll(SerialPort cSerialPort, out string csLineOut)
        {
            csLineOut = "";
            //estraggo tutti i files dll dalla directory predefinita
            string[] dllFlies = System.IO.Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            //per tutti i files
            foreach (string dllFile in dllFlies)
            {
                //creo una dictionary name-type estraendo tutti gli elementi"marca" dal file
                bool bDict = ReadDictionaryFromDll(dllFile);
                if (bDict == true)
                {
                    //creo un'istanza di dll
                    IUserInterface ddl = (IUserInterface)this.m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                    // The plug-in writes the received line through ref csLineOut.
                    TSErrorCode eErrorCode = ddl.ReadDataFromStation(this.CommunicationType, cSerialPort, ref m_nStato, ref csLineOut);
                    if (eErrorCode != TSErrorCode.INTERFACCIA_NON_TROVATA)
                        return eErrorCode;
                }
            }
            //ritorno un errore
            return TSErrorCode.STRUMENTO_NON_SUPPORTATO;
        }
        /// <summary>
        /// Funzione per l'estrazione dei dati da DLL o da formati utente
        /// </summary>
        /// <returns></returns>
        public bool ExtractDataByFormat()
        {   
            // Both shared lists are replaced before parsing; the user format fills Coordinate and
            // the plug-ins fill Libretto.
            Program.Coordinate = new List<TSPoint>();
            Program.Libretto = new List<TSStation>();
            
            if (this.DataFormat == TSDataFormat.UTENTE)
            {
                //importo da formato utente le coordinate
                ImportUserFormat();
            }
            else
            {
                //altirmenti estraggo i dati con la dll
                TSErrorCode e = ExtractDataFromDll();
                if (e != TSErrorCode.SUCCESS) return false;
                ConvertLibrettoToCoordinate();
            }
            return true;
        }
        /// <summary>
        /// Funzione per l'estrazione dei dati su file da DLL e da formati utente
        /// </summary>
        /// <returns></returns>
        public bool ExportDataByFormat(string csFilePath)
        {
            // This starting value also serves as the trigger for the default comma layout below.
            TSErrorCode e = TSErrorCode.INTERFACCIA_NON_TROVATA;
            if (this.DataFormat == TSDataFormat.UTENTE)
            {
                //esporto i dati usando il formato utente
                e = ExportUserFormat();                
            }
            else
            {
                //altirmenti estraggo i dati con la dll
                e = ExportDataByFormatDll();
            }

            // Only INTERFACCIA_NON_TROVATA reaches the default layout; an error from the user
            // format, such as FORMATO_DATI_SCONOSCIUTO for an empty point list, returns false
            // before the file is opened.
            if (e == TSErrorCode.INTERFACCIA_NON_TROVATA)
            {
                //non c'è una dll adatta allora utilizzo quella di default
                GetExportDataDefault();
                e = TSErrorCode.SUCCESS;
            }
            if (e != TSErrorCode.SUCCESS) return false;

            // StreamWriter without the append flag replaces any existing file with the whole
            // m_csDataOut text.
            StreamWriter cFile = new StreamWriter(csFilePath);
            cFile.Write(this.m_csDataOut);
            cFile.Flush();
            cFile.Close();
            return true;
        }
        /// <summary>
        /// Funzione per la conversione del libretto in liste di coordinate
        /// </summary>
        private void ConvertLibrettoToCoordinate()
        {
            // Rebuilds Coordinate from Libretto: each station is added and then the points it
            // observed, except that a point whose name matches a station updates that station
            // instead of being added.
            Program.Coordinate = new List<TSPoint>();
            if (Program.Libretto.Count == 0) return;

            //estraggo la lista delle coordinate dal libretto calcolando le coordinate di base
            for (int i = 0; i < Program.Libretto.Count; i++)
            {
                // Stations are processed in list order, so a station's coordinates must already be
                // set, either because it is the first station or from an earlier station's
                // observation of it. Example: S1 observes S2 and computes X=100 for it;
                // UpdateStationCoord copies that value into S2, and when the loop reaches S2 its
                // own points are computed from that position.
                TSStation cPS = Program.Libretto[i];

                //la prima stazione è la base per lo stazionamento
                if (i == 0)
                {
                    //setto solo le coordinate calcolate
                    cPS.IsCoordCalculate = true;
                }
                //aggiorno i punti delle coordinate se già esistono
                UpdateCoord(cPS);
                //aggiungo la stazione alle coordinate
                Program.Coordinate.Add(cPS);
                //per tutti i punti del libretto
                for (int j = 0; j < cPS.ListaPunti.Count; j++)
                {
                    // cP is the object stored in the station's list, so UpdateCoordinate changes
                    // it in place, and that same object is later added to Coordinate.
                    TSPoint cP = cPS.ListaPunti[j];
                    //Calcolo le coordinate dal punto riletto dallo strumento
                    cP.UpdateCoordinate(cPS);
                    //aggiorno le coordinate della stazione
                    bool bTrov = UpdateStationCoord(cP);
                    //se non trovato lo aggiungo a coordinate
                    if (bTrov == true) continue;
                    // Only points whose name matches no station are listed; a station observed
                    // from elsewhere appears once, as its station entry.
                    Program.Coordinate.Add(cP);
                }
            }
        }
        /// <summary>
        /// Funzione per aggiornare le coordinate
        /// </summary>
        private void	UpdateCoord(TSPoint cP)
        {
	        // Copies the given point's position, angles and Resto into every observed point with
	        // the same name in every station, including stations not yet processed; names are
	        // compared with case-sensitive string equality.
	        for	(int i = 0;i < Program.Libretto.Count; i++)
	        {
		        TSStation cPS = Program.Libretto[i];
		        for	(int j = 0;j < cPS.ListaPunti.Count; j++)
		        {
			        TSPoint cPunto = cPS.ListaPunti[j];
			        if(cPunto.Nome == cP.Nome)
                        cPunto.UpdateCoordinate(cP.X, cP.Y, cP.Z, cP.Angolo1, cP.Angolo2, cP.Resto);
		        }
            } 
        }
        /// <summary>
        /// Funzione per aggiornare le coordinate del punto stazione
        /// </summary>
        private bool UpdateStationCoord(TSPoint cP)
        {
	        // Only the first station with a matching name is updated, and true tells the caller
	        // not to list the point separately.
	        for	(int i = 0;i < Program.Libretto.Count; i++)
	        {
		        TSStation cPS = Program.Libretto[i];
		        if	(cPS.Nome == cP.Nome)
		        {
                    cPS.UpdateCoordinate(cP.X, cP.Y, cP.Z, cP.Angolo1, cP.Angolo2, cP.Resto);
			        return true;
		        }
	        }
	        return false;
        }
        /// <summary>
        /// Funzione per l'export dei dati dalla memoria sulla stazione totale (usa prima la DLL e poi la funzione di default)
        /// </summary>
        /// <param name="csNomeLav"></param>
        /// <returns></returns>
        public TSErrorCode ExportDataToStation(SerialPort cSerialPort, string csNomeLav)
        {
            // When there are no points, nothing is sent to the plug-ins or the port and
            // NESSUN_DATO is returned.
            if (Program.Coordinate == null || Program.Coordinate.Count == 0) return TSErrorCode.NESSUN_DATO;

            // Any plug-in answer other than INTERFACCIA_NON_TROVATA, a failure code included, is
            // returned without trying the default sender.
            TSErrorCode e = ExportDataToStationDll(cSerialPort, csNomeLav);  
            
            //Se non è supportato dalla dll allora utilizzo quella di default
            if	(e != TSErrorCode.INTERFACCIA_NON_TROVATA)
                return e;       

            return ExportDataToStationDefault();
        }
        /// <summary>
        /// Funzione per esportare i dati sulla stazione totale
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExportDataToStationDefault()
        {
            //trasformo i dati coordinate in stringa
            GetExportDataDefault();
            //scrivo i dati sulla porta seriale
            Program.SerialPortManager.SendAllData(this.m_csDataOut);
            // The default sender goes through Program.SerialPortManager, not the cSerialPort
            // passed to ExportDataToStation.
            return TSErrorCode.EXPORTED;
        }
        private bool GetExportDataDefault()
        {
            // Rebuilt from scratch on every call, so earlier output is discarded.
            m_csDataOut = "";

            //per tutti i punti da scrivere sullo strumento
            foreach (TSPoint cP in Program.Coordinate)
            {
                string csRiga;
                // Example: name P1, X 10.5, Y 20, Z 3 and code A give "P1,10.5,20,3,A,", with a
                // trailing comma and the current culture's decimal separator.
                csRiga = cP.Nome + "," + cP.X.ToString() + "," + cP.Y.ToString() + "," + cP.Z.ToString() + "," + cP.Codice + ",";
                // Rows are joined with CRLF and one more CRLF is added after the loop, so an empty
                // Coordinate list gives just CRLF.
                if (string.IsNullOrEmpty(m_csDataOut))
                    m_csDataOut = csRiga;
                else
                    m_csDataOut += "\r\n" + csRiga;
            }
            m_csDataOut += "\r\n";
            return true;
        }
        /// <summary>
        /// Funzione per esportare i dati sulla stazione totale tramita Dll
        /// </summary>
        /// <param name="csNomeLav"></param>
        /// <returns></returns>
        private TSErrorCode ExportDataToStationDll(SerialPort cSerialPort, string csNomeLav)
        {
            //estraggo tutti i files dll dalla directory predefinita
            string[] dllFlies = System.IO.Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            //per tutti i files
            foreach (string dllFile in dllFlies)
            {
                //creo una dictionary name-type estraendo tutti gli elementi"marca" dal file
                bool bDict = ReadDictionaryFromDll(dllFile);
                if (bDict == true)
                {
                    //creo un'istanza di dll
                    IUserInterface ddl = (IUserInterface)this.m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                    // The whole Coordinate list and the job name go to the plug-in, which may
                    // advance m_nIdex.
                    TSErrorCode eErrorCode = ddl.ExportDataToStation(this.CommunicationType, cSerialPort, Program.Coordinate, csNomeLav, ref m_nIdex);
                    if (eErrorCode != TSErrorCode.INTERFACCIA_NON_TROVATA)
                        return eErrorCode;
                }
            }
            //ritorno un errore
            return TSErrorCode.INTERFACCIA_NON_TROVATA;
        }
        /// <summary>
        /// Funzione per l'estrazione dei dati da DLL
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExtractDataFromDll()
        {
            //estraggo tutti i files dll dalla directory predefinita
            string[] dllFlies = System.IO.Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            //per tutti i files
            foreach (string dllFile in dllFlies)
            {
                //creo una dictionary name-type estraendo tutti gli elementi"marca" dal file
                bool bDict = ReadDictionaryFromDll(dllFile);
                if (bDict == true)
                {
                    //creo un'istanza di dll
                    IUserInterface ddl = (IUserInterface)this.m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                    // Program.Libretto is passed by reference, so the plug-in may replace the list
                    // the application reads afterwards; the import text comes from m_csDataIn.
                    TSErrorCode eErrorCode = ddl.ExtractDataByDataType(this.DataFormat, this.m_csDataIn, ref Program.Libretto);
                    if (eErrorCode != TSErrorCode.INTERFACCIA_NON_TROVATA)
                        return eErrorCode;
                }
            }
            //ritorno un errore
            return TSErrorCode.STRUMENTO_NON_SUPPORTATO;
        }       
        /// <summary>
        /// Funzione per esportare i dati nel formato tramite Dll
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExportDataByFormatDll()
        {
            //estraggo tutti i files dll dalla directory predefinita
            string[] dllFlies = System.IO.Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            //per tutti i files
            foreach (string dllFile in dllFlies)
            {
                //creo una dictionary name-type estraendo tutti gli elementi"marca" dal file
                bool bDict = ReadDictionaryFromDll(dllFile);
                if (bDict == true)
                {
                    //creo un'istanza di dll
                    IUserInterface ddl = (IUserInterface)this.m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.CreateInstance, null, null, null);
                    // The plug-in writes the exported text into m_csDataOut, which
                    // ExportDataByFormat then saves.
                    TSErrorCode eErrorCode = ddl.ExportDataByDataType(this.DataFormat, Program.Coordinate, ref m_csDataOut);
                    if (eErrorCode != TSErrorCode.INTERFACCIA_NON_TROVATA)
                        return eErrorCode;
                }
            }
            //ritorno un errore
            return TSErrorCode.INTERFACCIA_NON_TROVATA;
        }
        /// <summary>
        /// Inizializza le colonne da default
        /// </summary>
        private void InitializeColumnsDefault()
        {
            // A new list replaces the old reference, so a list obtained earlier through
            // ColumnsList is not the one used from here on.
            m_cColumnsList = new List<TSUserFormatColumn>();
            m_cColumnsList.Add(TSUserFormatColumn.Nome);
            m_cColumnsList.Add(TSUserFormatColumn.Est);
            m_cColumnsList.Add(TSUserFormatColumn.Nord);
            m_cColumnsList.Add(TSUserFormatColumn.Quota);
            m_cColumnsList.Add(TSUserFormatColumn.Commento);
        }
        /// <summary>
        /// Funzione per importare la lista dei punti da file in formato utente
        /// </summary>
        /// <returns></returns>
        private bool ImportUserFormat()
        {
            // With an empty separator nothing is imported, and Coordinate keeps the empty list set
            // by ExtractDataByFormat.
            string csSep = this.Separator;
            if (string.IsNullOrEmpty(csSep) == true) return false;
            if (m_cColumnsList == null || m_cColumnsList.Count == 0) InitializeColumnsDefault();
            // Lines are split only on CRLF; text that uses bare LF stays a single line and is
            // parsed as one row.
            Program.Coordinate = new List<TSPoint>();

            //Estraggo la stringa dal file
            string csData = this.m_csDataIn;
            //converto in righe separate con \r\n
            string[] arRighe = csData.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            //per tutte le righe
            foreach (string csRiga in arRighe)
            {
                string csLineOut = csRiga;
                //controllo che la riga non sia vuota
                if (string.IsNullOrEmpty(csLineOut) == true) continue;

                //ENTRO NEI CAMPI DELIMITATI da virgolette altrimenti se ci sono separatori al loro interno
                //questi vengono eliminati
                bool bBetweenQuotation = false;
                // Separators inside double quotes become spaces and the quotes are then removed,
                // so a quoted field survives the split. Example with a comma separator:
                // P1,10,20,3,"edge, north" becomes P1,10,20,3,edge  north, which gives five
                // fields.
                char[] arChr = csLineOut.ToCharArray();

                for (int i = 0; i < arChr.Length; i++)
                {
                    char sChr = arChr[i];
                    //Controllo di princpio attivo
                    if (sChr == (char)34)
                    {
                        // "
                        bBetweenQuotation = !bBetweenQuotation;
                    }
                    // Only the first character of Separator is checked, matching the Split below.
                    if (bBetweenQuotation == true && sChr == csSep[0])
                    {
                        arChr[i] = ' ';
                    }
                }
                csLineOut = new string(arChr);
                csLineOut = csLineOut.Replace("\"", "");
                // Rows with fewer fields than columns are skipped; fields past the last column are
                // ignored.
                string[] arVal = csLineOut.Split(csSep[0]);

                //Controllo se nel formato dei dati ci sono più campi di quanti ce ne sono nel formato utente
                if (arVal.Length < m_cColumnsList.Count) continue;
                //creo un nuovo punto
                TSPoint cP = new TSPoint();
                //compilo i vari campi il base alle colonne
                for (int i = 0; i < arVal.Length; i++)
                {
                    //controllo per uscire se non ci sono altre colonne da importare
                    if (m_cColumnsList.Count <= i) break;

                    //campo nome
                    if (m_cColumnsList[i] == TSUserFormatColumn.Nome)
                    {
                        // Column kinds other than these five leave the point's property at its
                        // default value.
                        cP.Nome = arVal[i];
                    }
                    //campo commento
                    else if (m_cColumnsList[i] == TSUserFormatColumn.Commento)
                    {
                        cP.Codice = arVal[i];
                    }
                    //campo X - Est
                    else if (m_cColumnsList[i] == TSUserFormatColumn.Est)
                    {
                        cP.X = TSUtil.ConvertToDouble(arVal[i]);
                    }
                    //campo Y - Nord
                    else if (m_cColumnsList[i] == TSUserFormatColumn.Nord)
                    {
                        cP.Y = TSUtil.ConvertToDouble(arVal[i]);
                    }
                    //campo Z - Quota
                    else if (m_cColumnsList[i] == TSUserFormatColumn.Quota)
                    {
                        cP.Z = TSUtil.ConvertToDouble(arVal[i]);
                    }
                }
                //aggiungo il punto
                Program.Coordinate.Add(cP);
            }
            // Returns true even when no row matched the column count and Coordinate is left empty.
            return true;
        }
        /// <summary>
        /// Funzione per esportare la lista dei punti in formato utente
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExportUserFormat()
        {
            string csSep = this.Separator;
            // An empty separator and an empty point list both return FORMATO_DATI_SCONOSCIUTO,
            // which ExportDataByFormat turns into false without writing the file.
            if (string.IsNullOrEmpty(csSep) == true) return TSErrorCode.FORMATO_DATI_SCONOSCIUTO;
            if (m_cColumnsList == null || m_cColumnsList.Count == 0) InitializeColumnsDefault();

            //Controllo se la lista dei punti è vuota
            if (Program.Coordinate.Count == 0) return TSErrorCode.FORMATO_DATI_SCONOSCIUTO;
            // The buffer is cleared only after the checks pass, so a rejected export leaves the
            // previous text in place.
            m_csDataOut = "";

            //preparo il file daesportare file in base alle colonne
            foreach (TSPoint cP in Program.Coordinate)
            {
                //compilo le colonne
                string csLineOut = "";
                // Every field is followed by the full separator string, the last field included,
                // and any other column kind writes an empty field so later columns keep their
                // positions. Example: columns Nome and Est with ";" give "P1;10;".
                foreach (TSUserFormatColumn eCol in m_cColumnsList)
                {
                    //campo nome
                    if (eCol == TSUserFormatColumn.Nome)
                    {
                        csLineOut += cP.Nome + csSep;                        
                    }
                    //campo X - Est
                    else if (eCol == TSUserFormatColumn.Est)
                    {
                        csLineOut += cP.X.ToString() + csSep;
                    }
                    //campo Y - Nord
                    else if (eCol == TSUserFormatColumn.Nord)
                    {
                        csLineOut += cP.Y.ToString() + csSep;
                    }
                    //campo Z - Quota
                    else if (eCol == TSUserFormatColumn.Quota)
                    {
                        csLineOut += cP.Z.ToString() + csSep;
                    }
                    //campo commento
                    else if (eCol == TSUserFormatColumn.Commento)
                    {
                        csLineOut += cP.Codice + csSep;
                    }
                    //campo vuoto
                    else
                        csLineOut += csSep;
                }
                // Every row ends with CRLF, the last row included.
                m_csDataOut += csLineOut + "\r\n";
            }
            return TSErrorCode.SUCCESS;
        }
        //**************************** UTILITIES *****************************
        /// <summary>
        /// Funzione per convertire un byte[] in una stringa
        /// </summary>
        private string ConvertBytesToString(byte[] cBuf)
        {
            // The cast maps byte values 0 to 255 to the same character codes, with no text
            // encoding applied.
            char[] cCar = new char[cBuf.Length];
            for (int i = 0; i < cBuf.Length; i++)
            {
                cCar[i] = (char)cBuf[i];
            }
            string csTmp = new string(cCar);
            return csTmp;
        }
        /// <summary>
        /// Funzione per convertire una stringa in un byte[]
        /// </summary>
        /// <returns></returns>
        public static byte[] ConvertStringToBytes(string cBuf)
        {
            byte[] bArr = new byte[cBuf.Length];
            
            for (int i = 0; i < cBuf.Length; i++)
            {
                // The cast keeps only the low 8 bits, so characters above code 255 lose their high
                // byte; for codes 0 to 255 this reverses ConvertBytesToString.
                bArr[i] = (byte)cBuf[i];
            }
            return bArr;
        }
    }
}
