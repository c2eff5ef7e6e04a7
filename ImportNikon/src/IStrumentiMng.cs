/*
 * Converts surveying-instrument data for several model and file variants: serial handshakes to
 * list and download jobs, parsers that turn downloaded or file text into a field book of stations
 * holding observed points, a parser of coordinate files into a point list, and a coordinate writer
 * to the port or to a string. ExtractDataByDataType, ReadDataFromStation and
 * StartReadDataFromStation dispatch on the format or link type, and unknown types return
 * TYPENOTFOUND. Several parsers reuse a station already in the list through FindStazione. The one
 * field, m_csBuff, carries a partial line between ReadDataNikon750 polls, so two downloads polled
 * on one instance would share it.
 */
using System;
using System.Collections.Generic;
using Interfaces;

namespace ImportNikon
{
    public class IStrumentiMng : IUserInterface
    {
        /// <summary>
        /// Collects the printable characters of the line being received during a ReadDataNikon750
        /// download. It survives between calls, is emptied when the first one-character chunk
        /// arrives in state 0, and is emptied again after every line-end or stop character.
        /// </summary>
        string m_csBuff = string.Empty;

        #region METODI PER IL COMANDO

        public void SetFileName(string csFile)
        {            
        }

        public string GetName()
        {        
            return "Strumenti Nikon";
        }

        public List<IStrumento> GetMarche()
        {
            List<IStrumento> cMarche = new List<IStrumento>();
            IStrumento cMarca = new IStrumento("NIKON", "Nikon");
            cMarche.Add(cMarca);

            return cMarche;
        }

        /// <summary>
        /// Builds a new descriptor list on each call. Some entries share settings: the NKN entry
        /// reuses the RAW format and link type, so both file kinds go through ExtractDataNikonRaw.
        /// The CTS entry shares the NIKONDTM720 link type, and the .PRE entry shares the NIKON750
        /// link type while parsing with ExtractDataNikonPre.
        /// </summary>
        public List<IStrumento> GetStrumenti()                
        {
            List<IStrumento> cListaStrumenti = new List<IStrumento>();

            IStrumento cStrumento = new IStrumento("NIKONDTM330GEO", "NIKON", "Nikon DTM 330 - Formato GEO", ".geo", TSDataFormat.NIKONDTM330GEO, TSCommunicationType.NIKONDTM330GEO, true, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKON500", "NIKON", "Nikon DTM 500 - Registra", ".txt", TSDataFormat.NIKON500REG, TSCommunicationType.NIKON500_REGISTRA, true, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKON720", "NIKON", "Nikon DTM 720", ".dtm", TSDataFormat.NIKONDTM720, TSCommunicationType.NIKONDTM720, true, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKON720CTS", "NIKON", "Nikon DTM 720 - Formato CTS", ".cts", TSDataFormat.NIKONDTM720_CTS, TSCommunicationType.NIKONDTM720, true, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKON720GEO", "NIKON", "Nikon 720 - Formato GEO", ".geo", TSDataFormat.NIKON720GEO, TSCommunicationType.NIKON720GEO, true, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKON750", "NIKON", "Nikon DTM 750", ".txt", TSDataFormat.NIKONDTM_REG, TSCommunicationType.NIKON750, true, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKONRAW", "NIKON", "Nikon Formato RAW", ".raw", TSDataFormat.NIKONRAW, TSCommunicationType.NIKONRAW, false, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKONRAWCOORD", "NIKON", "Nikon Formato RAW Coordinate", ".raw", TSDataFormat.NIKONRAWCOORD, TSCommunicationType.NIKONRAW, false, true, false); 
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKONNKN", "NIKON", "Nikon Formato NKN", ".nkn", TSDataFormat.NIKONRAW, TSCommunicationType.NIKONRAW, false, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKONNIVO", "NIKON", "Nikon Nivo 5C", ".raw", TSDataFormat.NIKON_NIVO_5C, TSCommunicationType.NIKON_NIVO_5C, false, false, false);
            cListaStrumenti.Add(cStrumento);

            cStrumento = new IStrumento("NIKON", "NIKON", "Nikon .PRE", ".pre", TSDataFormat.NIKON_PRE, TSCommunicationType.NIKON750, true, false, false);
            cListaStrumenti.Add(cStrumento);

            return cListaStrumenti;
        }

        /// <summary>
        /// Only the two register-style link types send a request. The command text differs per
        /// type, is converted to bytes by TSUtil and is written in one call. Any other type returns
        /// TYPENOTFOUND without touching the port, and nStato is neither read nor changed.
        /// </summary>
        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, ref int nStato)
        {
            switch (cType)
            {
                case TSCommunicationType.NIKON750:
                case TSCommunicationType.NIKON500_REGISTRA:
                    {
                        string csResponse = string.Empty;
                        if (cType == TSCommunicationType.NIKON750)
                        {
                            csResponse += " " + '-' + '\x1f' + 'E' + '\x1f' + '1' + '\x1f' + '1' + " " + '-' + '\x1f' + 'V' + " " + '-';
                        }
                        else if (cType == TSCommunicationType.NIKON500_REGISTRA)
                        {
                            csResponse += "\x1f" + 'E' + '\x1f' + '0' + '\x1f' + '1' + " " + '-';
                        }

                        byte[] csData = TSUtil.ConvertStringToBytes(csResponse);
                        cSerialPort.Write(csData,0, csData.Length);

                        return TSErrorCode.OK;
                    }
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Polled repeatedly while listing jobs. Each call appends the waiting bytes to csLineIn,
        /// which the caller keeps between calls, and returns READ_CONTINUE until the accumulated
        /// text holds one of the three job-file markers. Only NIKON750 is handled here, so a list
        /// request started for the 500 register type gets TYPENOTFOUND back.
        /// </summary>
        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue)
        {
            csValue = "";
                        
            if (cType != TSCommunicationType.NIKON750)
            {
                return TSErrorCode.TYPENOTFOUND;
            }

            // With nothing waiting the buffer has length 0 and Read returns 0, so the call ends
            // with NODATA and csLineIn is left as it was.
            int nBytesRead = cSerialPort.BytesToRead;
            byte[] cBuff = new byte[nBytesRead];

            if (cSerialPort.Read(cBuff, 0, nBytesRead) == 0) 
            {
                return TSErrorCode.NODATA; 
            }            

            csLineIn = csLineIn + TSUtil.ConvertBytesToString(cBuff);

            char csField = '\x1f';
            string csData = string.Empty;
            csData += " " + " ";
            if ((csLineIn.Contains(".PRE")) || (csLineIn.Contains(".PCP")) || (csLineIn.Contains(".P.R.E")))
            {
               if (cType == TSCommunicationType.NIKON750)
                {
                    // Every marker is at least four characters long, so once one is found,
                    // dropping the first two characters cannot run past the end. csValue receives
                    // the job text without those two leading characters.
                    csValue = csLineIn.Substring(2);
                }
                else
                {
                    csValue = csLineIn;
                }
               
                // csLineIn is trimmed the same way through the ref parameter, and the SendData
                // acknowledgement is written only after a marker has been found.
                csLineIn = csLineIn.Substring(2);
                csLineIn.Replace(csField.ToString(), "");
                SendData(cSerialPort);
                return TSErrorCode.OK;
            }
           
            return TSErrorCode.READ_CONTINUE;
        }

        /// <summary>
        /// Builds the download request for one job by appending single characters, writes it in one
        /// Write call and returns OK without waiting for an answer; the reply is read through
        /// ReadDataFromStation.
        /// </summary>
        private TSErrorCode StartReadDataNikon750(string csIdLavoro, System.IO.Ports.SerialPort cSerialPort)
        {
            string csResponse = string.Empty;
            char csCarattere;

            csCarattere = '\x1f'; csResponse += csCarattere.ToString(); 
            csCarattere = 'F'; csResponse += csCarattere.ToString();
            csCarattere = '\x1f'; csResponse += csCarattere.ToString();
            csCarattere = '1'; csResponse += csCarattere.ToString();
            csCarattere = ' '; csResponse += csCarattere.ToString();

            // A character derived from the job name length: code 36 plus the length minus 4, so a
            // 4-character name gives code 36 and a 6-character name gives 38.
            csCarattere = (char)(36 + (csIdLavoro.Length - 4)); csResponse += csCarattere.ToString();
            // Each character of the job name is preceded by the 0x1F separator, so a 6-character
            // name adds 12 characters to the request.
            for (int i = 0; i < csIdLavoro.Length; i++)
            {
                csCarattere = '\x1f';
                csResponse += csCarattere.ToString();
                csResponse += csIdLavoro[i];
            }
                         
            csCarattere = '\x1f'; csResponse += csCarattere.ToString();
            csCarattere = '2'; csResponse += csCarattere.ToString();
            csCarattere = ' '; csResponse += csCarattere.ToString();
            csCarattere = ' '; csResponse += csCarattere.ToString();
            csCarattere = ' '; csResponse += csCarattere.ToString();
            csCarattere = '-'; csResponse += csCarattere.ToString();

            csCarattere = '\x1f'; csResponse += csCarattere.ToString();
            csCarattere = 'V'; csResponse += csCarattere.ToString();
            csCarattere = ' '; csResponse += csCarattere.ToString();
            csCarattere = '-'; csResponse += csCarattere.ToString();

            byte[] csData = TSUtil.ConvertStringToBytes(csResponse);
            cSerialPort.Write(csData, 0, csData.Length);

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Same request shape for the 500 register link, but the job name is appended as one block,
        /// with no per-character separators and no length character.
        /// </summary>
        private TSErrorCode StartReadDataNikon500Reg(string csIdLavoro, System.IO.Ports.SerialPort cSerialPort)
        {
            string csData = ""; char cCarattere = '\0'; 
            cCarattere = ' '; csData += cCarattere; cCarattere = '-'; csData += cCarattere; cCarattere = '\x1f'; csData += cCarattere; cCarattere = 'F'; csData += cCarattere; cCarattere = '\x1f';  csData += cCarattere; cCarattere = '0'; csData += cCarattere; csData += csIdLavoro; cCarattere = '\x1f'; csData += cCarattere; cCarattere = '2'; csData += cCarattere; cCarattere = ' '; csData += cCarattere; cCarattere = ' '; csData += cCarattere; cCarattere = ' '; csData += cCarattere; cCarattere = '-'; csData += cCarattere; 

            byte[] cBuff = TSUtil.ConvertStringToBytes(csData);
            cSerialPort.Write(cBuff, 0, cBuff.Length);
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Routes by link type to the matching request builder. nStato and csProtocollo are not
        /// used, and other types return TYPENOTFOUND.
        /// </summary>
        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
        {
            if (cType == TSCommunicationType.NIKON750)
            {
                return StartReadDataNikon750(csIdLavoro, cSerialPort);
            }
            else if (cType == TSCommunicationType.NIKON500_REGISTRA)
            {
                return StartReadDataNikon500Reg(csIdLavoro, cSerialPort);
            }
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Called once per poll during a 750 download and driven by nStato, which the caller keeps.
        /// Only the first character of each chunk read is examined. In state 0, a one-character
        /// chunk triggers the SendData reply, moves to state 1 and empties m_csBuff. In state 1,
        /// each one-character chunk is answered with SendData2 and then processed below.
        /// </summary>
        public TSErrorCode ReadDataNikon750(TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";

            int nBytesRead = cSerialPort.BytesToRead;
            byte[] m_cBuff = new byte[nBytesRead];

            if (cSerialPort.Read(m_cBuff, 0, nBytesRead) == 0) 
            {
                return TSErrorCode.NODATA; 
            }            

            string csBuff = TSUtil.ConvertBytesToString(m_cBuff);

            int nLenBuff = csBuff.Length;
            char csFirstChar = csBuff[0];

            string csResponse = string.Empty;
            
            // A one-character chunk is the handshake case; longer chunks skip both replies and
            // have only their first character processed.
            if (nLenBuff == 1)
            {
                if (nStato == 0) 
                { 
                    SendData(cSerialPort); 
                    nStato = 1; 
                    m_csBuff = string.Empty; 
                    return TSErrorCode.OK; 
                }
                SendData2(cSerialPort);
            }
                        
            // 'l' and '@' close a line. They are tested before the printable range, although both
            // lie inside 32..122, so they are never stored. Example in state 1: chunks 'A', 'B',
            // 'C' and then 'l' leave m_csBuff as "ABC", and the fourth call returns csLineOut
            // "ABC\r\n".
            if ((csFirstChar == 'l') || (csFirstChar == '@'))
            {
                // A line of two characters or fewer is discarded without output; longer lines are
                // trimmed at the end and given a CRLF terminator.
                if (m_csBuff.Length > 2)
                {	                                   
                    m_csBuff = m_csBuff.TrimEnd();
                    m_csBuff += "\r\n";                    
                    csLineOut = m_csBuff;
                }
                m_csBuff = string.Empty;
                // '@' ends the download with STOP after flushing any pending line in the same
                // call.
                if (csFirstChar == '@') return TSErrorCode.STOP;
            }
            else if ( ((csFirstChar >= 32) && (csFirstChar <= 122)) || (csFirstChar == 124))
            {
					// Only codes 32..122 and '|' (124) are kept. Any other first character, such
					// as a control code, is dropped and the call still returns OK.
					m_csBuff += csFirstChar.ToString();
            }
            
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Accumulates received text in csDataCorr, which the caller owns, and steps nStato through
        /// two thresholds. Nothing here empties csDataCorr, so the counts include everything
        /// received since the caller last reset it. In state 0, eight or more characters move the
        /// state to 1 and send the SendData reply. In state 1, fifty or more characters are
        /// returned trimmed in csLineOut and answered with a carriage return. Below a threshold the
        /// result is READ_CONTINUE.
        /// </summary>
        public TSErrorCode ReadDataNikon500Reg(TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";
            string csBuffer = cSerialPort.ReadExisting();

            if (String.IsNullOrEmpty(csBuffer))
            {
                return TSErrorCode.NODATA;
            }

            csDataCorr = csDataCorr + csBuffer;
            
            // An '@' anywhere in the accumulated text ends the transfer before the state checks
            // run, so it wins even when a threshold is also reached.
            if (csDataCorr.Contains("@"))
            {
                SendData2(cSerialPort); 
                return TSErrorCode.STOP; 
            }
                        
            if (nStato == 0)
            {
                if (csDataCorr.Length >= 8)
                {
                    nStato++;
                    SendData(cSerialPort);
                    return TSErrorCode.OK;
                }   
            }
            else if (nStato == 1)
            {
                if (csDataCorr.Length >= 50)
                {
                    csLineOut =  csDataCorr.Trim();
                    SendData2(cSerialPort);
                    return TSErrorCode.OK;
                }
            }
            return TSErrorCode.READ_CONTINUE;
        }

        /// <summary>
        /// Only three link types have a reader here: NIKONRAW goes to ReadDataNikonRaw, and any
        /// other type returns TYPENOTFOUND with csLineOut empty.
        /// </summary>
        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";

            if (cType == TSCommunicationType.NIKON750)
            {
                return ReadDataNikon750 (cType, cSerialPort, ref nStato , out csLineOut, ref csDataCorr);
            }
            else if (cType == TSCommunicationType.NIKON500_REGISTRA)
            {
                return ReadDataNikon500Reg(cType, cSerialPort, ref nStato, out csLineOut,ref csDataCorr);       
            }
            else if (cType == TSCommunicationType.NIKONRAW)
            {
                return ReadDataNikonRaw(cType, cSerialPort, ref nStato, out csLineOut,ref csDataCorr);       
            }

            return TSErrorCode.TYPENOTFOUND;
        }

        
        /// <summary>
        /// Maps each file format to its parser; bCancelRTCMPoints is not used. Only
        /// ExtractDataNiko500Reg replaces cLibretto with a new list. Every other parser adds to the
        /// list passed in, so that list cannot be null, and stations already in it can be reused by
        /// the parsers that call FindStazione.
        /// </summary>
        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {

            if (cDataFormat == TSDataFormat.NIKONDTM_REG) // Nikon Dtm 750
            {
                return ExtraxtDataNikon750(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKON500REG) // Nikon Dtm 500
            {
                return ExtractDataNiko500Reg(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKONDTM720) // Nikon Dtm 720
            {
                return ExtractDataNikon720(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKONDTM720_CTS) // Nikon Dtm 720CTS
            {
                return ExtractDataNikon720Cts(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKONRAW) // Nikon Formato Raw
            {
                return ExtractDataNikonRaw(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKON_NIVO_5C) // Nikon Nivo 5C
            {
                return ExtractDataNikonRaw5C(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKON_PRE) // Nikon .PRE
            {
                return ExtractDataNikonPre(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKONDTM330GEO)// Geo DTM 330
            {
                return ExtraxtDataNikon330Geo(csDataIn, ref cLibretto);
            }
            else if (cDataFormat == TSDataFormat.NIKON720GEO)// Geo DTM 720
            {
                return ExtraxtDataNikon720Geo(csDataIn, ref cLibretto);
            }

            return TSErrorCode.TYPENOTFOUND;
        }

        private TSErrorCode ExtractDataNikon720(string csDataIn, ref List<TSObject> cLibretto)
        {
            string csBuff = string.Empty;
            TSStation cStazione = null; 
            TSPoint cPunto = null;
            int nCol = 0;
            bool bInStazione = false;

            // The split is on CRLF only, so text with bare LF line ends stays one line, matches no
            // marker and yields no records.
            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                       
            foreach(string csLine in csData)
            {
                csBuff = csLine;                
                if (String.IsNullOrEmpty(csBuff)) continue;

                if (csBuff == "@ST")
                {
                    cStazione = new TSStation();
                    cLibretto.Add(cStazione);
                    nCol = 0;
                    bInStazione = true;
                    continue;
                }                

                if (csBuff == "@SS") //Inizio Punto
                {
                    bInStazione = false;
                    nCol = 0;
                    if(cStazione != null)
                    {
                        cPunto = new TSPoint();                           
                        cStazione.ListaPunti.Add(cPunto);
                    }
                    continue;
                }
                else
                {
                    if (bInStazione == false) //Punto Rilevato
                    {                       
                        if (cPunto != null )
                        {
                            if (nCol == 1)
                            {
                                // Field 1 of a point block is the name with its first character
                                // dropped, so the line "_P12" yields "P12".
                                csBuff = csBuff.Substring(1);
                                cPunto.Nome = csBuff;
                            }
                            else if (nCol == 7)
                            {
                                // The prism height is divided by 1000, so "1550" becomes 1.55;
                                // fields 9, 10 and 11 are stored unscaled.
                                cPunto.HPrisma = TSUtil.ConvertToDouble(csBuff) / 1000d;
                            }
                            else if (nCol == 9)
                            {
                                cPunto.Angolo = TSUtil.ConvertToDouble(csBuff);
                            }
                            else if (nCol == 10)
                            {
                                cPunto.AngZenitale  = TSUtil.ConvertToDouble(csBuff);
                            }
                            else if (nCol == 11)
                            {
                                cPunto.DistInclinata  = TSUtil.ConvertToDouble(csBuff);
                            }
                           
                            nCol++;
                        }                          
                    }
                    else //Stazione
                    {
                        if (bInStazione == true) 
                        {
                            if (nCol == 1)
                            {
                                // Station fields use the same counter: field 1 is the name without
                                // its first character, field 5 is the instrument height divided by
                                // 1000, and other station fields are counted but not stored.
                                csBuff = csBuff.Substring(1);
                                cStazione.Nome = csBuff;
                            }
                            else if (nCol == 5)
                            {
                                cStazione.HStrumento = TSUtil.ConvertToDouble(csBuff) / 1000d;
                            }
                        }                   
                        nCol++;
                    }                     
                }
                
            }  
            
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Parses '|'-separated records. Tag "1" opens a station with its name in field 1, its
        /// comment in field 2 and instrument height 0; tag "2" adds a point to the current station.
        /// A new station is made only when there is none yet or the current one already has points,
        /// so consecutive "1" records with no points between them keep the first. Lines with other
        /// tags, empty lines included, are ignored.
        /// </summary>
        private TSErrorCode ExtractDataNikon720Cts(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string csLine = string.Empty;
            TSStation cStazione = null;

            for(int i = 0; i < csData.Length; i++)
            {
                string[] csData2 = csData[i].Split(new char[] { '|' });

                if(csData2[0] == "1")
                {
                    if(cStazione == null || cStazione.ListaPunti.Count != 0)
                    {
                        string csName = csData2[1];
                        string csCommento = csData2[2];

                        cStazione = new TSStation(csName, 0, csCommento);
                        cLibretto.Add(cStazione);
                    }
                }                    
                else if(csData2[0] == "2")
                {
                    if (cStazione != null)
                    {
                        string csNome = csData2[1];
                        double dHPrisma = TSUtil.ConvertToDouble(csData2[3]);
                        // No distance is read from this format. The constructor receives 0, the
                        // angle from field 2, this fixed 100.0 and the prism height from field 3,
                        // in that order.
                        double dDist = 100.0;
                        double dAngolo = TSUtil.ConvertToDouble(csData2[2]);
                        string csCommento = csData2[4];

                        TSPoint cPunto = new TSPoint(csNome, csCommento, 0, dAngolo, dDist, dHPrisma);

                        cStazione.ListaPunti.Add(cPunto);
                    }
                }
            }
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Same record layout and same new-station rule as the CTS parser, but the instrument
        /// height comes from field 3 of the station record and all point measures from fields 3 to
        /// 6. It starts from a fresh list, so whatever the caller passed in cLibretto is dropped.
        /// </summary>
        private TSErrorCode ExtractDataNiko500Reg(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string csLine = string.Empty;

            TSStation cStazione = null;

            for (int i = 0; i < csData.Length; i++)
            {
                string[] csData2 = csData[i].Split(new char[] { '|' });
                 
                if (csData2[0] == "1")
                {
                    if (cStazione == null || cStazione.ListaPunti.Count != 0)
                    {
                        string csName = csData2[1];
                        double dHStrumento = TSUtil.ConvertToDouble(csData2[3]);
                        string csCommento = csData2[2];

                        cStazione = new TSStation(csName, dHStrumento , csCommento);
                        cLibretto.Add(cStazione);
                    }
                }                                     
                else if (csData2[0] == "2")
                {
                    if (cStazione != null)
                    {
                        string csNome = csData2[1];
                        double dHPrisma = TSUtil.ConvertToDouble(csData2[6]);
                        double dDist = TSUtil.ConvertToDouble(csData2[5]);
                        double dAngolo = TSUtil.ConvertToDouble(csData2[4]);                        
                        double dAngV = TSUtil.ConvertToDouble(csData2[3]);
                        string csCommento = csData2[2];

                        // Example: "2|P5|cod|95.0|120.5|34.2|1.6" gives name P5, comment "cod",
                        // dAngV 95.0, angle 120.5, distance 34.2 and prism height 1.6.
                        TSPoint cPunto = new TSPoint(csNome, csCommento, dAngV, dAngolo, dDist, dHPrisma);

                        cStazione.ListaPunti.Add(cPunto);
                    }
                }
            }
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Records are separated by NUL characters instead of line breaks, and the first character
        /// of each record is removed before it is checked. Tag "1" needs at least four '|' fields
        /// and gives the station name (field 1) and instrument height (field 3). Tag "2" needs at
        /// least seven and reads fields 1 to 6 as name, dAngV, comment, horizontal angle, distance
        /// and prism height. Records with other tags or too few fields are skipped.
        /// </summary>
        private TSErrorCode ExtractDataNikonPre(string csDataIn, ref List<TSObject> cLibretto)
        // Il file in formato PRE contiene implicitamente dati su stazioni, punti e verifiche
        {
            string csDataLine = string.Empty;
            string csDato = string.Empty;
            string csNomeStazioneNewIdx = "";
            string csNomePuntoNewIdx = ""; // identifica il punto attuale della Stazione
            string csCommentoStaz = "";
            string csCommentoPunto = "";
            
            double dAngV = 0.0;
            double dAngO = 0.0;
            double dDist = 0.0;
            double dAltPrisma = 0.0;
            double dHStrum = 0.0; // Altezza strumento  
                        
            string[] csData = csDataIn.Split(new string[] { "\0" }, StringSplitOptions.None);
            TSStation cStazione = null;

            for (int i = 0; i < csData.Length; i++)
            {
                csDataLine = csData[i];
                csDataLine = csDataLine.Remove(0, 1);
                              
                if (String.IsNullOrEmpty(csDataLine)) continue;
                
                string[] csValore = csDataLine.Split(new char[] { '|' });

                if (csValore.Length == 0) continue;

                csDato = csValore[0];
                if ((csDato != "1") && (csDato != "2")) continue;

                if (csDato == "1") // Record di nuova stazione
                {
                    if (csValore.Length < 4) { continue; }

                    csNomeStazioneNewIdx = csValore[1];
                    csDato = csValore[3];
                    dHStrum = TSUtil.ConvertToDouble(csDato);

                    // A station name already in the list is reused, so its later points are
                    // appended to it and it keeps the height from its first record. Only a new
                    // station takes this record's height, with an empty comment.
                    TSStation cStaz = FindStazione(cLibretto, csNomeStazioneNewIdx);
                    if (cStaz != null)
                    {
                        cStazione = cStaz;
                    }
                    else
                    {
                        cStazione = new TSStation(csNomeStazioneNewIdx , csCommentoStaz);
                        cStazione.HStrumento = dHStrum;
                        cLibretto.Add(cStazione);
                    }
                }
                else if (csDato == "2") // Record rilievo di un punto
                {
                    if (csValore.Length < 7) continue;

                    csNomePuntoNewIdx = csValore[1];
                    csCommentoPunto = csValore[3];
                    
                    csDato = csValore[6];
                    dAltPrisma = TSUtil.ConvertToDouble(csDato);

                    csDato = csValore[4];
                    dAngO = TSUtil.ConvertToDouble(csDato);
                    
                    csDato = csValore[5];
                    dDist = TSUtil.ConvertToDouble(csDato);

                    csDato = csValore[2];
                    dAngV = TSUtil.ConvertToDouble(csDato);
                    
                    TSPoint cPunto = new TSPoint(csNomePuntoNewIdx, csCommentoPunto, dAngV, dAngO, dDist, dAltPrisma);      
                    
                    // Points always attach to the station chosen by the latest "1" record.
                    cStazione.ListaPunti.Add(cPunto);
                }
            }
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Reads comma-separated lines tagged OC, LS and SS. Every value field except the comments
        /// carries a two-character prefix that Remove(0, 2) strips, so "ab1.500" yields "1.500". OC
        /// selects or creates the station, LS supplies heights, and SS adds a point that takes the
        /// most recent prism height.
        /// </summary>
        private TSErrorCode ExtractDataNikonRaw5C(string csDataIn, ref List<TSObject> cLibretto)
        {
            string csDataLine = string.Empty;
            string csDato = string.Empty;
            string csNomeStazioneNewIdx = "";
            string csNomePuntoNewIdx = ""; // identifica il punto attuale della Stazione
            string csCommentoStaz = "";
            string csCommentoPunto = "";

            double dAngV = 0.0;
            double dAngO = 0.0;
            double dDist = 0.0;
            double dAltPrisma = 0.0;
            double dHStrum = 0.0; // Altezza strumento

            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            TSStation cStazione = null;
            bool bStazioneAggiunta = false;

            for (int i = 0; i < csData.Length; i++)
            {
                csDataLine = csData[i];

                if (String.IsNullOrEmpty(csDataLine)) continue;

                string[] csValore = csDataLine.Split(new char[] { ',' });

                if (csValore.Length == 0) continue;

                csDato = csValore[0]; 
                if ((csDato != "OC") && (csDato != "SS") && (csDato != "LS")) continue;

                if (csDato == "OC") // Record di nuova stazione
                {
                    if (csValore.Length < 6) { continue; }

                    // An OC line needs at least six fields. The name comes from field 1 without
                    // its prefix, and field 5 is the comment, which is used only when the station
                    // is new.
                    csNomeStazioneNewIdx = csValore[1]; csNomeStazioneNewIdx = csNomeStazioneNewIdx.Remove(0, 2);
                    csDato = csValore[5];
                    csCommentoStaz = csDato;
                    TSStation cStaz = FindStazione(cLibretto, csNomeStazioneNewIdx);
                    
                    if (cStaz != null)
                    {
                        cStazione = cStaz;
                    }
                    else
                    {
                        cStazione = new TSStation(csNomeStazioneNewIdx, csCommentoStaz);
                        cLibretto.Add(cStazione);
                    }
                    // Clearing the flag makes the next LS line the one that sets this station's
                    // instrument height.
                    bStazioneAggiunta = false;
                }
                else if (csDato == "LS")
                {
                    if(csValore.Length < 3) { continue; }

                    // The first LS line after an OC sets both the instrument height (field 1) and
                    // the prism height (field 2). Later LS lines for the same station change only
                    // the prism height, which then applies to the SS lines that follow.
                    if (!bStazioneAggiunta)
                    {
                        csDato = csValore[1]; csDato = csDato.Remove(0, 2);
                        dHStrum = TSUtil.ConvertToDouble(csDato);
                        csDato = csValore[2]; csDato = csDato.Remove(0, 2);
                        dAltPrisma = TSUtil.ConvertToDouble(csDato);
                        bStazioneAggiunta = true;
                        cStazione.HStrumento = dHStrum;
                    }
                    else
                    {
                        csDato = csValore[2]; csDato = csDato.Remove(0, 2);
                        dAltPrisma = TSUtil.ConvertToDouble(csDato);
                    }
                }
                else if (csDato == "SS") // Record rilievo di un punto
                {
                    if (csValore.Length < 7) continue;

                    csNomePuntoNewIdx = csValore[2]; csNomePuntoNewIdx = csNomePuntoNewIdx.Remove(0, 2);
                    csCommentoPunto = csValore[6];

                    // Field 3 is the distance, field 4 the horizontal angle and field 5 dAngV,
                    // each without its prefix; field 6 is the comment, kept as is.
                    csDato = csValore[3]; csDato = csDato.Remove(0, 2);
                    dDist = TSUtil.ConvertToDouble(csDato);
                    csDato = csValore[4]; csDato = csDato.Remove(0, 2);
                    dAngO = TSUtil.ConvertToDouble(csDato);
                    csDato = csValore[5]; csDato = csDato.Remove(0, 2);
                    dAngV = TSUtil.ConvertToDouble(csDato);

                    TSPoint cPunto = new TSPoint(csNomePuntoNewIdx, csCommentoPunto, dAltPrisma, dDist, dAngO, dAngV);

                    cStazione.ListaPunti.Add(cPunto);
                }
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Reads comma-separated lines. ST opens or reuses a station and needs at least six fields:
        /// name in 1, comment in 4, instrument height in 5. SS and F1 both add a point and need at
        /// least seven fields: name in 1, dAngV in 2, prism height in 3, horizontal angle in 4,
        /// distance in 5. Lines with other tags or too few fields are skipped.
        /// </summary>
        private TSErrorCode ExtractDataNikonRaw(string csDataIn, ref List<TSObject> cLibretto)
        {
            string csDataLine = string.Empty;
            string csDato = string.Empty;
            string csNomeStazioneNewIdx = "";
            string csNomePuntoNewIdx = ""; // identifica il punto attuale della Stazione
            string csCommentoStaz = "";
            string csCommentoPunto = "";

            double dAngV = 0.0;
            double dAngO = 0.0;
            double dDist = 0.0;
            double dAltPrisma = 0.0;
            double dHStrum = 0.0; // Altezza strumento  

            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            TSStation cStazione = null;

            for (int i = 0; i < csData.Length; i++)
            {
                csDataLine = csData[i];

                if (String.IsNullOrEmpty(csDataLine)) continue;

                string[] csValore = csDataLine.Split(new char[] { ',' });

                if (csValore.Length == 0) continue;

                csDato = csValore[0];
                if ((csDato != "SS") && (csDato != "ST") && (csDato != "F1")) continue;
                    
                if (csDato == "ST") // Record di nuova stazione
                {
                    if (csValore.Length < 6) { continue; }

                    csNomeStazioneNewIdx = csValore[1];                    
                    csCommentoStaz = csValore[4];
                    csDato = csValore[5];
                    dHStrum = TSUtil.ConvertToDouble(csDato);

                    TSStation cStaz = FindStazione(cLibretto, csNomeStazioneNewIdx); //ricerca Stazione
                    if (cStaz != null)
                    {
                        cStazione = cStaz;
                    }
                    else //nuova Stazione
                    {
                        cStazione = new TSStation(csNomeStazioneNewIdx, csCommentoStaz);
                        cStazione.HStrumento = dHStrum;
                        cLibretto.Add(cStazione);
                    }
                }                
                else if (csDato == "SS" || csDato == "F1") //Record rilievo di un punto
                {
                    if (csValore.Length < 7) continue;

                    csNomePuntoNewIdx = csValore[1];
                    // The point comment sits in field 7, so it is read only when the line has at
                    // least eight fields.
                    if(csValore.Length >= 8)
                        csCommentoPunto = csValore[7];
                    
                    csDato = csValore[4];
                    dAngO = TSUtil.ConvertToDouble(csDato);

                    csDato = csValore[5];
                    dDist = TSUtil.ConvertToDouble(csDato);

                    csDato = csValore[3];
                    dAltPrisma = TSUtil.ConvertToDouble(csDato);

                    csDato = csValore[2];
                    dAngV = TSUtil.ConvertToDouble(csDato);
                                       
                    TSPoint cPunto = new TSPoint(csNomePuntoNewIdx, csCommentoPunto, dAngV, dAngO, dDist, dAltPrisma);

                    cStazione.ListaPunti.Add(cPunto);
                }
            }
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Linear search for the first entry whose Nome equals the given name, using ordinary
        /// case-sensitive string comparison. It returns null when nothing matches, which tells the
        /// callers to create the station.
        /// </summary>
        private TSStation FindStazione(List<TSObject> cLibretto, string csStazioneName)
        {
            foreach(TSStation knownStation in cLibretto)
            {
                if(knownStation.Nome == csStazioneName)
                {
                    return (knownStation);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads '|' lines through GetTok. Tag "1" opens a station with its name from field 1 and
        /// its comment from field 2, and tag "2" builds a point from fields 1 to 6. As in the CTS
        /// parser, a "1" record makes a new station only when there is none or the current one has
        /// points. Stations here get instrument height 0.
        /// </summary>
        private TSErrorCode ExtraxtDataNikon750(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string csBuff = ""; 
            string csCommento = "";
            string csAngC;
            string csAngO;

            string csNome = "";
            string csCommentoSt = "";

            double dAngC = 0; //angolo Verticale
            double dHSt = 0; //altezza strumento
            double dAngO = 0;

            double dHPr = 0; //altezza prisma
            double dDistInc = 0; //Distanza inclinata

            TSStation cStaz = null;
            
            for(int i = 0; i < csData.Length; i++)
            {
                string csLine = csData[i];

                if(String.IsNullOrEmpty(csLine))
                    continue;

                // Field 0 is the record tag; lines with any other tag are ignored.
                csBuff = GetTok(csLine, 0);
                if (csBuff == "1") //Nuova Stazione
                {
                    if (cStaz == null || cStaz.ListaPunti.Count != 0)
                    {
                        csNome =GetTok(csLine, 1);                        
                        csCommentoSt = GetTok(csLine, 3);
                        csCommento = GetTok(csLine, 2);

                        cStaz = new TSStation(csNome,csCommento);
                        cStaz.HStrumento = dHSt;
                        cLibretto.Add(cStaz);
                    }
                }
                else if (csBuff == "2") //Nuovo Punto
                {
                    // GetTok returns an empty string for a missing field, so a short record still
                    // builds a point from whatever TSUtil.ConvertToDouble makes of an empty value.
                    // Fields: name 1, prism height 2, comment 3, horizontal angle 4, AngZenitale
                    // 5, slope distance 6.
                    csNome = GetTok(csLine, 1);
                    string csHPrisma = GetTok(csLine, 2);
                    csCommento = GetTok(csLine, 3);
                    csAngO = GetTok(csLine, 4);                    
                    csAngC = GetTok(csLine, 5);
                    string csdistanzaInc = GetTok(csLine, 6);

                    dAngO = TSUtil.ConvertToDouble(csAngO);
                    dHPr = TSUtil.ConvertToDouble(csHPrisma);
                    dAngC = TSUtil.ConvertToDouble(csAngC);
                    dDistInc = TSUtil.ConvertToDouble(csdistanzaInc);                    

                    // Points read before the first station record are parsed but not kept.
                    if (cStaz != null)
                    {
                        TSPoint cPunto = new TSPoint();
                        cPunto.Nome = csNome;
                        cPunto.Commento = csCommento;
                        cPunto.HPrisma = dHPr;                        
                        cPunto.Angolo = dAngO;
                        cPunto.AngZenitale = dAngC;
                        cPunto.DistInclinata = dDistInc;

                        cPunto.CalcInfoDisl();
                        
                        cStaz.ListaPunti.Add(cPunto);
                    }
                }
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Splits the whole line again on each call, so reading six fields splits it six times. A
        /// position past the last field gives an empty string: for "2|P1", position 3 returns "".
        /// </summary>
        private string GetTok(string csLine, int nPos)
        {
            string[] csData = csLine.Split(new char[] { '|' });

            if (csData.Length <= nPos)
                return "";

            return csData[nPos];
        }
        #endregion

        /// <summary>
        /// Only the coordinate RAW format is supported, and ImportNikonRawCoord fills the list.
        /// </summary>
        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            if (cDataFormat == TSDataFormat.NIKONRAWCOORD) // Nikon Data Coord
            {
                return ImportNikonRawCoord(csDataIn, ref cCoordinate);
            }
            
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Replaces cCoordinate with a new list and turns every CRLF line with at least seven comma
        /// fields into a point, whatever its first field holds. Field 1 is the name, fields 3 to 5
        /// are X, Y and Z, field 6 is the comment, and fields 0 and 2 are not used. Example:
        /// "XX,P7,,100.5,200.25,12.0,edge" yields point P7 at 100.5, 200.25, 12.0 with comment
        /// "edge".
        /// </summary>
        private TSErrorCode ImportNikonRawCoord(string csDataIn, ref List<TSPoint> cCoordinate)
        {
            cCoordinate = new List<TSPoint>();
            string[] cArrA = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            
            for (int i = 0; i < cArrA.Length; i++)
            {
                string csLine = cArrA[i];
                if (String.IsNullOrEmpty(csLine)) continue;

                string[] cArrCoordPunti = csLine.Split(new char[] { ',' });
                if (cArrCoordPunti.Length < 7) continue;
                string csNome = cArrCoordPunti[1];
                string csCommento = cArrCoordPunti[6];
                double Xf = TSUtil.ConvertToDouble(cArrCoordPunti[3]);
                double Yf = TSUtil.ConvertToDouble(cArrCoordPunti[4]);
                double Zf = TSUtil.ConvertToDouble(cArrCoordPunti[5]);
                
                TSPoint cPunto = new TSPoint(csNome, Xf, Yf, Zf, csCommento);

                cCoordinate.Add(cPunto);

            }
            return TSErrorCode.OK;
        }

        #region EXPORT
        /// <summary>
        /// Only the RAW link type exports. Each object is written as one CRLF line
        /// "name,X,Y,Z,comment", with coordinates to four decimals in the current culture's format,
        /// so 12.3 becomes "12.3000" where the separator is a point. The call returns STOP once
        /// every object has been sent; csNomeLav, m_nIdex and csDataCorr are not used.
        /// </summary>
        public TSErrorCode ExportDataToStation(TSCommunicationType cType, 
                                               System.IO.Ports.SerialPort cSerialPort,
                                               List<TSObject> cCoordinate,
                                               string csNomeLav,
                                               ref int m_nIdex, ref string csDataCorr)
        {
            if (TSCommunicationType.NIKONRAW == cType)
            {
                foreach (TSObject cObj in cCoordinate)
                {
                    string csNome = cObj.Nome;
                    string csCoordX = cObj.X.ToString("f4");
                    string csCoordY = cObj.Y.ToString("f4");
                    string csCoordZ = cObj.Z.ToString("f4");
                    string csCommento = cObj.Commento;

                    byte[] m_cResponse  = TSUtil.ConvertStringToBytes(csNome + "," + csCoordX + "," + csCoordY
                         + "," + csCoordZ + "," + csCommento + "\r\n");

                    cSerialPort.Write(m_cResponse,0, m_cResponse.Length);

                    // A one-second pause follows every line, so the call blocks its thread for
                    // about a second per object: 60 points take at least a minute.
                    System.Threading.Thread.Sleep(1000);
                }

                return TSErrorCode.STOP;
            }
            
            return TSErrorCode.TYPENOTFOUND;
        }
        
        /// <summary>
        /// Builds the same line format as ExportDataToStation, collected into one string instead of
        /// written to the port. An empty list yields an empty string with OK.
        /// </summary>
        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            csDataOut = "";
            if (cDataFormat == TSDataFormat.NIKONRAW) // Nikon Formato Raw
            {
                foreach (TSObject cObj in cCoordinate)
                {
                    string csNome = cObj.Nome;
                    string csCoordX = cObj.X.ToString("f4");
                    string csCoordY = cObj.Y.ToString("f4");
                    string csCoordZ = cObj.Z.ToString("f4");
                    string csCommento = cObj.Commento;

                    string csLineOut = csNome + "," + csCoordX + "," + csCoordY
                                          + "," + csCoordZ + "," + csCommento + "\r\n";

                    csDataOut = csDataOut + csLineOut;
                }

                return TSErrorCode.OK;
            }
            
            return TSErrorCode.TYPENOTFOUND;
        }

      
        #endregion

        #region PRIVATE METHOD

        /// <summary>
        /// Writes a two-character reply: a space and a hyphen. Any exception from Write is
        /// swallowed, and the method returns false on every path.
        /// </summary>
        private bool SendData(System.IO.Ports.SerialPort cSerialPort)
        {
            bool bErr = false;

            string csResponse2 = string.Empty;
            char csCarattere = '\x0000';

            csCarattere = ' '; csResponse2 += csCarattere.ToString();
            csCarattere = '-'; csResponse2 += csCarattere.ToString();

            byte[] cMessage = TSUtil.ConvertStringToBytes(csResponse2);

            try
            {                               
                cSerialPort.Write(cMessage, 0, cMessage.Length); 
            }
            catch
            { 
            }
            return bErr;
        }

        /// <summary>
        /// Writes a single carriage return as the reply, with the same swallowed exceptions and
        /// constant false result as SendData.
        /// </summary>
        private bool SendData2(System.IO.Ports.SerialPort cSerialPort)
        {
            bool bErr = false;
            char csCarattere = '\x0000';

            string csResponse2 = string.Empty;
            csCarattere = '\r'; csResponse2 += csCarattere.ToString();

            byte[] cMessage = TSUtil.ConvertStringToBytes(csResponse2);
            
            try
            {
                cSerialPort.Write(cMessage, 0, cMessage.Length);
            }
            catch
            { 
            }

            return bErr;
        }
        #endregion

        /// <summary>
        /// Reads comma-separated lines where each value has its own tag. A station is an St line
        /// immediately followed by hs; a point is a Pt line followed, in order, by hp, Az1, Zn1,
        /// Dt1 and Ip. The branches advance the loop index to consume those lines. If an expected
        /// tag is missing, the record is abandoned, and the line that broke the sequence, already
        /// consumed, is not read again as the start of a record.
        /// </summary>
        private TSErrorCode ExtraxtDataNikon330Geo(string csDataIn, ref List<TSObject> cLibretto)
        {
            string csLine = string.Empty;
            string csBuff = string.Empty;
            string csCommento = "";
            string csCommentoSt = "";

            string csNome = "";
            
            double dAngC = 0; //angolo Verticale
            double dHSt = 0; //altezza strumento
            double dAngO = 0;

            double dHPr = 0;             
            double dDistInc = 0; //Distanza inclinata
            
            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            TSStation cStaz = null;

            for (int i = 0; i < csData.Length; i++)
            {
                csLine = csData[i];

                if (String.IsNullOrEmpty(csLine))
                    continue;

                string[] parts_line = csLine.Split(new char[] { ',' });

                if (parts_line.Length == 0) continue;

                csBuff = parts_line[0];
                // Lines with other tags are skipped. An hs, hp, Az1, Zn1, Dt1 or Ip line reached
                // here outside a sequence passes this filter but matches no branch, so it is
                // ignored too.
                if (csBuff != "St" && csBuff != "hs" && csBuff != "Pt" && csBuff != "hp"
                    && csBuff != "Az1" && csBuff != "Zn1" && csBuff != "Dt1" && csBuff != "Ip")
                    continue;

                
                if(csBuff == "St")
                {
                    if (parts_line.Length < 2) continue;
                    csNome = parts_line[1];

                    // The index is advanced to read the line after St directly; the loop's own
                    // increment then moves past that line.
                    i++;
                    csLine = csData[i];
                    if (String.IsNullOrEmpty(csLine)) continue;
                    string[] parts_line_ref = csLine.Split(new char[] { ',' });
                    if(parts_line_ref.Length == 0) continue;

                    csBuff = parts_line_ref[0];
                    if (csBuff != "hs") continue;
                    if (parts_line_ref.Length < 2) continue;
                    dHSt = TSUtil.ConvertToDouble(parts_line_ref[1]);

                    // Stations are reused by name as in the other parsers; a new one takes the hs
                    // height and an empty comment.
                    TSStation cStazione = FindStazione(cLibretto, csNome);
                    if (cStazione != null) //Stazione Corrente gia presente nel Libretto
                    {
                        cStaz = cStazione;
                    }
                    else //Stazione Corrente non esiste, si crea
                    {
                        cStaz = new TSStation(csNome, csCommentoSt);
                        cStaz.HStrumento = dHSt;
                        cLibretto.Add(cStaz);
                    }
                    
                }
                else if (csBuff == "Pt")
                {
                    if (parts_line.Length < 2) continue;
                    csNome = parts_line[1];

                    i++;
                    csLine = csData[i];
                    if (String.IsNullOrEmpty(csLine)) continue;
                    string[] parts_line_hp = csLine.Split(new char[] { ',' });
                    if (parts_line_hp.Length == 0) continue;

                    csBuff = parts_line_hp[0];
                    if (csBuff != "hp") continue;
                    if (parts_line_hp.Length < 2) continue;
                    dHPr = TSUtil.ConvertToDouble(parts_line_hp[1]);

                    i++;
                    csLine = csData[i];
                    if (String.IsNullOrEmpty(csLine)) continue;
                    string[] parts_line_A = csLine.Split(new char[] { ',' });
                    if (parts_line_A.Length == 0) continue;

                    csBuff = parts_line_A[0];
                    if (csBuff != "Az1" ) continue;
                    if (parts_line_A.Length < 2) continue;
                    dAngO = TSUtil.ConvertToDouble(parts_line_A[1]);

                    i++;
                    csLine = csData[i];
                    if (String.IsNullOrEmpty(csLine)) continue;
                    string[] parts_line_z1 = csLine.Split(new char[] { ',' });
                    if (parts_line_z1.Length == 0) continue;

                    csBuff = parts_line_z1[0];
                    if (csBuff != "Zn1") continue;
                    if (parts_line_z1.Length < 2) continue;
                    dAngC = TSUtil.ConvertToDouble(parts_line_z1[1]);

                    i++;
                    csLine = csData[i];
                    if (String.IsNullOrEmpty(csLine)) continue;
                    string[] parts_line_dist = csLine.Split(new char[] { ',' });
                    if (parts_line_dist.Length == 0) continue;

                    csBuff = parts_line_dist[0];
                    if (csBuff != "Dt1") continue;
                    if (parts_line_dist.Length < 2) continue;
                    dDistInc = TSUtil.ConvertToDouble(parts_line_dist[1]);

                    i++;
                    csLine = csData[i];
                    if (String.IsNullOrEmpty(csLine)) continue;
                    string[] parts_line_ip = csLine.Split(new char[] { ',' });
                    if (parts_line_ip.Length == 0) continue;

                    csBuff = parts_line_ip[0];
                    if (csBuff != "Ip" ) continue;
                    if (parts_line_ip.Length < 2) continue;
                    csCommento = parts_line_ip[1];

                    // The constructor receives the prism height, horizontal angle, dAngC and slope
                    // distance, with the Ip value as the comment.
                    TSPoint cPunto = new TSPoint(csNome, csCommento, dHPr, dAngO, dAngC, dDistInc);

                    cStaz.ListaPunti.Add(cPunto);

                }

               
            }
            
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Reads '|' lines. Tag "1" needs at least three fields, gives the station name and
        /// instrument height, and reuses a station of the same name. Tag "2" needs at least seven
        /// fields: the point name in field 1, the prism height in field 2, fields 3 to 5 passed to
        /// the constructor in their order, and the comment in field 6. Other tags and short lines
        /// are skipped.
        /// </summary>
        private TSErrorCode ExtraxtDataNikon720Geo(string csDataIn, ref List<TSObject> cLibretto)
        {
            string csBuff = string.Empty;
            string csCommento = "";
            string csCommentoSt = "";

            string csNome = "";
            
            double dHSt = 0; //altezza strumento

            double dDist = 0; //Distanza
            double dZen = 0; //Distanza
            double dDistI = 0; //Distanza

            double dHPr = 0;

            TSStation cStaz = null;
            string[] csData = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            for (int i = 0; i < csData.Length; i++)
            {
                string csLine = csData[i];

                if (String.IsNullOrEmpty(csLine)) continue;
                string[] parts_line = csLine.Split(new char[] { '|' });

                if (parts_line.Length == 0) continue;

                csBuff = parts_line[0];

                if (csBuff == "1") //Nuova Stazione
                {
                    if (parts_line.Length < 3) continue;
                    csNome = parts_line[1];
                    dHSt =  TSUtil.ConvertToDouble(parts_line[2]);

                    TSStation cStazione = FindStazione(cLibretto, csNome);
                    if (cStazione != null)
                    {
                        cStaz = cStazione;
                    }
                    else
                    {
                        cStaz = new TSStation(csNome, csCommentoSt);
                        cStaz.HStrumento = dHSt;
                        cLibretto.Add(cStaz);
                    }
                }
                else if (csBuff == "2")
                {
                    if (parts_line.Length < 7) continue;
                    csNome = parts_line[1];
                    
                    dHPr = TSUtil.ConvertToDouble(parts_line[2]);
                    dDist = TSUtil.ConvertToDouble(parts_line[3]);
                    dDistI = TSUtil.ConvertToDouble(parts_line[4]);
                    dZen = TSUtil.ConvertToDouble(parts_line[5]);
                    csCommento = parts_line[6];

                    TSPoint cPunto = new TSPoint(csNome, csCommento, dHPr, dDist, dDistI, dZen);

                    cStaz.ListaPunti.Add(cPunto);
                }
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Accumulates text in csDataCorr across polls and copies the whole accumulation to
        /// csLineOut on every call. Once character code 3 followed by CRLF has arrived, the output
        /// has every character code 2 removed and csDataCorr is emptied for the next file. Both
        /// cases return OK, so the return code does not tell a finished file from a partial one;
        /// only the emptied csDataCorr does. nStato is not used.
        /// </summary>
        private TSErrorCode ReadDataNikonRaw(TSCommunicationType cType, System.IO.Ports.SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";
            string csBuffer = cSerialPort.ReadExisting();

            if (String.IsNullOrEmpty(csBuffer))
            {
                return TSErrorCode.NODATA;
            }

            csDataCorr = csDataCorr + csBuffer;

            string csEnd = "\x0003\r\n";
            
            csLineOut = csDataCorr;

            //Condizione di Fine File
            if (csDataCorr.Contains(csEnd))
            {
                csLineOut = csDataCorr;
                csDataCorr = "";
                
                string csNoSTX = '\x0002'.ToString();

                csLineOut = csLineOut.Replace(csNoSTX , "");
                return TSErrorCode.OK;
            }

                return TSErrorCode.OK; //Continua a leggere premendo successivo
        }
    }
}
