/*
 * Keeps in memory the archive of serial profiles, instrument brands and data formats, and persists
 * profiles and user-defined formats to the XML file at TSCommon.FilePathProfiles. LoadArchive
 * rebuilds every list from scratch in a fixed order. First it seeds the brand list. Then it pulls
 * brands and instruments from plugin DLLs, sorts the brands and adds the built-in formats. Last,
 * inside one try block, it reads user formats and profiles from the XML. SaveArchive writes a
 * fresh document and then calls LoadArchive, so UpdateProfile, NewUserFormat and DeleteUserFormat
 * all end with a full reload that replaces every list instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Gestione della lista dei profili e della versione finale del profilo caricato
    /// Il profilo corrente è salvato anche nelle settings
    /// </summary>
    class TSArchiveMng
    {
        /// <summary>
        /// User formats: the built-in ones flagged IsDefault plus those read from the XML;
        /// SaveStrumenti writes back only the entries without IsDefault.
        /// </summary>
        private List<TSStrumento> m_cStrumentiUtente = new List<TSStrumento>();
        /// <summary>
        /// Fixed instruments: the two built-in brand-specific formats and whatever the plugin DLLs
        /// return; nothing here is written to the XML.
        /// </summary>
        private List<TSStrumento> m_cStrumenti = new List<TSStrumento>();
        /// <summary>
        /// Maps exported type name to Type for the DLL being scanned in LoadDll; it is replaced
        /// with a new dictionary for each DLL file, so afterwards it holds only the last file's
        /// matching types, or stays null if the folder has no DLLs.
        /// </summary>
        private Dictionary<string, Type> m_cNameTypeDict = null;

        #region Get/Set
        /// <summary>
        /// Null until LoadArchive runs; the profile name generator in TSProfile reads this list, so
        /// LoadArchive must have run before a new profile is created.
        /// </summary>
        private List<TSProfile> m_cProfiles = null;
        public List<TSProfile> Profiles
        {
            get { return m_cProfiles; }
            set { m_cProfiles = value; }
        }

        private List<TSStrumento> m_cMarche = null;
        public List<TSStrumento> Marche
        {
            get { return m_cMarche; }
            set { m_cMarche = value; }
        }

        /// <summary>
        /// Builds a new list on every read, fixed instruments first and then user formats, so
        /// adding to or removing from the result does not change the archive.
        /// </summary>
        public List<TSStrumento> Strumenti
        {
            get
            {
                List<TSStrumento> cList = new List<TSStrumento>();
                cList.AddRange(m_cStrumenti);
                cList.AddRange(m_cStrumentiUtente);
                return cList;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy: changes made through it are in memory only
        /// until the next SaveArchive, and a reload replaces the list instance.
        /// </summary>
        public List<TSStrumento> GetStrumentiFormatoUtente()
        {
            return m_cStrumentiUtente;
        }
        #endregion

        #region Archive
        /// <summary>
        /// Order matters: brands are seeded before LoadDll so plugin brands can be checked against
        /// them, sorting happens after all brands are in, and built-in formats are added before the
        /// XML ones so they come first in the user list.
        /// </summary>
        public void LoadArchive()
        {
            Program.log.Info("Starting LoadArchive() ...");
            m_cProfiles = new List<TSProfile>();
            m_cStrumenti = new List<TSStrumento>();
            m_cStrumentiUtente = new List<TSStrumento>();
            m_cMarche = new List<TSStrumento>();

            // When no archive exists yet but the default archive file does, copy it so the
            // defaults become the editable archive.
            if (!File.Exists(TSCommon.FilePathProfiles) && File.Exists(TSCommon.FilePathDefaultProfiles))
            {
                File.Copy(TSCommon.FilePathDefaultProfiles, TSCommon.FilePathProfiles);
            }

            LoadMarche();

            LoadDll();

            // Sorts by Nome with string.CompareTo, which is culture-sensitive; the seeded entry is
            // sorted together with plugin brands rather than kept first.
            m_cMarche.Sort(delegate(TSStrumento cMarca1, TSStrumento cMarca2) { return cMarca1.Nome.CompareTo(cMarca2.Nome); });

            LoadStrumentiDefault();
            // Without a file the archive holds no profiles and only the built-in formats.
            if (File.Exists(TSCommon.FilePathProfiles))
            {
                try
                {
                    // Any exception from Load or from the conversions in the two readers lands in
                    // the catch below, for example a non-numeric Id.
                    XmlDocument cXmlDocument = new XmlDocument();
                    cXmlDocument.Load(TSCommon.FilePathProfiles);
                    LoadStrumentiUtente(cXmlDocument);
                    LoadProfiles(cXmlDocument);
                }
                catch(Exception ex)
                {
                    Program.log.Info("LoadArchive() error: " + ex.ToString());
                    // Recovery discards every profile and every XML-read user format, keeping only
                    // the IsDefault ones. It copies the bad file to a .bak, overwriting an older
                    // backup, then deletes it, so the next LoadArchive copies the default archive
                    // again when one exists.
                    m_cProfiles = new List<TSProfile>();
                    m_cStrumentiUtente.RemoveAll(delegate(TSStrumento cStrumento) { return !cStrumento.IsDefault; });
                    File.Copy(TSCommon.FilePathProfiles, TSCommon.FilePathProfiles + ".bak", true);
                    File.Delete(TSCommon.FilePathProfiles);
                }
            }
            Program.log.Info("Completed LoadArchive()");
        }

        #region Importa Marche
        /// <summary>
        /// Lettura delle marche strumenti
        /// </summary>
        private void LoadMarche()
        {
            Program.log.Info("Starting LoadMarche() ...");
            m_cMarche = new List<TSStrumento>();
            // Seeds the list with the single entry built from "Generale" and "0"; GetMarcheFromDll
            // later skips any plugin brand whose CodiceMarca is already present here.
            m_cMarche.Add(new TSStrumento("Generale", "0"));
            Program.log.Info("Completed LoadMarche()");
        }

        /// <summary>
        /// Writes one Marca element per brand, with Id and Nome children, under a Marche element
        /// appended to rootNode.
        /// </summary>
        private void SaveMarche(XmlDocument cXmlDocument, XmlElement rootNode)
        {
                // MARCHE
                XmlElement marcheXmlElement = cXmlDocument.CreateElement("Marche");
                rootNode.AppendChild(marcheXmlElement);

                foreach (TSStrumento cMarca in m_cMarche)
                {
                    // MARCA
                    XmlElement marcaXmlElement = cXmlDocument.CreateElement("Marca");
                    marcheXmlElement.AppendChild(marcaXmlElement);
                    AddXmlNode(cXmlDocument, marcaXmlElement, "Id", cMarca.CodiceMarca);
                    AddXmlNode(cXmlDocument, marcaXmlElement, "Nome", cMarca.Nome);
                }
        }
        #endregion

        #region Profili
        /// <summary>
        /// Caricamento dei profili salvati.
        /// </summary>
        /// <param name="cXmlDocument"></param>
        private void LoadProfiles(XmlDocument cXmlDocument)
        {
            m_cProfiles = new List<TSProfile>();
            // The absolute XPath with // matches Profilo elements at any depth below Archivi and
            // Profili, in document order.
            foreach (XmlNode cXmlNode in cXmlDocument.DocumentElement.SelectNodes("//Archivi//Profili//Profilo"))
            {
                // false skips Id and name generation; both come from the child elements below.
                TSProfile cProfile = new TSProfile(false);
                m_cProfiles.Add(cProfile);
                // Brand and type codes are only collected during the scan and resolved after all
                // children are read, since child order is not fixed.
                string csCodiceMarca = "";
                string csCodiceStrumento = "";

                foreach (XmlNode cXmlNodeChild in cXmlNode.ChildNodes)
                {
                    if (cXmlNodeChild.Name == "Id")
                    {
                        // Convert.ToInt64 throws FormatException on empty or non-numeric text,
                        // which makes LoadArchive discard the whole file.
                        cProfile.Id = Convert.ToInt64(cXmlNodeChild.InnerText);
                    }
                    if (cXmlNodeChild.Name == "Nome")
                    {
                        cProfile.Name = cXmlNodeChild.InnerText;
                    }
                    else if (cXmlNodeChild.Name == "MarcaStrumento")
                    {
                        csCodiceMarca = cXmlNodeChild.InnerText;
                    }
                    else if (cXmlNodeChild.Name == "TipologiaStrumento")
                    {
                        csCodiceStrumento = cXmlNodeChild.InnerText;
                    }
                    else if (cXmlNodeChild.Name == "BitStop")
                    {
                        // Enums are stored as their integer values, the same casts SaveProfiles
                        // uses; the cast itself does not check that the number is a defined
                        // member.
                        cProfile.SerialSettings.StopBits = (TSStopBits)Convert.ToInt32(cXmlNodeChild.InnerText);
                    }
                    else if (cXmlNodeChild.Name == "Velocita")
                    {
                        cProfile.SerialSettings.BaudRate = Convert.ToInt32(cXmlNodeChild.InnerText);
                    }
                    else if (cXmlNodeChild.Name == "Parita")
                    {
                        cProfile.SerialSettings.Parity = (TSParity)Convert.ToInt32(cXmlNodeChild.InnerText);
                    }
                    else if (cXmlNodeChild.Name == "Lunghezza")
                    {
                        cProfile.SerialSettings.DataBits = Convert.ToInt32(cXmlNodeChild.InnerText);
                    }
                    else if (cXmlNodeChild.Name == "NomePorta")
                    {
                        cProfile.SerialSettings.PortName = cXmlNodeChild.InnerText;
                    }
                }
                // If the lookup fails the profile keeps the empty TSStrumento created by its field
                // initializer.
                TSStrumento cStrumento;
                if (TSStrumentiMng.GetStrumento(csCodiceMarca, csCodiceStrumento, out cStrumento))
                {
                    cProfile.Strumento = cStrumento;
                }
            }
        }

        /// <summary>
        /// Child order mirrors what LoadProfiles accepts; Strumento must be non-null because its
        /// codes are read directly.
        /// </summary>
        private void SaveProfiles(XmlDocument cXmlDocument, XmlElement rootNode)
        {
                // PROFILI
                XmlElement profilesXmlElement = cXmlDocument.CreateElement("Profili");
                rootNode.AppendChild(profilesXmlElement);

                foreach (TSProfile cProfile in m_cProfiles)
                {
                    // PROFILO
                    XmlElement profileXmlElement = cXmlDocument.CreateElement("Profilo");
                    profilesXmlElement.AppendChild(profileXmlElement);
                    AddXmlNode(cXmlDocument, profileXmlElement, "Id", cProfile.Id.ToString());
                    AddXmlNode(cXmlDocument, profileXmlElement, "Nome", cProfile.Name);
                    AddXmlNode(cXmlDocument, profileXmlElement, "MarcaStrumento", cProfile.Strumento.CodiceMarca);
                    AddXmlNode(cXmlDocument, profileXmlElement, "TipologiaStrumento", cProfile.Strumento.CodiceStrumento);
                    AddXmlNode(cXmlDocument, profileXmlElement, "BitStop", ((int)cProfile.SerialSettings.StopBits).ToString());
                    AddXmlNode(cXmlDocument, profileXmlElement, "Velocita", cProfile.SerialSettings.BaudRate.ToString());
                    AddXmlNode(cXmlDocument, profileXmlElement, "Parita", ((int)cProfile.SerialSettings.Parity).ToString());
                    AddXmlNode(cXmlDocument, profileXmlElement, "Lunghezza", cProfile.SerialSettings.DataBits.ToString());
                    AddXmlNode(cXmlDocument, profileXmlElement, "NomePorta", cProfile.SerialSettings.PortName);
                }
        }

        /// <summary>
        /// Salvataggio dei profili
        /// </summary>
        public void SaveArchive()
        {
            // Only profiles and non-default user formats are written; the previous file is
            // overwritten in full.
            XmlDocument cXmlDocument = new XmlDocument();
            XmlDeclaration cXmlDeclaration = cXmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);

            // ARCHIVI
            XmlElement rootNode = cXmlDocument.CreateElement("Archivi");
            // DocumentElement is still null here, so InsertBefore appends the declaration as the
            // first child, ahead of the root appended next.
            cXmlDocument.InsertBefore(cXmlDeclaration, cXmlDocument.DocumentElement);
            cXmlDocument.AppendChild(rootNode);

            SaveProfiles(cXmlDocument, rootNode);
            SaveStrumenti(cXmlDocument, rootNode);

            cXmlDocument.Save(TSCommon.FilePathProfiles);
            // The reload re-parses the file just written, so the in-memory lists match its
            // content; references to the old lists become stale.
            LoadArchive();
        }

        /// <summary>
        /// Stores the chosen profile as flat values in application settings, with enums as ints,
        /// and saves them at once; the XML archive is not touched.
        /// </summary>
        public void SaveProfileCorrente(TSProfile cProfile)
        {
            Interfaces.Properties.Settings.Default.g_nIdProfilo = cProfile.Id;
            Interfaces.Properties.Settings.Default.g_csNomeProfilo = cProfile.Name;
            Interfaces.Properties.Settings.Default.g_csMarcaStrumento = cProfile.Strumento.CodiceMarca;
            Interfaces.Properties.Settings.Default.g_csTipoStrumento = cProfile.Strumento.CodiceStrumento;
            Interfaces.Properties.Settings.Default.g_csPortName = cProfile.SerialSettings.PortName;
            Interfaces.Properties.Settings.Default.g_nVelocita = cProfile.SerialSettings.BaudRate;
            Interfaces.Properties.Settings.Default.g_nBitStop = (int)cProfile.SerialSettings.StopBits;
            Interfaces.Properties.Settings.Default.g_nLunghezza = cProfile.SerialSettings.DataBits;
            Interfaces.Properties.Settings.Default.g_nParita = (int)cProfile.SerialSettings.Parity;
            Interfaces.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Replaces the first profile with the same Id and saves; when no Id matches it returns
        /// false and nothing is saved.
        /// </summary>
        public bool UpdateProfile(TSProfile cProfile)
        {
            for (int nIdx = 0; nIdx < m_cProfiles.Count; nIdx++)
            {
                if (m_cProfiles[nIdx].Id == cProfile.Id)
                {
                    m_cProfiles[nIdx] = cProfile;
                    SaveArchive();
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Creates an element with no prefix and no namespace holding csValue as a text node; when
        /// the document is saved, characters such as &lt; and &amp; in the text are escaped.
        /// </summary>
        private XmlElement AddXmlNode(XmlDocument cXmlDocument, XmlElement cNode, string csParam, string csValue)
        {
            XmlElement codiceMarcaXmlElement = cXmlDocument.CreateElement("", csParam, "");
            XmlText codiceMarcaXmlText = cXmlDocument.CreateTextNode(csValue);
            codiceMarcaXmlElement.AppendChild(codiceMarcaXmlText);
            cNode.AppendChild(codiceMarcaXmlElement);
            return codiceMarcaXmlElement;
        }
        #endregion

        #region StrumenMng
        /// <summary>
        /// Filters the combined Strumenti list by exact, case-sensitive brand code; returns a new
        /// list, empty when nothing matches.
        /// </summary>
        public List<TSStrumento> GetStrumentiByMarca(string csCodiceMarca)
        {
            List<TSStrumento> cList = new List<TSStrumento>();
            foreach(TSStrumento cStrumento in Strumenti)
            {
                if (cStrumento.CodiceMarca == csCodiceMarca)
                {
                    cList.Add(cStrumento);
                }
            }
            return cList;
        }

        /// <summary>
        /// Fixed list, in display order, of the columns a GPS user format may use.
        /// </summary>
        public List<TSGPSUserFormatColumn> GetGPSUserFormatColumns()
        {
            return new List<TSGPSUserFormatColumn>() { TSGPSUserFormatColumn.Nome, 
                TSGPSUserFormatColumn.LatitudineDec, TSGPSUserFormatColumn.LatitudineSess, 
                TSGPSUserFormatColumn.LongitudineDec, TSGPSUserFormatColumn.LongitudineSess, 
                TSGPSUserFormatColumn.Altitudine, TSGPSUserFormatColumn.EstGauss, TSGPSUserFormatColumn.NordGauss, 
                TSGPSUserFormatColumn.EstUTM, TSGPSUserFormatColumn.NordUTM, 
                TSGPSUserFormatColumn.XCatersiane, TSGPSUserFormatColumn.YCatersiane, TSGPSUserFormatColumn.ZCatersiane, 
                TSGPSUserFormatColumn.HAntenna, 
                TSGPSUserFormatColumn.Commento, TSGPSUserFormatColumn.Tipologia, 
                TSGPSUserFormatColumn.GDOP, TSGPSUserFormatColumn.PDOP, TSGPSUserFormatColumn.Altro};
        }

        /// <summary>
        /// Fixed list of the columns a non-GPS user format may use.
        /// </summary>
        public List<TSUserFormatColumn> GetUserFormatColumns()
        {
            return new List<TSUserFormatColumn>() { TSUserFormatColumn.Nome, TSUserFormatColumn.Est, TSUserFormatColumn.Nord,
                TSUserFormatColumn.Quota, TSUserFormatColumn.Commento, TSUserFormatColumn.Altro };
        }

        /// <summary>
        /// After the save and reload, the list holds a re-parsed copy rather than cUserFormat
        /// itself; a format flagged IsDefault is not written and so disappears on reload.
        /// </summary>
        public void NewUserFormat(TSStrumento cUserFormat)
        {
            if (m_cStrumentiUtente == null)
                m_cStrumentiUtente = new List<TSStrumento>();

            m_cStrumentiUtente.Add(cUserFormat);
            SaveArchive();
        }

        /// <summary>
        /// Remove matches by Equals; if nothing matches, the list is unchanged but the archive is
        /// still saved and reloaded.
        /// </summary>
        public void DeleteUserFormat(TSStrumento cUserFormat)
        {
            if (m_cStrumentiUtente == null)
                return;

            m_cStrumentiUtente.Remove(cUserFormat);
            SaveArchive();
        }

        #region Archive
        /// <summary>
        /// IsDefault formats are skipped because LoadStrumentiDefault recreates them on every load.
        /// </summary>
        private void SaveStrumenti(XmlDocument cXmlDocument, XmlElement rootNode)
        {
            XmlElement cSerialDriversXmlElement = cXmlDocument.CreateElement("Strumenti");
            rootNode.AppendChild(cSerialDriversXmlElement);

            foreach (TSStrumento cStrumento in m_cStrumentiUtente)
            {
                if (!cStrumento.IsDefault)
                {
                    XmlElement strumentoXmlElement = cXmlDocument.CreateElement("Strumento");
                    cSerialDriversXmlElement.AppendChild(strumentoXmlElement);

                    AddXmlNode(cXmlDocument, strumentoXmlElement, "Id", cStrumento.CodiceStrumento);
                    AddXmlNode(cXmlDocument, strumentoXmlElement, "Nome", cStrumento.Nome);
                    AddXmlNode(cXmlDocument, strumentoXmlElement, "CodiceMarca", cStrumento.CodiceMarca.ToString());
                    AddXmlNode(cXmlDocument, strumentoXmlElement, "DataFormat", ((int)cStrumento.DataFormat).ToString());
                    AddXmlNode(cXmlDocument, strumentoXmlElement, "CommunicationType", ((int)cStrumento.CommunicationType).ToString());
                    AddXmlNode(cXmlDocument, strumentoXmlElement, "Estensione", cStrumento.ExtensionFile);
                    // A lone space is saved as the token "$$" and turned back at load, because
                    // XmlDocument.Load drops whitespace-only text by default; for example,
                    // separator " " is written as "$$" and read back as " ".
                    string csSeparator = cStrumento.Separator;
                    if (csSeparator == " ")
                        csSeparator = "$$";
                    AddXmlNode(cXmlDocument, strumentoXmlElement, "Separatore", csSeparator);
                    
                    // Columns and ColumnsGPS are exclusive: a non-empty ColumnsList wins and the
                    // GPS list is then not written.
                    if (cStrumento.ColumnsList != null && cStrumento.ColumnsList.Count > 0)
                    {
                        XmlElement cColumnsElement = cXmlDocument.CreateElement("Columns");
                        strumentoXmlElement.AppendChild(cColumnsElement);
                        foreach (TSUserFormatColumn cColumn in cStrumento.ColumnsList)
                        {
                            AddXmlNode(cXmlDocument, cColumnsElement, "Column", ((int)cColumn).ToString());
                        }
                    }
                    else if (cStrumento.ColumnsGPSList != null && cStrumento.ColumnsGPSList.Count > 0)
                    {
                        XmlElement cColumnsElement = cXmlDocument.CreateElement("ColumnsGPS");
                        strumentoXmlElement.AppendChild(cColumnsElement);
                        foreach (TSGPSUserFormatColumn cColumn in cStrumento.ColumnsGPSList)
                        {
                            AddXmlNode(cXmlDocument, cColumnsElement, "Column", ((int)cColumn).ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lettura degli strumenti utente salvati.
        /// </summary>
        /// <param name="cXmlDocument"></param>
        private void LoadStrumentiUtente(XmlDocument cXmlDocument)
        {
            foreach (XmlNode cXmlNode in cXmlDocument.DocumentElement.SelectNodes("//Archivi//Strumenti//Strumento"))
            {
                // The entry is added before its fields are read, so a failure midway still leaves
                // it in the list until LoadArchive's catch prunes it.
                TSStrumento cStrumento = new TSStrumento();
                m_cStrumentiUtente.Add(cStrumento);
                
                foreach (XmlNode cXmlNodeChild in cXmlNode.ChildNodes)
                {
                    if (cXmlNodeChild.Name == "Id")
                    {
                        cStrumento.CodiceStrumento = cXmlNodeChild.InnerText;
                    }
                    else if (cXmlNodeChild.Name == "CodiceMarca")
                    {
                        cStrumento.CodiceMarca = cXmlNodeChild.InnerText;
                    }
                    else if (cXmlNodeChild.Name == "DataFormat")
                    {
                        cStrumento.DataFormat = (TSDataFormat)Convert.ToInt32(cXmlNodeChild.InnerText);
                    }
                    else if (cXmlNodeChild.Name == "CommunicationType")
                    {
                        cStrumento.CommunicationType = (TSCommunicationType)Convert.ToInt32(cXmlNodeChild.InnerText);
                    }
                    else if (cXmlNodeChild.Name == "Nome")
                    {
                        cStrumento.Nome = cXmlNodeChild.InnerText;
                    }
                    else if (cXmlNodeChild.Name == "Estensione")
                    {
                        cStrumento.ExtensionFile = cXmlNodeChild.InnerText;
                    }
                    else if (cXmlNodeChild.Name == "Separatore")
                    {
                        // Reverses the "$$" substitution made in SaveStrumenti.
                        string csSeparator = cXmlNodeChild.InnerText;
                        if (csSeparator == "$$")
                            csSeparator = " ";
                        cStrumento.Separator = csSeparator;
                    }
                    else if (cXmlNodeChild.Name == "Columns")
                    {
                        // Each child's text is parsed as an int and cast; child element names are
                        // not checked.
                        cStrumento.ColumnsList = new List<TSUserFormatColumn>();
                        foreach (XmlNode cXmlColumn in cXmlNodeChild.ChildNodes)
                        {
                            TSUserFormatColumn cColumn = (TSUserFormatColumn)Convert.ToInt32(cXmlColumn.InnerText);
                            cStrumento.ColumnsList.Add(cColumn);
                        }
                    }
                    else if (cXmlNodeChild.Name == "ColumnsGPS")
                    {
                        cStrumento.ColumnsGPSList = new List<TSGPSUserFormatColumn>();
                        // IsGPS is not stored in the XML; it is inferred from the presence of a
                        // ColumnsGPS element.
                        cStrumento.IsGPS = true;
                        foreach (XmlNode cXmlColumn in cXmlNodeChild.ChildNodes)
                        {
                            TSGPSUserFormatColumn cColumn = (TSGPSUserFormatColumn)Convert.ToInt32(cXmlColumn.InnerText);
                            cStrumento.ColumnsGPSList.Add(cColumn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Caricamento degli strumenti predefiniti
        /// </summary>
        private void LoadStrumentiDefault()
        {
            Program.log.Info("Starting LoadStrumentiDefault() ...");
            TSStrumento cStrumento = new TSStrumento("PENZC (separatore virgola)", "0", "1", TSDataFormat.USERFORMAT, 0, ".txt", false, false);
            cStrumento.IsDefault = true;
            cStrumento.Separator = ",";
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Nome);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Est);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Nord);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Quota);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Commento);
            m_cStrumentiUtente.Add(cStrumento);

            cStrumento = new TSStrumento("PENZC (separatore punto e virgola)", "0", "2", TSDataFormat.USERFORMAT, 0, ".txt", false, false);
            cStrumento.IsDefault = true;
            cStrumento.Separator = ";";
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Nome);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Est);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Nord);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Quota);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Commento);
            m_cStrumentiUtente.Add(cStrumento);

            cStrumento = new TSStrumento("PENZC (separatore spazio)", "0", "3", TSDataFormat.USERFORMAT, 0, ".txt", false, false);
            cStrumento.IsDefault = true;
            cStrumento.Separator = " ";
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Nome);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Est);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Nord);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Quota);
            cStrumento.ColumnsList.Add(TSUserFormatColumn.Commento);
            m_cStrumentiUtente.Add(cStrumento);

            cStrumento = new TSStrumento("GPS (P,Lat,Long,Q,HAnt,C,T)", "0", "4", TSDataFormat.USERFORMAT, 0, ".txt", false, false);
            cStrumento.IsDefault = true;
            cStrumento.IsGPS = true;
            cStrumento.Separator = ",";
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Nome);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.LatitudineSess);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.LongitudineSess);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altitudine);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.HAntenna);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Commento);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Tipologia);
            m_cStrumentiUtente.Add(cStrumento);

            cStrumento = new TSStrumento("GPS Formato UNV", "0", "FORMATO_UNV", TSDataFormat.FORMATO_UNV, 0, ".unv", false, false);
            cStrumento.IsDefault = true;
            cStrumento.IsGPS = true;
            m_cStrumentiUtente.Add(cStrumento);

            cStrumento = new TSStrumento("PREGEO", "0", "FORMATO_PREGEO", TSDataFormat.FORMATO_PREGEO, 0, ".dat", false, false);
            cStrumento.IsDefault = true;
            cStrumento.IsGPS = false;
            m_cStrumentiUtente.Add(cStrumento);

            cStrumento = new TSStrumento("GPS IperPro", "TOPCON", "TOPCON_IPERPRO", TSDataFormat.USERFORMAT, 0, ".txt", false, false);
            cStrumento.IsDefault = true;
            cStrumento.IsGPS = true;
            cStrumento.Separator = ",";
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Nome);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Commento);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.LatitudineSess);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.LongitudineSess);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altitudine);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.HAntenna);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Tipologia);
            m_cStrumenti.Add(cStrumento);

            // Column lists are positional: the fifteen entries give each field's place in a line,
            // so LatitudineSess is the fifth field and Commento the last.
            cStrumento = new TSStrumento("GPS V9", "TRIMBLE_KEYTOP", "TRIMBLE_V9CSV", TSDataFormat.USERFORMAT, 0, ".csv", false, false);
            cStrumento.IsDefault = true;
            cStrumento.IsGPS = true;
            cStrumento.Separator = ",";
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Nome);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.LatitudineSess);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.LongitudineSess);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altitudine);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.HAntenna);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Altro);
            cStrumento.ColumnsGPSList.Add(TSGPSUserFormatColumn.Commento);
            m_cStrumenti.Add(cStrumento);
            Program.log.Info("Completed LoadStrumentiDefault()");
        }
        #endregion

        /// <summary>
        /// Directory.GetFiles throws if the folder is missing, and LoadArchive calls this outside
        /// its try block.
        /// </summary>
        private void LoadDll()
        {
            Program.log.Info("Starting LoadDll() ...");
            string[] dlls = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");

            foreach (string dllPath in dlls)
            {
                m_cNameTypeDict = new Dictionary<string, Type>();

                Assembly objAssembly = Assembly.LoadFrom(dllPath);
                Type[] types = objAssembly.GetExportedTypes();
                foreach (Type type in types)
                {
                    // Matches by interface name, ignoring case.
                    if (type.GetInterface("IUserInterface", true) != null)
                    {
                        Console.WriteLine("Found Type: {0}", type.Name);
                        // Dictionary.Add throws ArgumentException if two exported types of one DLL
                        // share the same Name.
                        m_cNameTypeDict.Add(type.Name, type);
                    }
                }

                // Brands and instruments are read only from a type named exactly IStrumentiMng.
                if (m_cNameTypeDict.ContainsKey("IStrumentiMng"))
                {
                    GetMarcheFromDll("IStrumentiMng");
                    GetStrumentiFromDll("IStrumentiMng");
                }
            }
            Program.log.Info("Completed LoadDll()");
        }

        /// <summary>
        /// InvokeMember with CreateInstance builds a new instance through its parameterless
        /// constructor, public or not; only brands whose CodiceMarca is not yet listed are added,
        /// so duplicates across DLLs are skipped.
        /// </summary>
        private void GetMarcheFromDll(string typeName)
        {
            if (m_cNameTypeDict.Count == 0)
                return;
            
            IUserInterface cInterfaccia = (IUserInterface)m_cNameTypeDict[typeName].InvokeMember(null, BindingFlags.DeclaredOnly |
                                                          BindingFlags.Public | BindingFlags.NonPublic |
                                                          BindingFlags.Instance | BindingFlags.CreateInstance,
                                                          null, null, null);
            List<IStrumento> cMarche = cInterfaccia.GetMarche();
            foreach (IStrumento cStrumento in cMarche)
            {
                if (!ExistMarca(cStrumento.CodiceMarca))
                {
                    TSStrumento cMarca = new TSStrumento(cStrumento);
                    m_cMarche.Add(cMarca);
                }
            }
        }

        private bool ExistMarca(string csCodeMarca)
        {
            foreach (TSStrumento cMarca in m_cMarche)
            {
                if (cMarca.CodiceMarca == csCodeMarca)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a second, separate instance; its instruments are appended without any duplicate
        /// check.
        /// </summary>
        private void GetStrumentiFromDll(string typeName)
        {
            if (m_cNameTypeDict.Count == 0)
                return;
            
            IUserInterface cInterfaccia = (IUserInterface)m_cNameTypeDict[typeName].InvokeMember(null, BindingFlags.DeclaredOnly |
                                                          BindingFlags.Public | BindingFlags.NonPublic |
                                                          BindingFlags.Instance | BindingFlags.CreateInstance,
                                                          null, null, null);
            List<IStrumento> cStrumenti = cInterfaccia.GetStrumenti();
            foreach (IStrumento cStrumento2 in cStrumenti)
            {
                TSStrumento cStrumento = new TSStrumento(cStrumento2);
                m_cStrumenti.Add(cStrumento);
            }
        }
        #endregion
    }

}
