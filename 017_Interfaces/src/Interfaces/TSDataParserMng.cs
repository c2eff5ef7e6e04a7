/*
 * Moves survey data between instrument stations, files and the program's shared point lists,
 * Program.Coordinate and Program.Libretto. Station reads and writes, file extraction and format
 * export are first offered to plug-in assemblies. Every .dll in TSCommon.FolderPathDllImport is
 * loaded in turn, and the first one that exports a type named IStrumentiMng implementing
 * IUserInterface and returns anything other than TYPENOTFOUND decides the result. When no plug-in
 * handles a request, built-in paths take over: a raw serial read, a comma-separated default
 * export, and parsers for user-defined column layouts, UNV node lists and Pregeo files. Plug-in
 * calls keep state across calls only through m_nStato, m_csDataCorr and m_nIdex, passed by
 * reference, so a read sequence begins with a Start... method that resets Stato before the
 * repeated Read... calls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO.Ports;
using System.IO;
using System.Reflection;


namespace Interfaces
{
    /// <summary>
    ///  Classe che detiene i dati estratti da formato personalizzato
    ///  Classe per lettura da stazione
    /// </summary>
    public class TSDataParserMng
    {
        #region CampiPersistenti

        /// <summary>
        /// Only the first character of the separator is used to split imported lines, while export
        /// writes the whole string between fields. A null or empty value makes user-format import
        /// return false and user-format export return ERROR.
        /// </summary>
        private string m_csSeparator = ",";
        /// <summary>
        /// Column layout for the plain user format: entry i names the meaning of field i on import
        /// and export. A null or empty list is replaced by Nome, Est, Nord, Quota, Commento when an
        /// import or export needs it.
        /// </summary>
        private List<TSUserFormatColumn> m_cColumnsList = new List<TSUserFormatColumn>();
        /// <summary>
        /// Column layout for the GPS user format, read by position like m_cColumnsList. A null or
        /// empty list is replaced by Nome, LatitudineSess, LongitudineSess, Altitudine, Commento
        /// before GPS import.
        /// </summary>
        private List<TSGPSUserFormatColumn> m_cColumnsGPSList = new List<TSGPSUserFormatColumn>();

        /// <summary>
        /// Path of the source file. ExtractDataFromDll hands it to each plug-in through SetFileName
        /// before extraction.
        /// </summary>
        private string m_csPathFile;
        /// <summary>
        /// Chooses the import and export branch in ExtractDataByFormat and ExportDataByFormat, and
        /// is passed unchanged to plug-in extract and export calls.
        /// </summary>
        protected TSDataFormat m_eFormatoDati;
        /// <summary>
        /// Passed to every plug-in station call. ExtractDataByFormat also checks it: NET_INTERNET
        /// makes the second argument of ProcessLibretto true.
        /// </summary>
        protected TSCommunicationType m_eCommunicationType;
        /// <summary>
        /// With USERFORMAT, true selects the GPS column list, puts results in Program.Libretto
        /// instead of Program.Coordinate, and makes export expect TSGPSPoint objects.
        /// </summary>
        private bool m_bIsGPS;
        private bool m_bIsDefault;
        /// <summary>
        /// Consulted only when DataFormat is none of USERFORMAT, FORMATO_UNV and FORMATO_PREGEO. In
        /// that case a plug-in fills Program.Coordinate instead of Program.Libretto.
        /// </summary>
        protected bool m_bIsCoordFormat;
        #endregion

        #region CampiLavoroInterno

        /// <summary>
        /// Raw text to import. The UNV and user-format parsers split it into lines on CRLF, CR or
        /// LF, plug-ins receive it whole, and the Pregeo path writes it to disk unchanged.
        /// </summary>
        private string m_csDataIn;
        /// <summary>
        /// Text built by the export methods, then written to a file or sent to the serial port.
        /// Each export rebuilds it from empty, or a plug-in assigns it.
        /// </summary>
        private string m_csDataOut;
        /// <summary>
        /// Buffer shared with plug-ins by reference across successive read calls, so text split
        /// over several serial chunks can be joined. ReadLavoriFromDll clears it after any result
        /// other than READ_CONTINUE.
        /// </summary>
        private string m_csDataCorr = "";
        /// <summary>
        /// Job name passed unchanged to the plug-in export call.
        /// </summary>
        public string m_csNomeLav = "";

        /// <summary>
        /// Protocol state of the current station exchange. Plug-ins receive it by reference and may
        /// change it. The Start methods reset it to 0 before a new sequence.
        /// </summary>
        private int m_nStato;
        /// <summary>
        /// Passed by reference to the plug-in export call and kept between calls, so whatever value
        /// the plug-in leaves is handed back on the next ExportDataToStation.
        /// </summary>
        private int m_nIdex;

        /// <summary>
        /// Exported types of the most recently examined assembly that implement IUserInterface,
        /// keyed by simple type name. It is rebuilt on every ReadDictionaryFromDll call, so it
        /// never mixes types from two assemblies.
        /// </summary>
        Dictionary<string, Type> m_cNameTypeDict;
        /// <summary>
        /// First two comma-separated fields of each line for which a plug-in returned PROTOCOLLO
        /// during job reading. StartReadLavoriFromStation replaces it with an empty list.
        /// </summary>
        List<string> m_cProtocolList = new List<string>();
        #endregion

        #region Gets e Sets

        public string PathFile
        {
            get { return m_csPathFile; }
            set { m_csPathFile = value; }
        }

        public TSDataFormat DataFormat
        {
            get { return m_eFormatoDati; }
            set { m_eFormatoDati = value; }
        }

        public TSCommunicationType CommunicationType
        {
            get { return m_eCommunicationType; }
            set { m_eCommunicationType = value; }
        }

        public string Separator
        {
            get { return m_csSeparator; }
            set { m_csSeparator = value; }
        }

        public bool IsGPS
        {
            get { return m_bIsGPS; }
            set { m_bIsGPS = value; }
        }

        public bool IsDefault
        {
            get { return m_bIsDefault; }
            set { m_bIsDefault = value; }
        }

        public bool IsCoordFormat
        {
            get { return m_bIsCoordFormat; }
            set { m_bIsCoordFormat = value; }
        }

        /// <summary>
        /// The setter replaces the list object. Import and export read whatever list is set at call
        /// time, and a null list is accepted because they fill in the defaults.
        /// </summary>
        public List<TSUserFormatColumn> ColumnsList
        {
            get { return m_cColumnsList; }
            set { m_cColumnsList = value; }
        }

        /// <summary>
        /// Setting null or an empty list makes GPS import use the default GPS layout.
        /// ExportUserFormat also checks this list before it decides whether the plain layout needs
        /// defaults.
        /// </summary>
        public List<TSGPSUserFormatColumn> ColumnsGPSList
        {
            get { return m_cColumnsGPSList; }
            set { m_cColumnsGPSList = value; }
        }


        public string DataIn
        {
            get { return m_csDataIn; }
            set { m_csDataIn = value; }
        }

        public string DataOut
        {
            get { return m_csDataOut; }
            set { m_csDataOut = value; }
        }

        /// <summary>
        /// Exposes the same field that plug-ins update by reference, so a caller sees the protocol
        /// state left by the last read.
        /// </summary>
        public int Stato
        {
            get { return m_nStato; }
            set { m_nStato = value; }
        }

        /// <summary>
        /// Same field that ExportDataToStationDll passes by reference. Setting it here changes what
        /// the next plug-in export call receives.
        /// </summary>
        public int NIdex
        {
            get { return m_nIdex; }
            set { m_nIdex = value; }
        }

        /// <summary>
        /// Exposes the shared read buffer. Setting it changes what the next plug-in read call
        /// starts from.
        /// </summary>
        public string DataCorr
        {
            get { return m_csDataCorr; }
            set { m_csDataCorr = value; }
        }

        /// <summary>
        /// Filled during job reading and reset at the start of each job download.
        /// </summary>
        public List<string> ProtocolList
        {
            get { return m_cProtocolList; }
            set { m_cProtocolList = value; }
        }

        #endregion

        /// <summary>
        /// Inizializza l'acquisizione dei lavori dalla stazione selezionata
        /// </summary>
        /// <returns></returns>
        public TSErrorCode StartReadLavoriFromStation(SerialPort cSerialPort)
        {
            ////////////////////// COMANDI COMUNI
            Stato = 0;
            // A fresh list is used so protocol entries from an earlier download are not mixed with
            // this one.
            m_cProtocolList = new List<string>();
            // Returns the plug-in's result unchanged, or TYPENOTFOUND when no assembly handles the
            // call. Job reading has no built-in fallback.
            return StartReadLavoriFromDll(cSerialPort);
        }

        /// <summary>
        /// Metodo che inizializza l'acquisizione dei lavori da una DLL
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <returns></returns>
        private TSErrorCode StartReadLavoriFromDll(SerialPort cSerialPort)
        {
            // No try block here, so a missing plug-in folder or an assembly that fails to load
            // throws to the caller.
            string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            foreach (string csFile in csFilesArray)
            {
                // Assemblies without an IStrumentiMng type are skipped.
                if (ReadDictionaryFromDll(csFile))
                {
                    object objIUserInterface;
                    // InvokeMember with CreateInstance and no arguments runs a parameterless
                    // constructor. A new plug-in object is built on every call, so state this
                    // class keeps between calls reaches the plug-in only through the ref
                    // arguments.
                    objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);
                    TSErrorCode nRes = ((IUserInterface)objIUserInterface).StartReadLavoriFromStation(CommunicationType, cSerialPort, ref m_nStato);
                    // TYPENOTFOUND means the plug-in declined. Any other code, including an error,
                    // ends the search and is returned.
                    if (nRes != TSErrorCode.TYPENOTFOUND)
                    {
                        return nRes;
                    }
                }
            }
            // Reached when the folder has no .dll or no plug-in accepted the call.
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Inizializza l'acquisizione dei lavori dalla stazione selezionata
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <param name="csLineOut"></param>
        /// <returns></returns>
        public TSErrorCode ReadLavoriFromStation(SerialPort cSerialPort, out string csLineOut, out string csValueOut)
        {
            // Thin wrapper: unlike data reading, nothing here appends the result to serial_in.txt.
            return ReadLavoriFromDll(cSerialPort, out csLineOut, out csValueOut);
        }

        /// <summary>
        /// Metodo che inizializza la lettura dei lavori da una DLL
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <param name="csLineOut"></param>
        /// <returns></returns>
        private TSErrorCode ReadLavoriFromDll(SerialPort cSerialPort, out string csLineOut, out string csValueOut)
        {
            // Both out values are empty when no plug-in handles the call.
            csLineOut = "";
            csValueOut = "";
            string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            foreach (string csFile in csFilesArray)
            {
                if (ReadDictionaryFromDll(csFile))
                {
                    object objIUserInterface;
                    objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);

                    // The plug-in may extend m_csDataCorr and set csValueOut directly. It also
                    // receives m_nStato so the exchange can move between states over repeated
                    // calls.
                    TSErrorCode nRes = ((IUserInterface)objIUserInterface).ReadLavoriFromStation(CommunicationType, cSerialPort, ref m_nStato, ref m_csDataCorr, out csValueOut);
                    if (nRes != TSErrorCode.TYPENOTFOUND)
                    {
                        // The caller gets the whole accumulated buffer, not just the newest chunk.
                        csLineOut = m_csDataCorr;
                        if (nRes == TSErrorCode.PROTOCOLLO)
                        {
                            // Example: a buffer "12,ABC,xyz" adds "12,ABC" to the list. A buffer
                            // with no comma splits into one field and adds nothing.
                            string[] cArray = csLineOut.Split(new char[] { ',' });
                            if (cArray.Length > 1)
                            {
                                m_cProtocolList.Add(cArray[0] + "," + cArray[1]);
                            }
                        }
                        // READ_CONTINUE keeps the partial buffer so the next call extends it.
                        // Every other result clears it, so the next read starts from an empty
                        // buffer.
                        if (nRes != TSErrorCode.READ_CONTINUE)
                        {
                            m_csDataCorr = "";
                        }
                        return nRes;
                    }
                }
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Inizializza l'acquisizione dati dalla stazione selezionata
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <returns></returns>
        public bool StartReadDataFromStation(SerialPort cSerialPort, string csIdLavoro, string csProtocollo)
        {
            //////////////////////// COMANDI COMUNI
            try
            {
                // Reset before anything else so the plug-in starts its sequence from state 0.
                Stato = 0;
                // Removing the capture file makes the AppendLineToFile calls of this download
                // start a new file instead of extending the previous one.
                string csPath = TSCommon.LocalFolderPath + "\\serial_in.txt";
                if (File.Exists(csPath))
                {
                    File.Delete(csPath);
                }
            }
            catch
            {
            }
            // Any failure of the reset or delete is swallowed. The plug-in's result is discarded
            // and true is always returned, so not finding a handler is not reported here.
            StartReadDataFromDll(cSerialPort, csIdLavoro, csProtocollo);
            return true;
        }

        private TSErrorCode StartReadDataFromDll(SerialPort cSerialPort, string csIdLavoro, string csProtocollo)
        {
            string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            foreach (string csFile in csFilesArray)
            {
                if (ReadDictionaryFromDll(csFile))
                {
                    object objIUserInterface;
                    objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);

                    // The job id and protocol strings are passed through unchanged, together with
                    // the shared state reset just before.
                    TSErrorCode nRes = ((IUserInterface)objIUserInterface).StartReadDataFromStation(CommunicationType, cSerialPort, ref m_nStato, csIdLavoro, csProtocollo);
                    if (nRes != TSErrorCode.TYPENOTFOUND)
                    {
                        return nRes;
                    }
                }
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Loads the assembly at csFilePath and records every exported type implementing
        /// IUserInterface, with the interface name matched ignoring case. Returns true only if one
        /// of them is named IStrumentiMng. Assembly.LoadFrom throws on a file that is not a
        /// loadable .NET assembly, and two exported types with the same simple name make Add throw.
        /// Only the Extract methods catch these exceptions.
        /// </summary>
        private bool ReadDictionaryFromDll(string csFilePath)
        {
            // A new dictionary each time, so a type found in an earlier DLL can never answer for
            // this one.
            m_cNameTypeDict = new Dictionary<string, Type>();
            Assembly assembly = Assembly.LoadFrom(csFilePath);
            // Walk through each type in the assembly looking for our class
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (type.GetInterface("IUserInterface", true) != null)
                {
                    // Console trace of each matching type.
                    Console.WriteLine("Found Type: {0}", type.Name);
                    m_cNameTypeDict.Add(type.Name, type);
                }
            }
            if (!m_cNameTypeDict.ContainsKey("IStrumentiMng"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Legge i dati dalla stazione scelta
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <returns></returns>
        public TSErrorCode ReadDataFromStation(SerialPort cSerialPort, out string csLineOut)
        {
            csLineOut = "";
            // Plug-ins are tried first. The raw serial read is used only when every plug-in
            // returns TYPENOTFOUND.
            TSErrorCode nRes = ReadDataFromDll(cSerialPort, out csLineOut);
            if (nRes == TSErrorCode.TYPENOTFOUND)
            {
                TSErrorCode nResD = GetDataFromStation(cSerialPort, out csLineOut);
                // In the fallback only OK chunks are appended. The chunk that contained 0x03 and
                // yields STOP is returned to the caller but not written to serial_in.txt.
                if (nResD == TSErrorCode.OK)
                {
                    AppendLineToFile(csLineOut);
                }
                return nResD;
            }
            else
            {
                // On the plug-in path the chunk is appended whatever code came back. Empty chunks
                // are skipped by AppendLineToFile.
                AppendLineToFile(csLineOut);
                return nRes;
            }
        }

        /// <summary>
        /// Legge i dati dalla porta seriale
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <returns></returns>
        protected TSErrorCode GetDataFromStation(SerialPort cSerialPort, out string csLineOut)
        {
            csLineOut = "";
            // ReadExisting returns what is in the receive buffer now without waiting, which may be
            // an empty string or part of a line.
            csLineOut = cSerialPort.ReadExisting();
            string csFileFine = Convert.ToString((char)(0x1A));
            if (csLineOut.Contains(csFileFine))
            {
                csLineOut = csLineOut.Trim((char)(0x1A));
            }
            csFileFine = Convert.ToString((char)(0x02));
            if (csLineOut.Contains(csFileFine))
            {
                csLineOut = csLineOut.Trim((char)(0x02));
            }

            csFileFine = Convert.ToString((char)(0x03));
            if (csLineOut.Contains(csFileFine))
            {
                csLineOut = csLineOut.Trim((char)(0x03));
                return TSErrorCode.STOP;
            }
            return TSErrorCode.OK;
        }

        private void AppendLineToFile(string csLine)
        {
            // Null or empty text writes nothing, so no empty capture file is created.
            if (string.IsNullOrEmpty(csLine))
            {
                return;
            }

            // Opens in append mode, creating the file if needed. Every exception is swallowed, so
            // if the path cannot be written the capture is simply lost.
            try
            {
                using StreamWriter cStreamWriter = new StreamWriter(TSCommon.LocalFolderPath + "\\serial_in.txt", true);
                cStreamWriter.Write(csLine);
                cStreamWriter.Flush();
                cStreamWriter.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Metodo che inizializza la lettura dei dati da una DLL
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <param name="csLineOut"></param>
        /// <returns></returns>
        private TSErrorCode ReadDataFromDll(SerialPort cSerialPort, out string csLineOut)
        {
            // Same plug-in search as the other DLL methods. The plug-in fills csLineOut and shares
            // m_csDataCorr, which job reading also uses.
            csLineOut = "";
            string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            foreach (string csFile in csFilesArray)
            {
                if (ReadDictionaryFromDll(csFile))
                {
                    object objIUserInterface;
                    objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);

                    TSErrorCode nRes = ((IUserInterface)objIUserInterface).ReadDataFromStation(CommunicationType, cSerialPort, ref m_nStato, out csLineOut, ref m_csDataCorr);
                    if (nRes != TSErrorCode.TYPENOTFOUND)
                    {
                        return nRes;
                    }
                }
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Estrazione dei dati dal file di input scelto in base al formato
        /// </summary>
        /// <returns></returns>
        public bool ExtractDataByFormat()
        {
            // Both shared lists are replaced before any branch runs, so earlier data is discarded
            // even if extraction fails or the Pregeo dialog is cancelled.
            Program.Coordinate = new List<TSObject>();
            Program.Libretto = new List<TSObject>();
            // The DataFormat checks come first, so IsCoordFormat matters only for formats other
            // than these three.
            if (DataFormat == TSDataFormat.USERFORMAT)
            {
                if (IsGPS)
                {
                    ImportGPSUserFormat();
                    // After GPS import the session tree in Libretto goes to the engine with true
                    // as second argument.
                    Program.EngineMng.ProcessLibretto(ref Program.Libretto, true);
                }
                else
                {
                    // Plain user format fills only Program.Coordinate, and ProcessLibretto is not
                    // called here.
                    ImportUserFormat();
                }
            }
            else if(DataFormat == TSDataFormat.FORMATO_UNV)
            {
                // UNV nodes become one GPS session in Libretto, then the engine processes it the
                // same way as GPS user format.
                ImportFormatoUNV();
                Program.EngineMng.ProcessLibretto(ref Program.Libretto, true);
            }
            else if (DataFormat == TSDataFormat.FORMATO_PREGEO)
            {
                // The raw Pregeo text is first saved to a file the user picks, then the engine
                // opens that file. If the dialog is cancelled the path is empty, nothing else
                // happens and true is still returned.
                string csPregeoNewPath = this.ImportFormatoPregeo();
                if (!string.IsNullOrEmpty(csPregeoNewPath))
                {
                    string csPlanarMapPath;
                    Program.EngineMng.OpenFilePregeo(csPregeoNewPath, out csPlanarMapPath);

                    Program.EngineMng.GetLibretto(out Program.Libretto);//2015: serve per leggere i metadati prima di apirlo e poterli visualizzare...

                    Program.EngineMng.DrawLibretto();
                    // The file panel gets the raw input text, not the saved path.
                    Program.MainFrm.m_cFilePnl.Initialize(m_csDataIn);
                    Program.MainFrm.m_cLibrettoPnl.InitializeControls();
                    Program.MainFrm.HideControls();
                    // The CAD panel is made visible only if it has been created.
                    if (Program.MainFrm.m_cCadPnl != null)
                    {
                        Program.MainFrm.m_cCadPnl.Visible = true;
                    }
                }
            }
            else if (IsCoordFormat)
            {
                // Coordinate-only extraction by plug-in. ERROR shows a message and returns false.
                // TYPENOTFOUND is not an error here and leaves Program.Coordinate empty.
                TSErrorCode nRes = ExtractCoordinateFromDll();
                if (nRes == TSErrorCode.ERROR)
                {
                    MessageBox.Show("Errore nell'elaborazione del file scaricato.");
                    return false;
                }
            }
            else
            {
                // Full extraction by plug-in into Libretto. As above, TYPENOTFOUND falls through,
                // and ProcessLibretto then runs on an empty list.
                TSErrorCode nRes = ExtractDataFromDll();
                if (nRes == TSErrorCode.ERROR)
                {
                    MessageBox.Show("Errore nell'elaborazione del file scaricato.");
                    return false;
                }

                bool bVisFirstElement = false;
                // The second argument to ProcessLibretto is true only for NET_INTERNET and false
                // for every other communication type.
                if (CommunicationType == TSCommunicationType.NET_INTERNET)
                {
                    bVisFirstElement = true;
                }
                Program.EngineMng.ProcessLibretto(ref Program.Libretto,bVisFirstElement);                    
            }
            return true;
        }

        /// <summary>
        /// Asks with a save dialog where to write the raw input, and returns the chosen path, or an
        /// empty string on cancel, which ExtractDataByFormat reads as "do nothing".
        /// </summary>
        private string ImportFormatoPregeo()
        {
            using SaveFileDialog cOpenFileDlg = new SaveFileDialog();
            cOpenFileDlg.Filter = "Pregeo DAT|*.dat";

            if (cOpenFileDlg.ShowDialog() != DialogResult.OK)
            {
                return "";
            }

            using StreamWriter cStreamWriter = new StreamWriter(cOpenFileDlg.FileName);
            // m_csDataIn is written unchanged with StreamWriter's default UTF-8 encoding,
            // replacing any existing file.
            cStreamWriter.Write(m_csDataIn);
            cStreamWriter.Close();

            return cOpenFileDlg.FileName;
        }

        /// <summary>
        /// Metodo che importa il formato UNV
        /// </summary>
        private void ImportFormatoUNV()
        {
            // The first node read becomes the session root, and later nodes are attached under it.
            TSGPSPoint cSessione = null;
            bool bIsInNodes = false;
            // Because "\r\n" is listed first, a CRLF pair counts as one break instead of leaving
            // an empty line between CR and LF.
            string[] m_csDataInArray = m_csDataIn.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            foreach (string csLine in m_csDataInArray)
            {
                // Markers must match the whole line exactly, with no trimming. The marker lines
                // split into a single field, so they are never parsed as nodes.
                if (csLine == "NODES") bIsInNodes = true;
                if (csLine == "ENDNODES") bIsInNodes = false;
                string[] csRow = csLine.Split(new char[] { ',' });
                // Only lines inside the block with exactly 7 comma-separated fields are used.
                // Shorter or longer lines are skipped silently.
                if (bIsInNodes && csRow.Length == 7)
                {
                    string csName = csRow[0];
                    // Fields 1 to 3 are ignored. Example: "P1,a,b,c,1500000.0,5000000.0,120.5"
                    // gives name P1, east 1500000, north 5000000 and height 120.5.
                    double dEst = TSUtil.ConvertToDouble(csRow[4]);
                    double dNord = TSUtil.ConvertToDouble(csRow[5]);
                    double dQuota = TSUtil.ConvertToDouble(csRow[6]);
                    double dLat, dLon;
                    // Every node uses the same zone from application settings. The Gauss-Boaga
                    // east/north pair is converted to WGS84 longitude and latitude.
                    int nFuso =  Interfaces.Properties.Settings.Default.g_nFuso;
                    TSConvertAngle.ConvertGaussBoagaToWGS84(dEst, dNord, nFuso, out dLon, out dLat);
                    TSGPSPoint cTSGPSPoint = TSUtil.GetPointGps(csName, "", 0, dLat, dLon, dQuota);
                    // Libretto therefore gets at most one entry, the first node, whose PointsList
                    // holds all the later nodes in file order.
                    if (cSessione == null)
                    {
                        cSessione = cTSGPSPoint;
                        cSessione.PointsList = new List<TSGPSPoint>();
                        Program.Libretto.Add(cSessione);
                    }
                    else
                    {
                        cSessione.PointsList.Add(cTSGPSPoint);
                    }
                }
            }
        }


        //============================================
        //======= Export Dati
        //============================================

        /// <summary>
        /// Esporta i dati su file in base al formato
        /// </summary>
        /// <param name="csFilePath"></param>
        /// <returns></returns>
        public bool ExportDataByFormat(string csFilePath)
        {
            // The seed value doubles as the "use the default format" marker when no branch sets
            // another code.
            TSErrorCode nRes = TSErrorCode.TYPENOTFOUND; // Usato per fare il "default".
            if (DataFormat == TSDataFormat.USERFORMAT)
            {
                nRes = ExportUserFormat();
            }
            else
            {
                // Formats other than USERFORMAT go to plug-ins, which fill m_csDataOut themselves.
                nRes = ExportDataByFormatDll();
            }

            // TYPENOTFOUND comes either from no plug-in accepting the format or from GPS user
            // export meeting a non-GPS point. In both cases the comma-separated default layout is
            // used and counted as success.
            if (nRes == TSErrorCode.TYPENOTFOUND)
            {
                GetExportDataDefault();
                nRes = TSErrorCode.OK;
            }

            // Any other failing code, such as ERROR for an empty separator or empty Coordinate,
            // returns false and leaves the file untouched.
            if (nRes != TSErrorCode.OK)
            {
                return false;
            }

            using StreamWriter cStreamWriter = new StreamWriter(csFilePath);
            // Whatever text was built is written to csFilePath, overwriting any existing file.
            cStreamWriter.Write(m_csDataOut);
            cStreamWriter.Flush();
            cStreamWriter.Close();
            return true;
        }

        /// <summary>
        /// Esporto i dati nella porta seriale scelta
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <returns></returns>
        public TSErrorCode ExportDataToStation(SerialPort cSerialPort)
        {
            // Returns NODATA before any plug-in is loaded when there is nothing to send.
            if (Program.Coordinate == null || Program.Coordinate.Count == 0)
            {
                return TSErrorCode.NODATA;
            }
            TSErrorCode nRes = ExportDataToStationDll(cSerialPort);
            if (nRes == TSErrorCode.TYPENOTFOUND) //Fallimento.
            {
                // With no plug-in for this communication type, the default text is sent through
                // Program.SerialPortManager.
                return ExportDataToStationDefault();
            }
            return nRes;
        }

        /// <summary>
        /// Metodo di default, esportazione dati libretto.
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExportDataToStationDefault()
        {
            // Builds the default text into m_csDataOut, sends all of it in one call and reports
            // STOP, so the caller sees the transfer as finished after a single step.
            GetExportDataDefault();
            Program.SerialPortManager.SendAllData(m_csDataOut);
            return TSErrorCode.STOP;
        }

        /// <summary>
        /// Writes one line per point as Nome,X,Y,Z,Commento, with a trailing comma and CRLF between
        /// lines. Example: points A(1,2,3,"c") and B(4,5,6,"") give "A,1,2,3,c,\r\nB,4,5,6,,\r\n".
        /// With no points the text is just "\r\n". Numbers use ToString() with the current culture.
        /// </summary>
        private bool GetExportDataDefault()
        {
            m_csDataOut = "";
            foreach (TSObject cTSPoint in Program.Coordinate)
            {
                string csRighelloOut = cTSPoint.Nome + "," + cTSPoint.X.ToString() + "," + cTSPoint.Y.ToString() + "," + cTSPoint.Z.ToString() + "," + cTSPoint.Commento + ",";
                if (string.IsNullOrEmpty(m_csDataOut))
                {
                    m_csDataOut = csRighelloOut;
                }
                else
                {
                    m_csDataOut = m_csDataOut + "\r\n" + csRighelloOut;
                }
            }
            // A final CRLF is always added, including after the last point.
            m_csDataOut = m_csDataOut + "\r\n";

            return true;
        }

        /// <summary>
        /// Metodo per l'esportazione dei dati da una DLL
        /// </summary>
        /// <param name="cSerialPort"></param>
        /// <returns></returns>
        private TSErrorCode ExportDataToStationDll(SerialPort cSerialPort)
        {
            string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            foreach (string csFile in csFilesArray)
            {
                if (ReadDictionaryFromDll(csFile))
                {
                    object objIUserInterface;
                    objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);

                    // The shared coordinate list goes to the plug-in as it is. The index and
                    // buffer are passed by reference so their values carry over to the next call.
                    TSErrorCode nRes = ((IUserInterface)objIUserInterface).ExportDataToStation(CommunicationType, cSerialPort, Program.Coordinate, m_csNomeLav, ref m_nIdex, ref m_csDataCorr);
                    if (nRes != TSErrorCode.TYPENOTFOUND)
                    {
                        return nRes;
                    }
                }
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Estrae i dati da DLL
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExtractDataFromDll()
        {
            // Everything inside, including the folder scan, assembly loading and the plug-in call,
            // is caught: a message is shown and ERROR returned, which makes ExtractDataByFormat
            // return false.
            try
            {
                string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
                foreach (string csFile in csFilesArray)
                {
                    if (ReadDictionaryFromDll(csFile))
                    {
                        object objIUserInterface;
                        objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);

                        ((IUserInterface)objIUserInterface).SetFileName(m_csPathFile);
                        // The plug-in adds to Program.Libretto by reference, and the
                        // g_bCancelPointRTCM setting is passed through unchanged.
                        TSErrorCode nRes = ((IUserInterface)objIUserInterface).ExtractDataByDataType(DataFormat, m_csDataIn, ref Program.Libretto, Interfaces.Properties.Settings.Default.g_bCancelPointRTCM);
                        if (nRes != TSErrorCode.TYPENOTFOUND)
                        {
                            return nRes;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return TSErrorCode.ERROR;    //7 errore
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Estrae i dati da DLL
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExtractCoordinateFromDll()
        {
            try
            {
                string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
                foreach (string csFile in csFilesArray)
                {
                    if (ReadDictionaryFromDll(csFile))
                    {
                        object objIUserInterface;
                        objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);
                        // Points are collected in a local list, so Program.Coordinate is replaced
                        // only once a plug-in accepts the data.
                        List<TSPoint> cPointsList = new List<TSPoint>();
                        TSErrorCode nRes = ((IUserInterface)objIUserInterface).ExtractCoordinateByDataType(DataFormat, m_csDataIn, ref cPointsList);
                        if (nRes != TSErrorCode.TYPENOTFOUND)
                        {
                            // Replaces the shared list with the plug-in's points even when the
                            // returned code is ERROR, since only TYPENOTFOUND is filtered.
                            Program.Coordinate = new List<TSObject>();
                            Program.Coordinate.AddRange(cPointsList);
                            return nRes;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return TSErrorCode.ERROR;    //7 errore
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Esporta i dati in DLL
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExportDataByFormatDll()
        {
            string[] csFilesArray = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");
            foreach (string csFile in csFilesArray)
            {
                if (ReadDictionaryFromDll(csFile))
                {
                    object objIUserInterface;
                    objIUserInterface = m_cNameTypeDict["IStrumentiMng"].InvokeMember(null, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance, null, null, null);

                    // An out argument must be assigned by every plug-in called, so m_csDataOut may
                    // hold text from a plug-in that then declined. The default export overwrites
                    // it in that case.
                    TSErrorCode nRes = ((IUserInterface)objIUserInterface).ExportDataByDataType(DataFormat, Program.Coordinate, out m_csDataOut);
                    if (nRes != TSErrorCode.TYPENOTFOUND)
                    {
                        return nRes;
                    }
                }
            }
            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Inizializzo le colonne di importazione dati con le colonne di default
        /// </summary>
        private void InitializeColumnsDefault()
        {
            // Default plain layout: name, east, north, height, comment. The list is replaced, not
            // extended.
            m_cColumnsList = new List<TSUserFormatColumn>();
            m_cColumnsList.Add(TSUserFormatColumn.Nome);
            m_cColumnsList.Add(TSUserFormatColumn.Est);
            m_cColumnsList.Add(TSUserFormatColumn.Nord);
            m_cColumnsList.Add(TSUserFormatColumn.Quota);
            m_cColumnsList.Add(TSUserFormatColumn.Commento);
        }


        /// <summary>
        /// Inizializzo le colonne di importazione dati GPS con le colonne di default
        /// </summary>
        private void InitializeGPSColumnsDefault()
        {
            // Default GPS layout: name, latitude and longitude as DMS strings, altitude, comment.
            m_cColumnsGPSList = new List<TSGPSUserFormatColumn>();
            m_cColumnsGPSList.Add(TSGPSUserFormatColumn.Nome);
            m_cColumnsGPSList.Add(TSGPSUserFormatColumn.LatitudineSess);
            m_cColumnsGPSList.Add(TSGPSUserFormatColumn.LongitudineSess);
            m_cColumnsGPSList.Add(TSGPSUserFormatColumn.Altitudine);
            m_cColumnsGPSList.Add(TSGPSUserFormatColumn.Commento);
        }

        /// <summary>
        /// Metodo che estrae i dati GPS dal formato personalizzato attraverso la lista colonne
        /// </summary>
        /// <returns></returns>
        private bool ImportGPSUserFormat()
        {
            // Reads each line of m_csDataIn into a TSGPSPoint using the GPS column list. The first
            // accepted point becomes the session in Program.Libretto and later ones go into its
            // PointsList. Always returns true once a separator is set.
            string csSep = Separator;
            if (string.IsNullOrEmpty(csSep))
            {
                return false;
            }
            if (m_cColumnsGPSList == null || m_cColumnsGPSList.Count == 0)
            {
                InitializeGPSColumnsDefault();
            }

            TSGPSPoint cSessione = null;
            // Libretto is replaced here as well as in ExtractDataByFormat, so calling this method
            // alone also discards earlier data.
            Program.Libretto = new List<TSObject>();
            string[] csRighelliInArray = m_csDataIn.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            foreach (string s in csRighelliInArray)
            {
                string csRighello = s;
                if (string.IsNullOrEmpty(csRighello))
                {
                    continue;
                }
                // Quotes are removed before splitting, so a separator inside quotes still splits
                // the field. ImportUserFormat handles quoted separators instead.
                csRighello = csRighello.Replace("\"", ""); //Se il campo è tra doppi apici "campo", vengono rimossi
                string[] csColonneArray = csRighello.Split(new char[] { csSep[0] });
                List<string> csFinalColArray = new List<string>();
                for (int i = 0; i < csColonneArray.Length; i++)
                {
                    csFinalColArray.Add(csColonneArray[i]);
                }
                // Lines with fewer fields than configured columns are skipped. Empty fields are
                // kept, so positions stay aligned with the column list.
                if (csFinalColArray.Count >= m_cColumnsGPSList.Count)
                {
                    double dYNordGauss = 0.0;
                    double dXEstGauss = 0.0;

                    double dYNordUTM = 0.0;
                    double dXEstUTM = 0.0;

                    TSGPSPoint cTSGPSPoint = new TSGPSPoint();
                    bool bIsOk = true;
                    for (int i = 0; i < csFinalColArray.Count; i++)
                    {
                        // Fields beyond the configured columns are ignored.
                        if (m_cColumnsGPSList.Count <= i)
                        {
                            break;
                        }
                        if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.Nome)
                        {
                            cTSGPSPoint.Nome = csFinalColArray[i];
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.Commento)
                        {
                            cTSGPSPoint.Commento = csFinalColArray[i];
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.Tipologia)
                        {
                            cTSGPSPoint.Tipologia = csFinalColArray[i];
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.LatitudineDec)
                        {
                            cTSGPSPoint.Latitude = TSUtil.ConvertToDoubleEx(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.LongitudineDec)
                        {
                            cTSGPSPoint.Longitude = TSUtil.ConvertToDoubleEx(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.LatitudineSess)
                        {
                            // A DMS parse result of exactly 0 counts as a failure and drops the
                            // whole line. An actual zero latitude is treated the same way.
                            cTSGPSPoint.Latitude = TSConvertAngle.DmsToDeg(csFinalColArray[i]);
                            if (cTSGPSPoint.Latitude == 0)
                            {
                                bIsOk = false;
                                break;
                            }
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.LongitudineSess)
                        {
                            cTSGPSPoint.Longitude = TSConvertAngle.DmsToDeg(csFinalColArray[i]);
                            if (cTSGPSPoint.Longitude == 0)
                            {
                                bIsOk = false;
                                break;
                            }
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.EstGauss)
                        {
                            // Gauss and UTM values are only collected here and converted after all
                            // fields are read, because the east and north columns can come in any
                            // order.
                            dXEstGauss = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.NordGauss)
                        {
                            dYNordGauss = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.EstUTM)
                        {
                            dXEstUTM = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.NordUTM)
                        {
                            dYNordUTM = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.Altitudine)
                        {
                            cTSGPSPoint.Altitude = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.XCatersiane)
                        {
                            cTSGPSPoint.X = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.YCatersiane)
                        {
                            cTSGPSPoint.Y = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.ZCatersiane)
                        {
                            cTSGPSPoint.Z = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.HAntenna)
                        {
                            cTSGPSPoint.HAntenna = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.GDOP)
                        {
                            // GDOP and PDOP share ValueDOP. If both columns are present, the later
                            // one in the list wins and IsPDOP records which one it was.
                            cTSGPSPoint.IsPDOP = false;
                            cTSGPSPoint.ValueDOP = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                        else if (m_cColumnsGPSList[i] == TSGPSUserFormatColumn.PDOP)
                        {
                            cTSGPSPoint.IsPDOP = true;
                            cTSGPSPoint.ValueDOP = TSUtil.ConvertToDouble(csFinalColArray[i]);
                        }
                    }
                    if (bIsOk)
                    {
                        // Viene convertito dato Gauss
                        if (dYNordGauss != 0 && dXEstGauss != 0)
                        {
                            double dLon, dLat;
                            int nFuso = Interfaces.Properties.Settings.Default.g_nFuso;
                            TSConvertAngle.ConvertGaussBoagaToWGS84(dXEstGauss, dYNordGauss, nFuso, out dLon, out dLat);
                            cTSGPSPoint.Latitude = dLat;
                            cTSGPSPoint.Longitude = dLon;
                        }
                        // Viene convertito dato UTM
                        else if (dYNordUTM != 0 && dXEstUTM != 0)
                        {
                            double dLon, dLat;
                            // UTM uses its own zone setting, separate from the Gauss zone.
                            int nFuso = Interfaces.Properties.Settings.Default.g_nFusoUTM;
                            TSConvertAngle.ConvertUTMToWGS84(dXEstUTM, dYNordUTM, nFuso, out dLon, out dLat);
                            cTSGPSPoint.Latitude = dLat;
                            cTSGPSPoint.Longitude = dLon;
                        }
                        // Viene convertito dato Cartesiano
                        else if (cTSGPSPoint.X != 0)
                        {
                            double dLat, dLon, dAlt;

                            // Converti in lat long radianti
                            TSConvertAngle.ConvertCartesianeToWGS84(cTSGPSPoint.X, cTSGPSPoint.Y, cTSGPSPoint.Z, out dLon, out dLat, out dAlt);
                            // Converti lat long in gradi
                            double dLatGradi = (dLat / Math.PI) * 180;
                            double dLonGradi = (dLon / Math.PI) * 180;
                            cTSGPSPoint.Latitude = dLatGradi;
                            cTSGPSPoint.Longitude = dLonGradi;
                            cTSGPSPoint.Altitude = dAlt;
                        }

                        // A point with latitude and longitude both 0 is dropped.
                        if (cTSGPSPoint.Latitude != 0 || cTSGPSPoint.Longitude != 0)
                        {
                            if (cSessione == null)
                            {
                                // The session point gets antenna height 0. Each later point has
                                // its antenna height added to its altitude, e.g. 100.0 + 1.8 =
                                // 101.8.
                                cTSGPSPoint.HAntenna = 0;
                                cSessione = cTSGPSPoint;
                                cSessione.PointsList = new List<TSGPSPoint>();
                                Program.Libretto.Add(cSessione);
                            }
                            else
                            {
                                cTSGPSPoint.Altitude = cTSGPSPoint.Altitude + cTSGPSPoint.HAntenna;
                                cSessione.PointsList.Add(cTSGPSPoint);
                            }
                            // coordinate geocentriche come per i punti GPS dei plug-in
                            if (cTSGPSPoint.X == 0)
                            {
                                TSGPSPoint cGeo = TSUtil.GetPointGps(cTSGPSPoint.Nome, "", 0, cTSGPSPoint.Latitude, cTSGPSPoint.Longitude, cTSGPSPoint.Altitude);
                                cTSGPSPoint.X = cGeo.X;
                                cTSGPSPoint.Y = cGeo.Y;
                                cTSGPSPoint.Z = cGeo.Z;
                            }
                        }
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Metodo che estrae i dati dal formato personalizzato attraverso la lista colonne
        /// </summary>
        /// <returns></returns>
        private bool ImportUserFormat()
        {
            string csSep = Separator;
            if (string.IsNullOrEmpty(csSep))
            {
                return false;
            }
            if (m_cColumnsList == null || m_cColumnsList.Count == 0)
            {
                InitializeColumnsDefault();
            }
            Program.Coordinate = new List<TSObject>();
            string[] csRighelliInArray = m_csDataIn.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.None);
            foreach (string s in csRighelliInArray)
            {
                string csRighello = s;
                if (string.IsNullOrEmpty(csRighello))
                {
                    continue;
                }
                bool sott = false;
                char[] cChars = csRighello.ToCharArray();
                // A double quote toggles an "inside quotes" flag, and separators inside quotes
                // become spaces. Example with ',': P1,"a,b",10 becomes P1,"a b",10, then P1,a
                // b,10, giving the fields P1, a b, 10.
                for (int i = 0; i < cChars.Length; i++)//Sostituisce il separatore tra doppi apici con spazio bianco
                {
                    char cTemp = cChars[i];
                    if (cTemp == '"')
                    {
                        sott = (!sott);
                    }
                    if (sott && cTemp == csSep[0])
                    {
                        cChars[i] = ' ';
                    }
                }
                csRighello = new string(cChars);
                csRighello = csRighello.Replace("\"", ""); //Se il campo è tra doppi apici "campo", vengono rimossi
                string[] csColonneArray = csRighello.Split(new char[] { csSep[0] });
                List<string> csFinalColArray = new List<string>();
                for (int i = 0; i < csColonneArray.Length; i++)
                {
                    // Empty fields are dropped, so later values shift left. Example: "P1,,10"
                    // gives ["P1","10"], and 10 lands in the second column (Est by default), not
                    // the third.
                    if (!string.IsNullOrEmpty(csColonneArray[i]))
                    {
                        csFinalColArray.Add(csColonneArray[i]);
                    }
                }

                // Every non-empty line adds a point, even when none of its fields matched a
                // column.
                TSPoint cTSPoint = new TSPoint();

                for (int i = 0; i < csFinalColArray.Count; i++)
                {
                    // Fields beyond the configured columns are ignored.
                    if (m_cColumnsList.Count <= i)
                    {
                        break;
                    }
                    if (m_cColumnsList[i] == TSUserFormatColumn.Nome)
                    {
                        cTSPoint.Nome = csFinalColArray[i];
                        continue;
                    }
                    if (m_cColumnsList[i] == TSUserFormatColumn.Commento)
                    {
                        cTSPoint.Commento = csFinalColArray[i];
                    }
                    else if (m_cColumnsList[i] == TSUserFormatColumn.Est)
                    {
                        cTSPoint.X = TSUtil.ConvertToDouble(csFinalColArray[i]);
                    }
                    else if (m_cColumnsList[i] == TSUserFormatColumn.Nord)
                    {
                        cTSPoint.Y = TSUtil.ConvertToDouble(csFinalColArray[i]);
                    }
                    else if (m_cColumnsList[i] == TSUserFormatColumn.Quota)
                    {
                        cTSPoint.Z = TSUtil.ConvertToDouble(csFinalColArray[i]);
                    }
                }
                Program.Coordinate.Add(cTSPoint);
            }

            return true;
        }


        /// <summary>
        /// Metodo di esportazione dati in formato personalizzato
        /// </summary>
        /// <returns></returns>
        private TSErrorCode ExportUserFormat()
        {
            // Builds m_csDataOut from Program.Coordinate using the plain or GPS column list.
            // Returns ERROR for an empty separator or empty Coordinate, and TYPENOTFOUND if GPS
            // export meets a non-GPS point.
            string csSep = Separator;

            if (string.IsNullOrEmpty(csSep))
            {
                return TSErrorCode.ERROR;
            }

            // The plain layout gets defaults only when the GPS list is also empty.
            if (ColumnsGPSList == null || ColumnsGPSList.Count == 0)
            {
                if (m_cColumnsList == null || m_cColumnsList.Count == 0)
                {
                    InitializeColumnsDefault();
                }
            }

            if (Program.Coordinate.Count == 0)
            {
                return TSErrorCode.ERROR;
            }

            m_csDataOut = "";

            if (!IsGPS)
            {
                foreach (TSObject cTSPoint in Program.Coordinate)
                {
                    string csRighelloOut = "";
                    // Every column is followed by the separator, so lines end with one. Example
                    // with ";" and Nome, Est, Nord: P1 at (1.5, 2, 3) gives "P1;1.5000;2.0000;"
                    // then CRLF. f4 uses the current culture's decimal mark.
                    foreach (TSUserFormatColumn cColumns in m_cColumnsList)
                    {
                        if (cColumns == TSUserFormatColumn.Nome)
                        {
                            csRighelloOut += cTSPoint.Nome + csSep;
                        }
                        else if (cColumns == TSUserFormatColumn.Est)
                        {
                            csRighelloOut += cTSPoint.X.ToString("f4") + csSep;
                        }
                        else if (cColumns == TSUserFormatColumn.Nord)
                        {
                            csRighelloOut += cTSPoint.Y.ToString("f4") + csSep;
                        }
                        else if (cColumns == TSUserFormatColumn.Quota)
                        {
                            csRighelloOut += cTSPoint.Z.ToString("f4") + csSep;
                        }
                        else if (cColumns == TSUserFormatColumn.Commento)
                        {
                            csRighelloOut += cTSPoint.Commento + csSep;
                        }
                        else
                        {
                            // Columns with no output here still write an empty field, which keeps
                            // later columns in position.
                            csRighelloOut += csSep;
                        }
                    }
                    m_csDataOut = m_csDataOut + csRighelloOut + "\r\n";
                }
            }
            else
            {//GPS
                foreach (TSObject cPuntoGPS in Program.Coordinate)
                {
                    string csRighelloOut = "";
                    // One non-GPS object stops the whole export with TYPENOTFOUND, and
                    // ExportDataByFormat then falls back to the default layout.
                    TSGPSPoint cTSGPSPoint = cPuntoGPS as TSGPSPoint;
                    if (cTSGPSPoint == null)
                    {
                        return TSErrorCode.TYPENOTFOUND;
                    }
                    // Unlike the plain branch, columns not handled below, such as Gauss, Cartesian
                    // or DOP, write nothing, not even a separator.
                    foreach (TSGPSUserFormatColumn cColumns in ColumnsGPSList)
                    {
                        if (cColumns == TSGPSUserFormatColumn.Nome)
                        {
                            csRighelloOut += cPuntoGPS.Nome + csSep;
                        }
                        if (cColumns == TSGPSUserFormatColumn.LatitudineSess)
                        {
                            string csTemp = TSConvertAngle.DegToDms(cTSGPSPoint.Latitude);
                            csRighelloOut += csTemp + csSep;
                        }
                        if (cColumns == TSGPSUserFormatColumn.LatitudineDec)
                        {
                            double dTemp = cTSGPSPoint.Latitude;
                            // Decimal degrees use ToString() without a format, so they keep full
                            // precision in the current culture instead of four decimals.
                            string csTemp = dTemp.ToString();
                            csRighelloOut += csTemp + csSep;
                        }
                        if (cColumns == TSGPSUserFormatColumn.LongitudineSess)
                        {
                            string csTemp = TSConvertAngle.DegToDms(cTSGPSPoint.Longitude);
                            csRighelloOut += csTemp + csSep;
                        }
                        if (cColumns == TSGPSUserFormatColumn.LongitudineDec)
                        {
                            double dTemp = cTSGPSPoint.Longitude;
                            string csTemp = dTemp.ToString();
                            csRighelloOut += csTemp + csSep;
                        }
                        if (cColumns == TSGPSUserFormatColumn.Altitudine)
                        {
                            double dTemp = cTSGPSPoint.Altitude;
                            csRighelloOut += dTemp.ToString("f4") + csSep;
                        }
                        if (cColumns == TSGPSUserFormatColumn.Commento)
                        {
                            csRighelloOut += cPuntoGPS.Commento + csSep;
                        }
                        if (cColumns == TSGPSUserFormatColumn.EstUTM)
                        {
                            double dLat = cTSGPSPoint.Latitude;
                            double dLon = cTSGPSPoint.Longitude;
                            double dX = 0;
                            double dY = 0;
                            int nFusoUTM = Interfaces.Properties.Settings.Default.g_nFusoUTM;
                            // Each UTM column converts latitude and longitude again with the
                            // configured zone, and this column keeps only the east value.
                            TSConvertAngle.ConvertWGS84ToUTM(dLon, dLat, nFusoUTM, out dX, out dY);
                            csRighelloOut += dX.ToString("f4") + csSep;

                        }
                        if (cColumns == TSGPSUserFormatColumn.NordUTM)
                        {
                            double dLat = cTSGPSPoint.Latitude;
                            double dLon = cTSGPSPoint.Longitude;
                            double dX = 0;
                            double dY = 0;
                            int nFusoUTM = Interfaces.Properties.Settings.Default.g_nFusoUTM;
                            // Same conversion as the east column, keeping only the north value.
                            TSConvertAngle.ConvertWGS84ToUTM(dLon, dLat, nFusoUTM, out dX, out dY);
                            csRighelloOut += dY.ToString("f4") + csSep;
                        }
                    }
                    m_csDataOut = m_csDataOut + csRighelloOut + "\r\n";
                }
            }
            return TSErrorCode.OK;
        }



        /// <summary>
        /// Maps each byte to the char with the same code, 0 to 255, one to one. Example: 0x41 gives
        /// 'A' and 0xE8 gives 'è'.
        /// </summary>
        private string ConvertBytesToString(byte[] cBuf)
        {
            char[] cChar = new char[cBuf.Length];

            for (int i = 0; i < cBuf.Length; i++)
            {
                cChar[i] = (char)cBuf[i];
            }
            return new string(cChar);
        }

        /// <summary>
        /// Keeps only the low 8 bits of each char, so the result has the same length as the string.
        /// Example: U+20AC becomes 0xAC. A null string makes the Length access throw.
        /// </summary>
        public static byte[] ConvertStringToBytes(string cBuf)
        {
            byte[] cBytes = new byte[cBuf.Length];

            for (int i = 0; i < cBuf.Length; i++)
            {
                cBytes[i] = (byte)cBuf[i];
            }
            return cBytes;
        }

       
    }
    }
