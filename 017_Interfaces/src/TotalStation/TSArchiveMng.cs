/*
 * Keeps the in-memory archive of connection profiles, instrument brands and instruments, and saves
 * profiles and user-defined formats to one XML file. LoadArchive must run first. It rebuilds every
 * list, seeds a default brand, pulls brands and instruments from plug-in assemblies found by
 * reflection, sorts both lists by name, and then reads user formats and profiles from the XML
 * file. UpdateProfile, NewUserFormat and DeleteUserFormat change memory and then rewrite the whole
 * file through SaveArchive; UpdateProfile does so only when an Id matches. Brands and plug-in
 * instruments stay in memory only, and the current profile is stored separately in application
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Interfaces;
using System.Reflection;
using System.IO;

namespace TotalStation
{
    class TSArchiveMng
    {
        /// <summary>
        /// Profiles read from the Profili section. This is null until LoadArchive runs, so
        /// UpdateProfile and SaveArchive need a load first.
        /// </summary>
        List<TSProfile> m_cProfiles;
        /// <summary>
        /// User-defined formats. These are the only instruments written back to the XML file, under
        /// Strumenti.
        /// </summary>
        List<TSStrumento> m_cStrumentiUtente = new List<TSStrumento>();
        /// <summary>
        /// Brands: the seeded "Generale" entry plus those reported by plug-in assemblies.
        /// SaveArchive does not write them.
        /// </summary>
        List<TSStrumento> m_cMarche;
        /// <summary>
        /// Instruments reported by plug-in assemblies, held only in memory.
        /// </summary>
        List<TSStrumento> m_cStrumenti = new List<TSStrumento>();
        /// <summary>
        /// Exported types of the assembly being scanned that implement IUserInterface, keyed by
        /// type name. It is replaced for each assembly, so after loading it holds only the last
        /// one's types.
        /// </summary>
        Dictionary<string, Type> m_cNameTypeDict;        

        public List<TSProfile> Profiles
        {
            get { return m_cProfiles; }
            set { m_cProfiles = value; }
        }

        public List<TSStrumento> Marche
        {
            get { return m_cMarche; }
            set { m_cMarche = value; }
        }

        /// <summary>
        /// Builds a fresh list on each call, with plug-in instruments first and user formats after.
        /// Adding to or removing from the result leaves the archive unchanged, but the items
        /// themselves are shared.
        /// </summary>
        public List<TSStrumento> Strumenti
        {
            get
            {
                List<TSStrumento> cStrumenti = new List<TSStrumento>();
                cStrumenti.AddRange(m_cStrumenti);
                cStrumenti.AddRange(m_cStrumentiUtente);
                return cStrumenti;
            }
        }

        public void LoadArchive()
        {
            // Every list is replaced, so a second call discards unsaved in-memory changes and
            // reloads from disk.
            m_cProfiles = new List<TSProfile>();
            m_cStrumenti = new List<TSStrumento>();
            m_cStrumentiUtente = new List<TSStrumento>();
            m_cMarche = new List<TSStrumento>();

            // Seeds the working file from the default file only when the working file is missing,
            // so an existing file is never overwritten. If neither file exists, no profiles or
            // user formats load.
            if (!File.Exists(TSCommon.FilePathProfiles) && File.Exists(TSCommon.FilePathDefaultProfiles))
                File.Copy(TSCommon.FilePathDefaultProfiles, TSCommon.FilePathProfiles);

            LoadMarche();
            LoadStrumenti();
            LoadDll();
            // Sorting runs after the plug-in load, so the seeded "Generale" brand lands in its
            // alphabetical place among plug-in brands rather than staying first. CompareTo is
            // culture-sensitive, and a null Nome would throw.
            m_cMarche.Sort(delegate(TSStrumento cMarca1, TSStrumento cMarca2) { return cMarca1.Nome.CompareTo(cMarca2.Nome); });
            m_cStrumenti.Sort(delegate(TSStrumento cMarca1, TSStrumento cMarca2) { return cMarca1.Nome.CompareTo(cMarca2.Nome); });

            // Profiles and user formats come only from the working file; if it is missing, both
            // lists stay empty.
            if (File.Exists(TSCommon.FilePathProfiles))
            {
                XmlDocument cProfilesXml = new XmlDocument();
                cProfilesXml.Load(TSCommon.FilePathProfiles);
                // Both readers share one parsed document, and user formats are filled in before
                // profiles are built.
                LoadStrumentiUtente(cProfilesXml);
                LoadProfiles(cProfilesXml);
            }
        }

        void LoadMarche()
        {
            // The brand list restarts with a single entry, named "Generale" with code "0".
            m_cMarche = new List<TSStrumento>();

            m_cMarche.Add(new TSStrumento("Generale", "0"));
        }

        /// <summary>
        /// Writes each brand as a Marca element with Id and Nome children under a Marche node
        /// appended to the given root.
        /// </summary>
        void SaveMarche(XmlDocument cXmlDocument, XmlElement rootNode)
        {
            XmlElement cNodeMarche = cXmlDocument.CreateElement("Marche");
            rootNode.AppendChild(cNodeMarche);

            foreach (TSStrumento cMarca in m_cMarche)
            {
                XmlElement cNodeMarca = cXmlDocument.CreateElement("Marca");
                cNodeMarche.AppendChild(cNodeMarca);
                AddXmlNode(cXmlDocument, cNodeMarca, "Id", cMarca.CodiceMarca);
                AddXmlNode(cXmlDocument, cNodeMarca, "Nome", cMarca.Nome);
            }
        }

        /// <summary>
        /// Rebuilds the profile list from every Profilo element under Profili. The descendant XPath
        /// also matches such elements nested deeper.
        /// </summary>
        void LoadProfiles(XmlDocument cXmlDocument)
        {
            m_cProfiles = new List<TSProfile>();

            XmlNodeList cNodeList = cXmlDocument.DocumentElement.SelectNodes("//Archivi//Profili//Profilo");
            foreach(XmlNode cProfile in cNodeList)
            {
                // The profile is added to the list before its fields are read, so a parse error
                // leaves a partly filled profile in the list.
                TSProfile cTSProfile = new TSProfile(false);
                m_cProfiles.Add(cTSProfile);
                string csMarca = "";
                string csTipo = "";

                XmlNodeList cProfileParamsNode = cProfile.ChildNodes;
                foreach (XmlNode nodeParam in cProfileParamsNode)
                {
                    // Child order does not matter, and unknown element names are ignored.
                    // Convert.ToInt64 and Convert.ToInt32 throw FormatException on non-numeric
                    // text such as an empty element. Stop bits and parity are stored as the
                    // integer values of their enums, matching SaveProfiles.
                    if(nodeParam.Name == "Id")
                        cTSProfile.Id = Convert.ToInt64(nodeParam.InnerText);
                    if (nodeParam.Name == "Nome")
                        cTSProfile.Name = nodeParam.InnerText;
                    else if (nodeParam.Name == "MarcaStrumento")
                        csMarca = nodeParam.InnerText;
                    else if (nodeParam.Name == "TipologiaStrumento")
                        csTipo = nodeParam.InnerText;
                    else if (nodeParam.Name == "BitStop")
                        cTSProfile.SerialSettings.StopBits = (TSStopBits)Convert.ToInt32(nodeParam.InnerText);
                    else if (nodeParam.Name == "Velocita")
                        cTSProfile.SerialSettings.BaudRate = Convert.ToInt32(nodeParam.InnerText);
                    else if (nodeParam.Name == "Parita")
                        cTSProfile.SerialSettings.Parity = (TSParity)Convert.ToInt32(nodeParam.InnerText);
                    else if (nodeParam.Name == "Lunghezza")
                        cTSProfile.SerialSettings.DataBits = Convert.ToInt32(nodeParam.InnerText);
                    else if (nodeParam.Name == "NomePorta")
                        cTSProfile.SerialSettings.PortName = nodeParam.InnerText;
                }

                TSStrumento cStrumentoTemp;

                // The instrument is looked up from the brand and type codes, which stay empty
                // strings when their elements are absent. When no match is found, the profile
                // keeps whatever Strumento the TSProfile constructor set.
                if (TSStrumentiMng.GetStrumento(csMarca, csTipo, out cStrumentoTemp))
                    cTSProfile.Strumento = cStrumentoTemp;
            }
        }

        /// <summary>
        /// Writes one Profilo per profile, using the same element names LoadProfiles reads. Each
        /// profile needs a non-null Strumento because its brand and instrument codes are read.
        /// </summary>
        void SaveProfiles(XmlDocument cXmlDocument, XmlElement rootNode)
        {
            XmlElement cProfiles = cXmlDocument.CreateElement("Profili");
            rootNode.AppendChild(cProfiles);

            foreach (TSProfile cProfile in m_cProfiles)
            {
                XmlElement cProfileNode = cXmlDocument.CreateElement("Profilo");
                cProfiles.AppendChild(cProfileNode);
                AddXmlNode(cXmlDocument, cProfileNode, "Id", cProfile.Id.ToString());
                AddXmlNode(cXmlDocument, cProfileNode, "Nome", cProfile.Name);
                AddXmlNode(cXmlDocument, cProfileNode, "MarcaStrumento", cProfile.Strumento.CodiceMarca);
                AddXmlNode(cXmlDocument, cProfileNode, "TipologiaStrumento", cProfile.Strumento.CodiceStrumento);
                AddXmlNode(cXmlDocument, cProfileNode, "BitStop", ((int)cProfile.SerialSettings.StopBits).ToString());
                AddXmlNode(cXmlDocument, cProfileNode, "Velocita", cProfile.SerialSettings.BaudRate.ToString());
                AddXmlNode(cXmlDocument, cProfileNode, "Parita", ((int)cProfile.SerialSettings.Parity).ToString());
                AddXmlNode(cXmlDocument, cProfileNode, "Lunghezza", cProfile.SerialSettings.DataBits.ToString());
                AddXmlNode(cXmlDocument, cProfileNode, "NomePorta", cProfile.SerialSettings.PortName);
            }
        }

        /// <summary>
        /// Builds a fresh document rather than editing the loaded one, so the saved file holds only
        /// the Profili and Strumenti sections.
        /// </summary>
        public void SaveArchive()
        {
            XmlDocument cXmlDocument = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = cXmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);

            XmlElement rootNode = cXmlDocument.CreateElement("Archivi");
            // DocumentElement is still null here, so InsertBefore appends the declaration as the
            // first child and the root follows it.
            cXmlDocument.InsertBefore(xmldecl, cXmlDocument.DocumentElement);            
            cXmlDocument.AppendChild(rootNode);

            SaveProfiles(cXmlDocument, rootNode);
            SaveStrumenti(cXmlDocument, rootNode);

            // Overwrites the working profiles file.
            cXmlDocument.Save(TSCommon.FilePathProfiles);
        }

        /// <summary>
        /// Stores the chosen profile as the current one in application settings, separate from the
        /// XML archive, and persists the settings with Save. The profile's Strumento must not be
        /// null.
        /// </summary>
        public void SaveProfileCorrente(TSProfile cProfile)
        {
            Properties.Settings.Default.g_nIdProfilo = cProfile.Id;
            Properties.Settings.Default.g_csNomeProfilo = cProfile.Name;
            Properties.Settings.Default.g_csMarcaStrumento = cProfile.Strumento.CodiceMarca;
            Properties.Settings.Default.g_csTipoStrumento = cProfile.Strumento.CodiceStrumento;
            Properties.Settings.Default.g_csPortName = cProfile.SerialSettings.PortName;
            Properties.Settings.Default.g_nVelocita = cProfile.SerialSettings.BaudRate;
            Properties.Settings.Default.g_nBitStop = (int)cProfile.SerialSettings.StopBits;
            Properties.Settings.Default.g_nLunghezza = cProfile.SerialSettings.DataBits;
            Properties.Settings.Default.g_nParita = (int)cProfile.SerialSettings.Parity;

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Replaces the first profile whose Id matches with the passed object, then rewrites the
        /// archive. It returns false without saving when no Id matches. Example: with Ids 1, 2 and
        /// 3 and an argument with Id 2, index 1 is replaced.
        /// </summary>
        public bool UpdateProfile(TSProfile cProfile)
        {
            for (int i = 0; i < m_cProfiles.Count; i++)
            {
                TSProfile cItem = m_cProfiles[i];
                if (cItem.Id == cProfile.Id)
                {
                    m_cProfiles[i] = cProfile;
                    SaveArchive();
              
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates the element with an empty prefix and namespace, gives it a single text child
        /// holding the value, appends it to the parent and returns it.
        /// </summary>
        XmlElement AddXmlNode(XmlDocument cXmlDocument, XmlElement cNode, string csParam, string csValue)
        {
            XmlElement cChildNode = cXmlDocument.CreateElement("", csParam, "");
            XmlText cChildValue = cXmlDocument.CreateTextNode(csValue);
            cChildNode.AppendChild(cChildValue);
            cNode.AppendChild(cChildNode);

            return cChildNode;
        }

        
        /// <summary>
        /// Filters the combined list from Strumenti by exact, case-sensitive brand code, keeping
        /// plug-in instruments ahead of user formats.
        /// </summary>
        public List<TSStrumento> GetStrumentiByMarca(string csCodiceMarca)
        {
            List<TSStrumento> cStrumentiByMarca = new List<TSStrumento>();
            List<TSStrumento> cStrList = Strumenti;
            foreach (TSStrumento cStrumento in cStrList)
            {
                if (cStrumento.CodiceMarca != csCodiceMarca)
                    continue;

                cStrumentiByMarca.Add(cStrumento);
            }

            return cStrumentiByMarca;
        }

        /// <summary>
        /// Keeps only instruments whose DataFormat converts to the integer -1, drawn from the
        /// combined list.
        /// </summary>
        public List<TSStrumento> GetStrumentiFormatoUtente()
        {
            List<TSStrumento> cStrumentiByMarca = new List<TSStrumento>();
            List<TSStrumento> cStrList = Strumenti;
            foreach (TSStrumento cStrumento in cStrList)
            {
                if ((int)cStrumento.DataFormat != -1)
                    continue;

                cStrumentiByMarca.Add(cStrumento);
            }

            return cStrumentiByMarca;
        }

        /// <summary>
        /// Returns a new list on each call, holding the six columns a user format can use in a
        /// fixed order.
        /// </summary>
        public List<TSUserFormatColumn> GetUserFormatColumns()
        {
            return new List<TSUserFormatColumn>()
            {
                TSUserFormatColumn.Nome,
                TSUserFormatColumn.Est,
                TSUserFormatColumn.Nord,
                TSUserFormatColumn.Quota,
                TSUserFormatColumn.Commento,
                TSUserFormatColumn.Altro,
            };
        }

        /// <summary>
        /// Adds the format and immediately rewrites the whole archive, profiles included.
        /// </summary>
        public void NewUserFormat(TSStrumento cUserFormat)
        {
            if (m_cStrumentiUtente == null)
                m_cStrumentiUtente = new List<TSStrumento>();

            m_cStrumentiUtente.Add(cUserFormat);
            SaveArchive();
        }

        /// <summary>
        /// Removes the first item equal to the argument, as List.Remove defines equality, and saves
        /// even when nothing was removed.
        /// </summary>
        public void DeleteUserFormat(TSStrumento cUserFormat)
        {
            if (m_cStrumentiUtente == null)
                return;

            m_cStrumentiUtente.Remove(cUserFormat);
            SaveArchive();
        }

        /// <summary>
        /// Only user formats are written; plug-in instruments are rebuilt from the assemblies on
        /// each load.
        /// </summary>
        void SaveStrumenti(XmlDocument cXmlDocument, XmlElement rootNode)
        {
            XmlElement cProfiles = cXmlDocument.CreateElement("Strumenti");
            rootNode.AppendChild(cProfiles);

            foreach (TSStrumento cFormat in m_cStrumentiUtente)
            {
                XmlElement cFormatNode = cXmlDocument.CreateElement("Strumento");
                cProfiles.AppendChild(cFormatNode);
                AddXmlNode(cXmlDocument, cFormatNode, "Id", cFormat.CodiceStrumento);
                AddXmlNode(cXmlDocument, cFormatNode, "Nome", cFormat.Nome);
                AddXmlNode(cXmlDocument, cFormatNode, "CodiceMarca", cFormat.CodiceMarca.ToString());
                AddXmlNode(cXmlDocument, cFormatNode, "DataFormat", ((int)cFormat.DataFormat).ToString());
                AddXmlNode(cXmlDocument, cFormatNode, "CommunicationType", ((int)cFormat.CommunicationType).ToString());
                AddXmlNode(cXmlDocument, cFormatNode, "Estensione", cFormat.ExtensionFile);
                AddXmlNode(cXmlDocument, cFormatNode, "Separatore", cFormat.Separator);

                // A null column list writes no Columns element, while an empty one writes an empty
                // element that loads back as an empty list. Each column is stored as its enum's
                // integer value.
                if (cFormat.ColumnsList != null)
                {
                    XmlElement cColumns = cXmlDocument.CreateElement("Columns");
                    cFormatNode.AppendChild(cColumns);

                    foreach (TSUserFormatColumn cColumn in cFormat.ColumnsList)
                    {
                        AddXmlNode(cXmlDocument, cColumns, "Column", ((int)cColumn).ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds user formats from every Strumento element under Strumenti, using the element
        /// names SaveStrumenti writes. Unknown children are ignored.
        /// </summary>
        void LoadStrumentiUtente(XmlDocument cXmlDocument)
        {
            m_cStrumentiUtente = new List<TSStrumento>();

            XmlNodeList cNodeList = cXmlDocument.DocumentElement.SelectNodes("//Archivi//Strumenti//Strumento");
            foreach (XmlNode cFormatNode in cNodeList)
            {
                TSStrumento cUserFormat = new TSStrumento();
                m_cStrumentiUtente.Add(cUserFormat);
                XmlNodeList cNodeItemList = cFormatNode.ChildNodes;
                foreach (XmlNode cNodeItem in cNodeItemList)
                {                    

                    if (cNodeItem.Name == "Id")
                        cUserFormat.CodiceStrumento = cNodeItem.InnerText;
                    else if (cNodeItem.Name == "CodiceMarca")
                        cUserFormat.CodiceMarca = cNodeItem.InnerText;
                    else if (cNodeItem.Name == "DataFormat")
                        cUserFormat.DataFormat = (TSDataFormat)Convert.ToInt32(cNodeItem.InnerText);
                    else if (cNodeItem.Name == "CommunicationType")
                        cUserFormat.CommunicationType = (TSCommunicationType)Convert.ToInt32(cNodeItem.InnerText);
                    else if (cNodeItem.Name == "Nome")
                        cUserFormat.Nome = cNodeItem.InnerText;
                    else if (cNodeItem.Name == "Estensione")
                        cUserFormat.ExtensionFile = cNodeItem.InnerText;
                    else if (cNodeItem.Name == "Separatore")
                        cUserFormat.Separator = cNodeItem.InnerText;                       
                    else if (cNodeItem.Name == "Columns")
                    {
                        // A Columns element always yields a list, even with no children; without
                        // one, ColumnsList keeps whatever the TSStrumento constructor set. Every
                        // child of Columns is read as a column whatever its name, and non-numeric
                        // text throws.
                        cUserFormat.ColumnsList = new List<TSUserFormatColumn>();
                        foreach(XmlNode cBColumnNode in cNodeItem.ChildNodes)
                        {
                            TSUserFormatColumn cColumn = (TSUserFormatColumn)Convert.ToInt32(cBColumnNode.InnerText);
                            cUserFormat.ColumnsList.Add(cColumn);
                        }
                    }
                }
            }
        }

        void LoadStrumenti()
        {
        }

        /// <summary>
        /// Loads each .dll in the import folder. Directory.GetFiles throws if the folder is
        /// missing, and Assembly.LoadFrom throws on a file that is not a valid assembly.
        /// </summary>
        void LoadDll()
        {
            string[] csImportLibrary = Directory.GetFiles(TSCommon.FolderPathDllImport, "*.dll");

            foreach (string csImportLibraryItem in csImportLibrary)
            {
                // Reset per assembly, so the IStrumentiMng lookup below sees only types from the
                // current file.
                m_cNameTypeDict = new Dictionary<string, Type>();
                Assembly cAssembly = Assembly.LoadFrom(csImportLibraryItem);

                foreach (Type cType in cAssembly.GetExportedTypes())
                {
                    // The interface is found by name, ignoring case, and only public types are
                    // scanned. Two matching types with the same name in one assembly would make
                    // Add throw.
                    if (cType.GetInterface("IUserInterface", true) != null)
                    {
                        Console.WriteLine("Found Type: {0}", cType.Name);
                        m_cNameTypeDict.Add(cType.Name, cType);
                    }
                }

                // Brands and instruments are read only from an assembly exporting a type named
                // IStrumentiMng that implements IUserInterface, and each of the two calls creates
                // its own instance.
                if (m_cNameTypeDict.ContainsKey("IStrumentiMng"))
                {
                    GetMarcheFromDll("IStrumentiMng");
                    GetStrumentiFromDll("IStrumentiMng");
                }
            }
        }

        /// <summary>
        /// Adds the brands reported by the named type only when their codes are not already
        /// present. The seeded code "0" and brands from earlier assemblies therefore win over later
        /// duplicates.
        /// </summary>
        void GetMarcheFromDll(String typeName)
        {
            if (m_cNameTypeDict.Count == 0)
                return;

            // InvokeMember with CreateInstance and null arguments runs the type's parameterless
            // constructor.
            IUserInterface Util = (IUserInterface)m_cNameTypeDict[typeName].InvokeMember(null, BindingFlags.DeclaredOnly |
                                                                                              BindingFlags.Public | BindingFlags.NonPublic |
                                                                                              BindingFlags.Instance | BindingFlags.CreateInstance, 
                                                                                              null, null, null); 
            List<IStrumento> cStrumenti = Util.GetMarche();
            foreach (IStrumento cStrumento in cStrumenti)
            {
                if (!ExistMarca(cStrumento.CodiceMarca))
                {
                    TSStrumento cTSStrumento = new TSStrumento(cStrumento);
                    m_cMarche.Add(cTSStrumento);
                }
            }
        }

        /// <summary>
        /// Linear search by brand code, using exact, case-sensitive comparison.
        /// </summary>
        bool ExistMarca(string csCodeMarca)
        {
            foreach (TSStrumento cStrumento in m_cMarche)
            {
                if (cStrumento.CodiceMarca == csCodeMarca)
                    return true;
            }

            return false;            
        }

        /// <summary>
        /// Unlike brands, instruments are added without a duplicate check, so an instrument
        /// reported by two assemblies appears twice.
        /// </summary>
        void GetStrumentiFromDll(String typeName)
        {
            if (m_cNameTypeDict.Count == 0)
                return;

            IUserInterface Util = (IUserInterface)m_cNameTypeDict[typeName].InvokeMember(null, BindingFlags.DeclaredOnly |
                                                                                              BindingFlags.Public | BindingFlags.NonPublic |
                                                                                              BindingFlags.Instance | BindingFlags.CreateInstance,
                                                                                              null, null, null);
            List<IStrumento> cStrumenti = Util.GetStrumenti();
            foreach (IStrumento cStrumento in cStrumenti)
            {
                TSStrumento cTSStrumento = new TSStrumento(cStrumento);
                m_cStrumenti.Add(cTSStrumento);
            }
        }
    }
}
