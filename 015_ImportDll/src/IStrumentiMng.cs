/*
 * Lists the Topcon and South instruments this module supports, runs serial-port downloads and
 * uploads for them, and parses downloaded text into stations with observed points or into
 * coordinate lists. Each catalogue entry pairs a TSDataFormat, which ExtractDataByDataType or
 * ExtractCoordinateByDataType map to a parser, with a TSCommunicationType, which picks the branch
 * in the serial methods. A download starts with StartReadDataFromStation sending ENQ.
 * ReadDataFromStation is then polled until it returns STOP, with the caller carrying partial text
 * between polls in csDataCorr. The class has no fields, so all state lives in the arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Interfaces;
using System.IO.Ports;
using System.Windows.Forms;

namespace ImportDll
{
    /// <summary>
    /// Has no instance fields. Every method works only on its arguments and the serial port it is
    /// handed, so one instance can serve several imports, provided each keeps its own csDataCorr
    /// buffer.
    /// </summary>
    public class IStrumentiMng : IUserInterface
    {
        /// <summary>
        /// Does nothing with the name. None of the parsers here read a file; they all receive the
        /// text already loaded into a string.
        /// </summary>
        public void SetFileName(string csFile)
        {

        }

        /// <summary>
        /// Fixed display label for this module, returned unchanged on every call.
        /// </summary>
        public string GetName()
        {
            return "Strumenti TopCon";
        }

        /// <summary>
        /// Each brand is built from a key and a display name. The key ("TOPCON" or "SOUTH") is the
        /// value that GetStrumenti repeats as the second argument of each model, which is how the
        /// models are grouped under a brand.
        /// </summary>
        public List<IStrumento> GetMarche()
        {
            List<IStrumento> cStruments = new List<IStrumento>();
            IStrumento cstrumento = new IStrumento("TOPCON", "TopCon");
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("SOUTH", "South");
            cStruments.Add(cstrumento);
            return cStruments;
        }

        /// <summary>
        /// Builds a new list on every call, so callers may change it freely. Each entry gives an
        /// id, the brand key from GetMarche, a display name, a file extension, the data format that
        /// selects a parser and the communication type that selects the serial protocol branch,
        /// followed by three flags. The middle flag is true only for the two entries whose formats
        /// are coordinate formats.
        /// </summary>
        public List<IStrumento> GetStrumenti()
        {
            List<IStrumento> cStruments = new List<IStrumento>();
            // The first two entries share the TOPCON_GPT parser but differ in protocol.
            // TOPCON_ACKNAK makes StartReadDataFromStation send ENQ followed by CR LF. DEFAULT has
            // no branch there, so it returns TYPENOTFOUND.
            IStrumento cstrumento = new IStrumento("TOPCON_GPT", "TOPCON", "Topcon GPT (Acknak)", ".mm2", TSDataFormat.TOPCON_GPT, TSCommunicationType.TOPCON_ACKNAK, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_MM2", "TOPCON", "Topcon GPT MM2", ".mm2", TSDataFormat.TOPCON_GPT, TSCommunicationType.DEFAULT, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_TXT", "TOPCON", "Topcon GPT TXT", ".txt", TSDataFormat.TOPCON_GPT_TXT, TSCommunicationType.DEFAULT, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_1000", "TOPCON", "Topcon GPT 1000/2000", ".mm2", TSDataFormat.TOPCON_GPT_1000_2000, TSCommunicationType.TOPCON_GPT_1000_2000, false, false, false);
            cStruments.Add(cstrumento);
            // GTS 221 uses the 1000/2000 serial protocol but has its own format.
            // ExtractDataByDataType routes that format to ExtractTopConGpt1000 with bIsGts221 set,
            // which divides the zenith by a further 10.
            cstrumento = new IStrumento("TOPCON_GTS_221", "TOPCON", "Topcon GTS 221", ".mm2", TSDataFormat.TOPCON_GTS_221, TSCommunicationType.TOPCON_GPT_1000_2000, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_3000", "TOPCON", "Topcon GPT 3000", ".mm2", TSDataFormat.TOPCON_GPT, TSCommunicationType.TOPCON_GPT_3000, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_3100", "TOPCON", "Topcon GPT 3100", ".txt", TSDataFormat.TOPCON_GPT_3100, TSCommunicationType.TOPCON_GPT_3100, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_3700", "TOPCON", "Topcon GPT 3700", ".mm2", TSDataFormat.TOPCON_GPT_3700, TSCommunicationType.TOPCON_GPT_3000, false, false, false);
            cStruments.Add(cstrumento);
            // GPT 3500 is parsed with the 1000/2000 parser but downloaded with the GPT 3000
            // protocol branch, whose end-of-block handling differs.
            cstrumento = new IStrumento("TOPCON_GPT_3500", "TOPCON", "Topcon GPT 3500", ".mm2", TSDataFormat.TOPCON_GPT_1000_2000, TSCommunicationType.TOPCON_GPT_3000, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_3005", "TOPCON", "Topcon GPT 3005", ".txt", TSDataFormat.TOPCON_GPT_3005, TSCommunicationType.TOPCON_GPT_3000, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GPT_6000", "TOPCON", "Topcon GPT 6000/8000", ".mm2", TSDataFormat.TOPCON_GPT_6000_8000, TSCommunicationType.TOPCON_GPT_6000_8000, false, false, false);
            cStruments.Add(cstrumento);
            cstrumento = new IStrumento("TOPCON_GTS", "TOPCON", "Topcon GTS (Acknak)", ".mm2", TSDataFormat.TOPCON_GPT_1000_2000, TSCommunicationType.TOPCON_ACKNAK, false, false, false);
            cStruments.Add(cstrumento);

            // The Memotop entries use the GS-separated MM2 line format. The plain one feeds
            // ExtractTopConMemotopMM2 through ExtractDataByDataType.
            cstrumento = new IStrumento("TOPCON_MEMOTOP_MM2", "TOPCON", "Topcon Memotop MM2 (Acknak)", ".mm2", TSDataFormat.TOPCON_MEMOTOP_MM2, TSCommunicationType.TOPCON_ACKNAK, false, false, false);
            cStruments.Add(cstrumento);
            // The coordinate variant sets the middle flag, and its format is handled by
            // ImportTopconMm2Coord through ExtractCoordinateByDataType, not by the station
            // parsers.
            cstrumento = new IStrumento("TOPCON_MEMOTOP_MM2", "TOPCON", "Topcon Memotop MM2 Coordinate", ".mm2", TSDataFormat.TOPCON_MEMOTOP_MM2_COORD, TSCommunicationType.TOPCON_ACKNAK, false, true, false);
            cStruments.Add(cstrumento);

            cstrumento = new IStrumento("TOPCON_GPT_COORD", "TOPCON", "Topcon GPT Coordinate", ".txt", TSDataFormat.TOPCON_GPT_COORD, TSCommunicationType.DEFAULT, false, false, false);
            cStruments.Add(cstrumento);

            cstrumento = new IStrumento("SOUTH_NTS", "SOUTH", "South NTS", ".txt", TSDataFormat.TOPCON_GPT_1000_2000, TSCommunicationType.SOUTH, false, false, false);
            cStruments.Add(cstrumento);

            // The second South coordinate entry. SOUTH_COORDINATE routes to ImportSouthCoord,
            // which reads x/y/z tokens and scales them by 1/1000.
            cstrumento = new IStrumento("SOUTH_NTS_COORD", "SOUTH", "South NTS (Coordinate)", ".txt", TSDataFormat.SOUTH_COORDINATE, TSCommunicationType.SOUTH, false, true, false);
            cStruments.Add(cstrumento);

            // The format routes to ImportSouthCoordCel, the line-based STN/SS/SD parser, while the
            // serial type is the GPT 6000/8000 one.
            cstrumento = new IStrumento("SOUTH_NTS_CEL", "SOUTH", "South NTS Cel", ".txt", TSDataFormat.SOUTH_NTS_CEL, TSCommunicationType.TOPCON_GPT_6000_8000, false, false, false);
            cStruments.Add(cstrumento);

            return cStruments;
        }
        /// <summary>
        /// Linear, case-sensitive scan on Nome. ImportSouthCoordCel calls it once per target line,
        /// so importing n targets under one station costs on the order of n² comparisons.
        /// </summary>
        private bool ExistPointName(List<TSPoint> cPoints, string csStazioneName)
        {
            foreach (TSPoint cpoint in cPoints)
            {
                if (cpoint.Nome == csStazioneName)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Job-list reading is not supported for any type; this always returns TYPENOTFOUND and
        /// leaves nStato untouched.
        /// </summary>
        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Same as StartReadLavoriFromStation. The out value is set to an empty string because the
        /// compiler requires every out parameter to be assigned before return.
        /// </summary>
        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue)
        {
            csValue = "";

            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Opens a download by writing one ENQ control byte (ASCII 5) to the port. It returns ERROR
        /// if SendData fails, after SendData has shown its message box, and NONE when the byte was
        /// written. nStato, csIdLavoro and csProtocollo are not read.
        /// </summary>
        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
        {
            if (cType == TSCommunicationType.TOPCON_ACKNAK || cType == TSCommunicationType.TOPCON_GPT_1000_2000 || cType == TSCommunicationType.TOPCON_GPT_3000)
            {
                string csMessage = "";
                // ENQ alone is the request for the 1000/2000 and 3000 protocols.
                csMessage += (char)5;
                if (cType == TSCommunicationType.TOPCON_ACKNAK)
                {
                    // Only the ACK/NAK variant terminates the request with CR LF.
                    csMessage += "\r\n";
                }
                if (!SendData(cSerialPort, csMessage))
                    return TSErrorCode.ERROR;

                return TSErrorCode.NONE;
            }
            else if (cType == TSCommunicationType.SOUTH) {
                string csMessage = "";
                csMessage += (char)5;
                if (!SendData(cSerialPort, csMessage))
                    return TSErrorCode.ERROR;

                return TSErrorCode.NONE;
            }

            // Any other type, such as DEFAULT, GPT_3100 or GPT_6000_8000, returns TYPENOTFOUND and
            // writes nothing.
            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Non-blocking poll of one step of a download. Each call appends whatever the port has
        /// buffered to csDataCorr, which the caller must keep between calls and start as empty. It
        /// returns NODATA when nothing arrived, READ_CONTINUE while a block is incomplete, NONE
        /// with a finished block in csLineOut, and STOP when the end-of-transmission mark is seen.
        /// An ACK byte is written after each finished block or end mark.
        /// </summary>
        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";

            // Block terminator is ETX CR LF and end of transmission is EOT CR LF. STX marks the
            // start of a block and is stripped from returned lines.
            const string csASCII = "\u0003\u000D\u000A";
            const string csASCIIEOT = "\u0004\u000D\u000A";
            const string csOK = "\u0002";

            if (cType == TSCommunicationType.TOPCON_GPT_1000_2000)
            {
                // ReadExisting returns at once with whatever is buffered. An empty result leaves
                // csDataCorr unchanged, so the next poll continues the same block.
                string s = cSerialPort.ReadExisting();
                if (string.IsNullOrEmpty(s))
                    return TSErrorCode.NODATA;

                csDataCorr += s;

                // The block test runs before the EOT test. If one buffer holds a block and the end
                // mark together, the whole accumulated text, including anything after the
                // terminator, is returned as one line and the EOT goes unnoticed.
                if (csDataCorr.Contains(csASCII))
                {
                    csLineOut = csDataCorr;
                    // Clearing the buffer here is what lets the next poll start a fresh block. The
                    // caller's csDataCorr is a ref parameter, so the reset is visible to it.
                    csDataCorr = "";

                    // Removes every STX character, not only a leading one. Example:
                    // "\x02P1,...\x03\r\n" comes back as "P1,...\x03\r\n", with the ETX CR LF
                    // still on the end.
                    csLineOut = csLineOut.Replace(csOK, "");
                    char csASKK = (char)6;
                    // Acknowledges with a bare ACK (ASCII 6). The return value of SendData is
                    // ignored, so a failed write still reports NONE.
                    SendData(cSerialPort, csASKK.ToString());

                    return TSErrorCode.NONE;
                }
                else if (csDataCorr.Contains(csASCIIEOT))
                {
                    // On STOP the buffer is not cleared. A caller that reuses csDataCorr for
                    // another download must reset it itself.
                    csLineOut = "";

                    char csASKK = (char)6;
                    SendData(cSerialPort, csASKK.ToString());

                    return TSErrorCode.STOP;
                }
                else
                    return TSErrorCode.READ_CONTINUE;
            }
            else if (cType == TSCommunicationType.TOPCON_GPT_3000)
            {
                // GPT 3000 protocol. Blocks end at a bare ETX with no CR LF requirement, and every
                // block, the last included, is acknowledged with ACK CR LF.
                string s = cSerialPort.ReadExisting();

                if (string.IsNullOrEmpty(s))
                    return TSErrorCode.NODATA;

                csDataCorr += s;

                char cEND = (char)3;
                // Until an ETX arrives, the text just keeps accumulating in csDataCorr.
                if (!csDataCorr.Contains(cEND.ToString()))
                    return TSErrorCode.READ_CONTINUE;

                bool bIsExecute = false;
                // A buffer ending in two spaces, four characters and ETX is treated as the final
                // block. Example: "XX  ABCD\x03" has length 9, with spaces at indexes 2 and 3
                // (length − 7 and length − 6) and ETX last, so bIsExecute becomes true. Buffers
                // shorter than 7 characters never qualify.
                int nLonhgthData = csDataCorr.Length;
                if (nLonhgthData >= 7)
                {
                    if (csDataCorr[nLonhgthData - 6] == ' ' && csDataCorr[nLonhgthData - 7] == ' ' && csDataCorr.EndsWith(cEND.ToString()))
                        bIsExecute = true;
                }

                csLineOut = csLineOut.Replace(cEND.ToString(), "");
                // The returned line is the whole buffer, with its ETX still present.
                csLineOut = csDataCorr;

                csDataCorr = "";
                cEND = (char)6;
                // This branch answers with ACK followed by CR LF, unlike the bare ACK of the other
                // branches. The acknowledgement is sent before the stop test, so the final block
                // is acknowledged too.
                SendData(cSerialPort, cEND.ToString() + "\r\n");
                cEND = (char)4;

                // A block consisting exactly of EOT CR LF also ends the download. In both stop
                // cases csLineOut is emptied, so the final block's text is not returned.
                string csEOT = cEND.ToString() + "\r\n";
                if (csLineOut == csEOT || bIsExecute)
                {
                    csLineOut = "";
                    return TSErrorCode.STOP;
                }
                return TSErrorCode.NONE;
            }
            else if (cType == TSCommunicationType.TOPCON_GPT_3100 || cType == TSCommunicationType.SOUTH)
            {
                // GPT 3100 and South share the 1000/2000 logic: wait for ETX CR LF, strip STX,
                // answer with a bare ACK, and stop on EOT CR LF.
                string s = cSerialPort.ReadExisting();
                if (string.IsNullOrEmpty(s))
                    return TSErrorCode.NODATA;

                csDataCorr += s;

                if (csDataCorr.Contains(csASCII))
                {
                    csLineOut = csDataCorr;
                    csDataCorr = "";

                    csLineOut = csLineOut.Replace(csOK, "");
                    char csAKK = (char)6;
                    SendData(cSerialPort, csAKK.ToString());
                    return TSErrorCode.NONE;
                }
                else if (csDataCorr.Contains(csASCIIEOT))//Topcon 8000
                {
                    csLineOut = "";

                    char csAKK = (char)6;
                    SendData(cSerialPort, csAKK.ToString());
                    return TSErrorCode.STOP;
                }
                else
                    return TSErrorCode.READ_CONTINUE;
            }

            // Types without a branch here read nothing from the port.
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Maps a data format to its station parser and returns that parser's code. Unmapped
        /// formats return TYPENOTFOUND and leave cLibretto untouched. The 3100, GPT, 6000/8000 and
        /// South Cel parsers replace cLibretto with a new list, while the MM2, 3700, 1000/2000 and
        /// 3005 parsers append to the list the caller passed in. bCancelRTCMPoints is not read
        /// here.
        /// </summary>
        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            if (cDataFormat == TSDataFormat.TOPCON_GPT || cDataFormat == TSDataFormat.TOPCON_GPT_TXT)
                return ExtractTopConGpt(csDataIn, cDataFormat, ref cLibretto);
            else if (cDataFormat == TSDataFormat.TOPCON_GPT_3005)
                return ExtractTopConGpt3005(csDataIn, ref cLibretto);
            else if (cDataFormat == TSDataFormat.TOPCON_GPT_1000_2000)
                return ExtractTopConGpt1000(csDataIn, ref cLibretto);
            else if (cDataFormat == TSDataFormat.TOPCON_GTS_221)
                return ExtractTopConGpt1000(csDataIn, ref cLibretto, true);
            else if (cDataFormat == TSDataFormat.TOPCON_GPT_6000_8000)
                return ExtractTopConGpt6000_8000(csDataIn, ref cLibretto);
            else if (cDataFormat == TSDataFormat.TOPCON_GPT_3700)
                return ExtractTopConMemotopMM23700(csDataIn, ref cLibretto);
            else if (cDataFormat == TSDataFormat.TOPCON_GPT_3100)
                return ExtractTopCon3100(csDataIn, ref cLibretto);
            else if (cDataFormat == TSDataFormat.TOPCON_MEMOTOP_MM2)
                return ExtractTopConMemotopMM2(csDataIn, ref cLibretto);
            else if (cDataFormat == TSDataFormat.SOUTH_NTS_CEL)
                return ImportSouthCoordCel(csDataIn, ref cLibretto);

            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Line-based parser: the text is split on CR LF, and each line is classified by the first
        /// of STN, SD, HD, HV or SS/FS/BS that it contains anywhere. Because Contains matches
        /// anywhere in the line, a name holding one of those letter pairs can change the
        /// classification, and the test order decides ties. Field variables live outside the loop,
        /// so a line with too few fields reuses the previous line's values.
        /// </summary>
        private TSErrorCode ImportSouthCoordCel(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();
            string csInfo = string.Empty;

            string cstrTargetName = "";
            string cstrHeightString = "";
            string cstrComment = "";

            string cstrPointName = "";
            string cstrHeightPrisma = "";
            string cstrPointComment = "";

            string cstrSD = "";
            string cstrHD = "";

            string cstrVD = "";
            string cstrZenithal = "";

            string cstrValue = "";

            double fZenithal, fHD;

            double fValueToUse = 0.0f;

            TSPoint cPoint = null;
            TSStation cCurrentStation = null;

            // StringSplitOptions.None keeps empty entries, for example from a trailing CR LF; the
            // IsNullOrEmpty check skips them.
            string[] csLines = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (string line in csLines)
            {
                csInfo = line;

                if (string.IsNullOrEmpty(csInfo))
                    continue;

                if (csInfo.Contains("STN"))
                {
                    // Substring(Length − (Length − 8), Length − 8) is Substring(8), which drops a
                    // fixed 8-character prefix. Example: an 8-character prefix followed by
                    // "ST1,1.550,base" yields station "ST1" with height 1.550 and comment "base".
                    // A line shorter than 8 characters gives a negative length and Substring
                    // throws, and nothing here catches that.
                    int nlenth = (csInfo.Length - 8);
                    csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                    string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                    if (cSplit.Length >= 3)
                    {
                        cstrTargetName = cSplit[0];
                        cstrTargetName = cstrTargetName.TrimEnd();
                        cstrHeightString = cSplit[1];
                        cstrComment = cSplit[2];
                    }
                    // A new station is created for every STN line, even when its name repeats an
                    // earlier one, and it becomes the target of the target lines that follow.
                    cCurrentStation = new TSStation(cstrTargetName, cstrComment);
                    cCurrentStation.HStrumento = TSUtil.ConvertToDouble(cstrHeightString);
                    cLibretto.Add(cCurrentStation);
                }
                else if (csInfo.Contains("SD"))
                {
                    // Measurement lines before any target line are ignored, because there is no
                    // point to attach them to.
                    if (cPoint != null)
                    {
                        int nlenth = (csInfo.Length - 8);
                        csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                        string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                        if (cSplit.Length >= 3)
                        {
                            cstrValue = cSplit[0];
                            cstrZenithal = cSplit[1];
                            cstrSD = cSplit[2];
                        }

                        fZenithal = TSUtil.ConvertToDouble(cstrZenithal);
                        fHD = TSUtil.ConvertToDouble(cstrSD);
                        fValueToUse = TSUtil.ConvertToDouble(cstrValue);
                        // Fields are (value, zenith, slope distance), and SetValuesInclinata
                        // receives them in that order.
                        cPoint.SetValuesInclinata(fValueToUse, fZenithal, fHD);
                    }
                }
                else if (csInfo.Contains("HD"))
                {
                    if (cPoint != null)
                    {
                        int nlenth = (csInfo.Length - 8);
                        csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                        string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                        if (cSplit.Length >= 3)
                        {
                            cstrValue = cSplit[0];
                            cstrHD = cSplit[1];
                            cstrVD = cSplit[2];
                        }

                        double fHorDist = TSUtil.ConvertToDouble(cstrHD);
                        double fVertDist = TSUtil.ConvertToDouble(cstrVD);
                        fValueToUse = TSUtil.ConvertToDouble(cstrValue);
                        // Fields are (value, horizontal distance, vertical distance).
                        // SetValuesDislivello takes them in a different order: vertical,
                        // horizontal, value.
                        cPoint.SetValuesDislivello(fVertDist, fHorDist, fValueToUse);
                    }
                }
                else if (csInfo.Contains("HV"))
                {
                    if (cPoint != null)
                    {
                        int nlenth = (csInfo.Length - 8);
                        csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                        string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                        // HV lines are used only with exactly two fields. Any other count leaves
                        // the values from the previous line in place.
                        if (cSplit.Length == 2)
                        {
                            cstrValue = cSplit[0];
                            cstrZenithal = cSplit[1];
                        }

                        fZenithal = TSUtil.ConvertToDouble(cstrZenithal);
                        // An HV line carries only angles, so the slope distance is passed as 0.
                        fHD = 0.0f;
                        fValueToUse = TSUtil.ConvertToDouble(cstrValue);
                        cPoint.SetValuesInclinata(fValueToUse, fZenithal, fHD);
                    }
                }
                else if (csInfo.Contains("SS") || csInfo.Contains("FS") || csInfo.Contains("BS"))
                {
                    // If target lines arrive before any STN line, they go under a placeholder
                    // station named "AAA" with instrument height 0.
                    if (cCurrentStation == null)
                    {
                        cCurrentStation = new TSStation("AAA", "");
                        cCurrentStation.HStrumento = 0.0f;
                        cLibretto.Add(cCurrentStation);
                    }

                    int nlenth = (csInfo.Length - 8);
                    csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);

                    string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                    // Three fields give name, prism height and comment, and two fields give name
                    // and height. A two-field line keeps the previous point's comment.
                    if (cSplit.Length >= 3)
                    {
                        cstrPointName = cSplit[0];
                        cstrPointName = cstrPointName.TrimEnd();
                        cstrHeightPrisma = cSplit[1];
                        cstrPointComment = cSplit[2];
                    }
                    else if (cSplit.Length == 2)
                    {
                        cstrPointName = cSplit[0];
                        cstrPointName = cstrPointName.TrimEnd();
                        cstrHeightPrisma = cSplit[1];
                    }

                    // Names already present in the current station are not added again. In that
                    // case cPoint is left as it was, so following SD, HD or HV lines update the
                    // most recently created point.
                    if (!ExistPointName(cCurrentStation.ListaPunti, cstrPointName))
                    {
                        cPoint = new TSPoint();
                        cPoint.Nome = cstrPointName;
                        cPoint.Commento = cstrPointComment;
                        cPoint.HPrisma = TSUtil.ConvertToDouble(cstrHeightPrisma);

                        cCurrentStation.ListaPunti.Add(cPoint);
                    }
                }
            }

            return TSErrorCode.NONE;
        }

        /// <summary>
        /// Parses lines split on CR LF whose fields are separated by the ASCII GS control character
        /// (29). "S" lines open a station, and "P" and "R" lines add observations to it. The line
        /// prefix is tested on the raw line, and the field count is tested on the GS split.
        /// </summary>
        private TSErrorCode ExtractTopConMemotopMM2(string csDataIn, ref List<TSObject> cLibretto)
        {
            const char cK = (char)29;

            string[] csLines = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            TSStation cCurrentStation = null;

            for (int nI = 0; nI != csLines.Length; nI++)
            {
                string sLine = csLines[nI];

                if (string.IsNullOrEmpty(sLine))
                    continue;

                // Field 0 is the record tag. Fields are only addressed from index 1 onward, after
                // the Length guard on the branch has ensured they exist.
                string[] csTokens = sLine.Split(new char[] { cK });

                if (sLine.StartsWith("S|") && csTokens.Length >= 4)
                {
                    // Station fields are name, comment and instrument height; the station is
                    // appended to the caller's list, not to a new one.
                    cCurrentStation = new TSStation(csTokens[1], csTokens[2]);
                    cCurrentStation.HStrumento = TSUtil.ConvertToDouble(csTokens[3]);
                    cLibretto.Add(cCurrentStation);
                }
                else if (sLine.StartsWith("P|") && csTokens.Length >= 7)
                {
                    // Observations before the first station line are discarded.
                    if (cCurrentStation != null)
                    {
                        string csTargetName = csTokens[1];
                        string cstrHeightPrisma = csTokens[2];

                        double cAngle = TSUtil.ConvertToDouble(csTokens[3]);
                        double cZenithAngle = TSUtil.ConvertToDouble(csTokens[4]);
                        double cInclineDistance = TSUtil.ConvertToDouble(csTokens[5]);
                        double cHeightPrism = TSUtil.ConvertToDouble(csTokens[6]);
                        // A "P" record uses the TSPoint overload that takes the prism height
                        // string second, and an "R" record, below, uses the overload with the
                        // angle second. Both receive the same six parsed fields.
                        TSPoint cPoint = new TSPoint(csTargetName, cstrHeightPrisma, cAngle, cZenithAngle, cInclineDistance, cHeightPrism);
                        cCurrentStation.ListaPunti.Add(cPoint);
                    }
                }
                else if (sLine.StartsWith("R|") && csTokens.Length >= 7)
                {
                    if (cCurrentStation != null)
                    {
                        string csTargetName = csTokens[1];
                        string cstrHeightPrisma = csTokens[2];

                        double cAngle = TSUtil.ConvertToDouble(csTokens[3]);
                        double cZenithAngle = TSUtil.ConvertToDouble(csTokens[4]);
                        double cInclineDistance = TSUtil.ConvertToDouble(csTokens[5]);
                        double cHeightPrism = TSUtil.ConvertToDouble(csTokens[6]);
                        TSPoint cPoint = new TSPoint(csTargetName, cAngle, cstrHeightPrisma, cZenithAngle, cInclineDistance, cHeightPrism);
                        cCurrentStation.ListaPunti.Add(cPoint);
                    }
                }
            }
            return TSErrorCode.NONE;
        }


        /// <summary>
        /// Body identical to ExtractTopConMemotopMM2, but reached from the GPT 3700 format, so
        /// either copy can diverge without affecting the other.
        /// </summary>
        private TSErrorCode ExtractTopConMemotopMM23700(string csDataIn, ref List<TSObject> cLibretto)
        {
            const char cK = (char)29;

            string[] csLines = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            TSStation cCurrentStation = null;

            for (int nI = 0; nI != csLines.Length; nI++)
            {
                string sLine = csLines[nI];

                if (string.IsNullOrEmpty(sLine))
                    continue;

                string[] csTokens = sLine.Split(new char[] { cK });

                if (sLine.StartsWith("S|") && csTokens.Length >= 4)
                {
                    cCurrentStation = new TSStation(csTokens[1], csTokens[2]);
                    cCurrentStation.HStrumento = TSUtil.ConvertToDouble(csTokens[3]);
                    cLibretto.Add(cCurrentStation);
                }
                else if (sLine.StartsWith("P|") && csTokens.Length >= 7)
                {
                    if (cCurrentStation != null)
                    {
                        string csTargetName = csTokens[1];
                        string cstrHeightPrisma = csTokens[2];

                        double cAngle = TSUtil.ConvertToDouble(csTokens[3]);
                        double cZenithAngle = TSUtil.ConvertToDouble(csTokens[4]);
                        double cInclineDistance = TSUtil.ConvertToDouble(csTokens[5]);
                        double cHeightPrism = TSUtil.ConvertToDouble(csTokens[6]);
                        TSPoint cPoint = new TSPoint(csTargetName, cstrHeightPrisma, cAngle, cZenithAngle, cInclineDistance, cHeightPrism);
                        cCurrentStation.ListaPunti.Add(cPoint);
                    }
                }
                else if (sLine.StartsWith("R|") && csTokens.Length >= 7)
                {
                    if (cCurrentStation != null)
                    {
                        string csTargetName = csTokens[1];
                        string cstrHeightPrisma = csTokens[2];

                        double cAngle = TSUtil.ConvertToDouble(csTokens[3]);
                        double cZenithAngle = TSUtil.ConvertToDouble(csTokens[4]);
                        double cInclineDistance = TSUtil.ConvertToDouble(csTokens[5]);
                        double cHeightPrism = TSUtil.ConvertToDouble(csTokens[6]);
                        TSPoint cPoint = new TSPoint(csTargetName, cAngle, cstrHeightPrisma, cZenithAngle, cInclineDistance, cHeightPrism);
                        cCurrentStation.ListaPunti.Add(cPoint);
                    }
                }
            }
            return TSErrorCode.NONE;
        }


        /// <summary>
        /// Runs two passes. The first rebuilds one stream from the ETX-terminated blocks. The
        /// second tokenises that stream on '_' separators, and the character after each separator
        /// selects what the next token means. That drives a state machine building stations and
        /// points into a new cLibretto.
        /// </summary>
        private TSErrorCode ExtractTopCon3100(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();
            string csDataZeroSep = "";
            // CR LF pairs are removed first, so block contents from several lines run together
            // before ETX splitting.
            csDataIn = csDataIn.Replace("\r\n", "");
            bool bOkActive = false;
            string csLineTmp = "";
            int strLen = csDataIn.Length;
            for (int nI = 0; nI != strLen; nI++)
            {
                char cCurrCar = csDataIn[nI];

                // At each ETX the last 4 characters collected before it are dropped and the rest
                // is appended to the stream. Every block must therefore hold at least 4
                // characters, or Substring throws.
                if (cCurrCar == 3)
                {
                    csLineTmp = csLineTmp.Substring(0, (csLineTmp.Length - 4));
                    if (!bOkActive)
                        csDataZeroSep += (char)2;
                    bOkActive = true;
                    csDataZeroSep += csLineTmp;
                    csLineTmp = "";
                    continue;
                }
                if (cCurrCar == '\r' || cCurrCar == '\n' || cCurrCar == (char)2)
                    continue;

                csLineTmp += cCurrCar;
            }
            TSStation cStazioneCorrente = null;
            TSPoint cPuntoCorrente = null;
            string csTok = "";
            int nState = 0;
            bool bValid = false;
            strLen = csDataZeroSep.Length;
            bool bPrevTokenPunto = false;
            // Second pass. csTok collects characters only after the first '_' has been seen
            // (bValid), so any text before it is ignored.
            for (int nI = 0; nI != strLen; nI++)
            {
                char cCurrCar = csDataZeroSep[nI];

                if (cCurrCar == '\n' || cCurrCar == (char)2)
                    continue;

                // A '_' ends the current token. It is stored according to nState, then nState is
                // reset to 0 and the next non-space character decides the following state.
                if (cCurrCar == '_')
                {
                    bValid = true;
                    if (nState == 1)//Stazione
                    {
                        // Consecutive station tokens with the same name reuse the open station.
                        // After a station token, cPuntoCorrente is cleared so that '(' can again
                        // select a station comment.
                        if (cStazioneCorrente == null || cStazioneCorrente.Nome != csTok)
                        {
                            cStazioneCorrente = new TSStation(csTok, "");
                            cLibretto.Add(cStazioneCorrente);
                        }
                        cPuntoCorrente = null;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 2)//Altezza Strumento
                    {
                        // Assumes a station is already open when an instrument-height token
                        // arrives.
                        cStazioneCorrente.HStrumento = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 7)
                    {
                        cPuntoCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 9)
                    {
                        cStazioneCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 3)//punto
                    {
                        // Point tokens go under the current station, or under a placeholder
                        // station named "100" if none is open yet. bPrevTokenPunto is set, so that
                        // an apostrophe right after a point starts data, not a station.
                        string csPointName = csTok;
                        cPuntoCorrente = new TSPoint();
                        cPuntoCorrente.Nome = csPointName;
                        if (cStazioneCorrente == null)
                        {
                            cStazioneCorrente = new TSStation("100", "");
                            cLibretto.Add(cStazioneCorrente);
                        }

                        cStazioneCorrente.ListaPunti.Add(cPuntoCorrente);
                        bPrevTokenPunto = true;
                    }
                    else if (nState == 6)//Dati punto
                    {
                        // When the data token does not follow a point token directly, its first
                        // two characters are dropped before parsing.
                        if (!bPrevTokenPunto)
                        {
                            csTok = csTok.Substring(2, (csTok.Length - 2));
                        }
                        double fInclDist, Zenith, Angle;
                        string csInput;
                        int nMIndex = csTok.IndexOf("m");
                        if (nMIndex != -1)
                        {
                            // The text before 'm' is divided by 1000, so "12345m..." gives a slope
                            // distance of 12.345.
                            fInclDist = TSUtil.ConvertToDouble(csTok.Substring(0, nMIndex)) / 1000.0f;// mi da la distanza
                            int n9Index = (csTok.Length - nMIndex - 1);
                            csTok = csTok.Substring((nMIndex + 1), n9Index);
                            nMIndex = csTok.IndexOf("+");
                            // Zenith digits between the 'm' and the next '+' are divided by 10000,
                            // so "0950000" becomes 95.0.
                            Zenith = TSUtil.ConvertToDouble(csTok.Substring(0, nMIndex)) / 10000.0f;// in topcon è uno / 20000 .. ma in realtà è / 10000
                            n9Index = (csTok.Length - nMIndex - 1);

                            csTok = csTok.Substring((nMIndex + 1), n9Index);
                            nMIndex = csTok.IndexOf("+");
                            csInput = csTok.Substring(0, nMIndex);
                            if (csInput.Contains("g"))
                                csInput = csInput.Replace("g", "");

                            // Any 'g' is removed from the angle text before the divisor of 10000
                            // is applied.
                            Angle = TSUtil.ConvertToDouble(csInput) / 10000.0f;
                            n9Index = (csTok.Length - nMIndex - 1);
                            csTok = csTok.Substring((nMIndex - 1), n9Index);
                        }
                        else
                        {
                            // Tokens without an 'm' have no distance, and a fixed slope distance
                            // of 10.0 is used for them.
                            fInclDist = 10.0;
                            nMIndex = csTok.IndexOf("+");
                            Zenith = TSUtil.ConvertToDouble(csTok.Substring(0, nMIndex)) / 10000.0f;
                            int n9Index = (csTok.Length - nMIndex - 1);
                            csTok = csTok.Substring((nMIndex - 1), n9Index);
                            nMIndex = csTok.IndexOf("-");
                            csInput = csTok.Substring(nMIndex);
                            csInput = csInput.Remove(103);
                            Angle = TSUtil.ConvertToDouble(csInput) / 10000.0f;
                        }

                        // Treats the zenith as gon, with 200 units equal to π, measured from the
                        // horizontal at 100. For slope 12.345 and zenith 95: the angle is −0.0785
                        // rad, the height difference is −(12.345 × sin(−0.0785)) ≈ 0.969 and the
                        // horizontal distance is 12.345 × cos(−0.0785) ≈ 12.307.
                        double dZenith = (Zenith - 100.0) / 200.0 * Math.PI;
                        double dDislivello = fInclDist * System.Math.Sin(dZenith);
                        double dDistanza = fInclDist * System.Math.Cos(dZenith);

                        cPuntoCorrente.Dislivello = -dDislivello;
                        cPuntoCorrente.Distanza = dDistanza;
                        cPuntoCorrente.Angolo = Angle;
                        cPuntoCorrente.AngZenitale = Zenith;
                        cPuntoCorrente.DistInclinata = fInclDist;
                    }
                    else if (nState == 8)//altezza prisma
                    {
                        // Prism height text containing a backquote keeps only the part after the
                        // first backquote.
                        if (csTok.Contains("`"))
                            csTok = csTok.Split(new string[] { "`" }, StringSplitOptions.None)[1];
                        cPuntoCorrente.HPrisma = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }

                    csTok = string.Empty;
                    nState = 0;

                    // Advances past spaces and STX after the separator. The for loop's own nI++
                    // then steps over the selector character, so that character is never part of
                    // the next token.
                    do
                    {
                        ++nI;
                        if (nI >= strLen)
                            break;

                        cCurrCar = csDataZeroSep[nI];

                    } while (cCurrCar == ' ' || cCurrCar == (char)2);

                    if (nI >= strLen)
                        break;

                    // Selectors are: apostrophe (39) for data after a point, otherwise a station;
                    // '(' (40) for a station comment when no point is open; '?' for data when a
                    // point is open; ')' for instrument height; '+' for point name; '*' for point
                    // comment; ',' for prism height. Anything else leaves state 0, and that token
                    // is discarded at the next '_'. Example: "_+P1_" selects state 3, collects
                    // "P1" and creates point P1.
                    if (cCurrCar == (char)39 & bPrevTokenPunto)
                        nState = 6;
                    else if (cCurrCar == (char)39 && !bPrevTokenPunto)
                        nState = 1;
                    else if (cCurrCar == (char)40 && cPuntoCorrente == null)
                        nState = 9;
                    else if (cCurrCar == '?' && cPuntoCorrente != null)
                        nState = 6;
                    else if (cCurrCar == ')')
                        nState = 2;
                    else if (cCurrCar == '+') nState = 3;
                    else if (cCurrCar == '*') nState = 7;
                    else if (cCurrCar == ',') nState = 8;
                }
                else if (bValid && cCurrCar != '\x02' && cCurrCar != '\x03' && cCurrCar != '\r' && cCurrCar != '\n')
                    csTok += cCurrCar;
            }

            return TSErrorCode.NONE;
        }

        /// <summary>
        /// Same line layout and classification as ImportSouthCoordCel, with three differences.
        /// Target lines before any STN are ignored instead of creating a placeholder. Duplicate
        /// point names are added again. The current point survives a new STN line until the next
        /// target line replaces it.
        /// </summary>
        private TSErrorCode ExtractTopConGpt6000_8000(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();
            string csInfo = string.Empty;

            string cstrTargetName = "";
            string cstrHeightString = "";
            string cstrComment = "";
            string cstrValue = "";
            string cstrInclinata = "";
            string cstrZenithal = "";
            string cstrAngolo = "";
            string cstrDislivello = "";
            string cstrPointName = "";
            string cstrHeightPrisma = "";
            string cstrPointComment = "";

            double fValue, fZenithal, fInclinata;
            TSPoint cPoint = null;
            TSStation cCurrentStation = null;

            string[] csLines = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            foreach (string line in csLines)
            {
                csInfo = line;

                if (string.IsNullOrEmpty(csInfo))
                    continue;

                if (csInfo.Contains("STN"))
                {
                    // The fixed 8-character prefix is dropped, as in ImportSouthCoordCel; lines
                    // shorter than 8 characters make Substring throw.
                    int nlenth = (csInfo.Length - 8);
                    csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                    string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                    if (cSplit.Length >= 3)
                    {
                        cstrTargetName = cSplit[0];
                        cstrTargetName = cstrTargetName.TrimEnd();
                        cstrHeightString = cSplit[1];
                        cstrComment = cSplit[2];
                    }
                    cCurrentStation = new TSStation(cstrTargetName, cstrComment);
                    cCurrentStation.HStrumento = TSUtil.ConvertToDouble(cstrHeightString);
                    cLibretto.Add(cCurrentStation);
                }
                else if (csInfo.Contains("SD"))
                {
                    if (cPoint != null)
                    {
                        int nlenth = (csInfo.Length - 8);
                        csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                        string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                        if (cSplit.Length >= 3)
                        {
                            cstrValue = cSplit[0];
                            cstrZenithal = cSplit[1];
                            cstrInclinata = cSplit[2];
                        }

                        fZenithal = TSUtil.ConvertToDouble(cstrZenithal);
                        fInclinata = TSUtil.ConvertToDouble(cstrInclinata);
                        fValue = TSUtil.ConvertToDouble(cstrValue);
                        // Fields are (value, zenith, slope distance).
                        cPoint.SetValuesInclinata(fValue, fZenithal, fInclinata);
                    }
                }
                else if (csInfo.Contains("HD"))
                {
                    if (cPoint != null)
                    {
                        int nlenth = (csInfo.Length - 8);
                        csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                        string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                        if (cSplit.Length >= 3)
                        {
                            cstrValue = cSplit[0];
                            cstrAngolo = cSplit[1];
                            cstrDislivello = cSplit[2];
                        }

                        // The second HD field is passed as the horizontal distance and the third
                        // as the vertical one.
                        double fHorDist = TSUtil.ConvertToDouble(cstrAngolo);
                        double fVertDist = TSUtil.ConvertToDouble(cstrDislivello);
                        fValue = TSUtil.ConvertToDouble(cstrValue);
                        cPoint.SetValuesDislivello(fVertDist, fHorDist, fValue);
                    }
                }
                else if (csInfo.Contains("HV"))
                {
                    if (cPoint != null)
                    {
                        int nlenth = (csInfo.Length - 8);
                        csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);
                        string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                        if (cSplit.Length == 2)
                        {
                            cstrValue = cSplit[0];
                            cstrZenithal = cSplit[1];
                        }

                        fZenithal = TSUtil.ConvertToDouble(cstrZenithal);
                        // HV lines carry no distance, so 0 is passed.
                        fInclinata = 0.0f;
                        fValue = TSUtil.ConvertToDouble(cstrValue);
                        cPoint.SetValuesInclinata(fValue, fZenithal, fInclinata);
                    }
                }
                else if (csInfo.Contains("SS") || csInfo.Contains("FS") || csInfo.Contains("BS"))
                {
                    if (cCurrentStation != null)
                    {
                        // A new point is built for every target line under an open station, with
                        // no check for duplicate names.
                        cPoint = new TSPoint();

                        int nlenth = (csInfo.Length - 8);
                        csInfo = csInfo.Substring((csInfo.Length - nlenth), nlenth);

                        string[] cSplit = csInfo.Split(new string[] { "," }, StringSplitOptions.None);
                        if (cSplit.Length >= 3)
                        {
                            cstrPointName = cSplit[0];
                            cstrPointName = cstrPointName.TrimEnd();
                            cstrHeightPrisma = cSplit[1];
                            cstrPointComment = cSplit[2];
                        }
                        else if (cSplit.Length == 2)
                        {
                            cstrPointName = cSplit[0];
                            cstrPointName = cstrPointName.TrimEnd();
                            cstrHeightPrisma = cSplit[1];
                        }

                        cPoint.Nome = cstrPointName;
                        cPoint.Commento = cstrPointComment;
                        cPoint.HPrisma = TSUtil.ConvertToDouble(cstrHeightPrisma);

                        cCurrentStation.ListaPunti.Add(cPoint);
                    }
                }
            }

            return TSErrorCode.NONE;
        }

        /// <summary>
        /// Single-pass token parser for the 3005 format. Unlike ExtractTopConGpt it works on the
        /// raw text with no block rebuild, trims ETX inline, and appends to the caller's list. Data
        /// tokens go to ExstractDatiPoint3005, which scales the zenith by 1/100000. bIsGts221 keeps
        /// its default false when called from ExtractDataByDataType.
        /// </summary>
        private TSErrorCode ExtractTopConGpt3005(string csDataIn, ref List<TSObject> cLibretto, bool bIsGts221 = false)
        {
            TSStation cStazioneCorrente = null;
            TSPoint cPuntoCorrente = null;
            string csTok = "";

            string csData = csDataIn;
            int nState = 0;

            bool bValid = false;

            int strLen = csData.Length;

            bool bPrevTokenPunto = false;

            for (int nI = 0; nI != strLen; nI++)
            {
                char cCurrCar = csData[nI];

                // STX and LF are skipped outright. CR is kept out of tokens by the accumulation
                // filter below.
                if (cCurrCar == '\x02' || cCurrCar == '\n')
                    continue;
                // At an ETX the current token loses its last 4 characters when it is longer than
                // 3, which cuts the block trailer from the token. The ETX itself never enters the
                // token.
                if (cCurrCar == 3)
                {
                    if (csTok.Length > 3)
                        csTok = csTok.Substring(0, (csTok.Length - 4));
                }
                if (cCurrCar == '_')
                {
                    bValid = true;
                    if (nState == 1)//Stazione
                    {
                        // Station tokens longer than 3 characters have every occurrence of the
                        // literal "7094" removed before the name comparison.
                        if (csTok.Length > 3 && csTok.Contains("7094"))
                        {
                            csTok = csTok.Replace("7094", "");
                        }
                        if (cStazioneCorrente == null || cStazioneCorrente.Nome != csTok)
                        {
                            cStazioneCorrente = new TSStation(csTok, "");
                            cLibretto.Add(cStazioneCorrente);
                        }

                        cPuntoCorrente = null;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 2)//Altezza Strumento
                    {
                        cStazioneCorrente.HStrumento = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 7)
                    {
                        cPuntoCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 9)
                    {
                        cStazioneCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 3)//punto
                    {
                        string csPointName = csTok;
                        cPuntoCorrente = new TSPoint();
                        cPuntoCorrente.Nome = csPointName;
                        if (cStazioneCorrente == null)
                        {
                            cStazioneCorrente = new TSStation("100", "");
                            cLibretto.Add(cStazioneCorrente);
                        }

                        cStazioneCorrente.ListaPunti.Add(cPuntoCorrente);
                        bPrevTokenPunto = true;
                    }
                    else if (nState == 6 || (nState == 0 && csTok != "" && csTok.Length > 9))//Dati punto
                    {
                        // Reached in state 6, or with no selector at all when the token is longer
                        // than 9 characters. Exceptions from a malformed data token are swallowed,
                        // so the point keeps whatever fields were already set and parsing
                        // continues.
                        try
                        {
                            ExstractDatiPoint3005(ref cPuntoCorrente, bPrevTokenPunto, csTok, bIsGts221);
                        }
                        catch { }
                    }
                    else if (nState == 8)//altezza prisma
                    {
                        // Assumes a point is open when a prism-height token arrives.
                        cPuntoCorrente.HPrisma = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }

                    csTok = string.Empty;
                    nState = 0;

                    do
                    {
                        ++nI;
                        if (nI >= strLen)
                            break;

                        cCurrCar = csData[nI];

                    } while (cCurrCar == ' ' || cCurrCar == (char)2);

                    if (nI >= strLen)
                        break;

                    if (cCurrCar == (char)39 & bPrevTokenPunto)
                        nState = 6;
                    else if (cCurrCar == (char)39 && !bPrevTokenPunto)
                        nState = 1;
                    else if (cCurrCar == (char)40 && cPuntoCorrente == null)
                        nState = 9;
                    else if (cCurrCar == '?' && cPuntoCorrente != null)
                        nState = 6;
                    else if (cCurrCar == ')')
                        nState = 2;
                    else if (cCurrCar == '+') nState = 3;
                    else if (cCurrCar == '*') nState = 7;
                    else if (cCurrCar == ',') nState = 8;
                }
                else if (bValid && cCurrCar != '\x02' && cCurrCar != '\x03' && cCurrCar != '\r' && cCurrCar != '\n')
                    csTok += cCurrCar;
            }

            // The text after the last '_' is parsed once more, outside any try. A remainder of 5
            // characters or fewer returns false at once, and a longer malformed remainder throws
            // to the caller.
            ExstractDatiPoint3005(ref cPuntoCorrente, bPrevTokenPunto, csTok, bIsGts221);

            return TSErrorCode.NONE;
        }

        /// <summary>
        /// Same state machine and trailing-token handling as ExtractTopConGpt3005, but it uses
        /// ExstractDatiPoint, with zenith divided by 10000. It is also the parser for GTS 221,
        /// where bIsGts221 divides the zenith by a further 10.
        /// </summary>
        private TSErrorCode ExtractTopConGpt1000(string csDataIn, ref List<TSObject> cLibretto, bool bIsGts221 = false)
        {
            TSStation cStazioneCorrente = null;
            TSPoint cPuntoCorrente = null;
            string csTok = "";

            string csData = csDataIn;
            int nState = 0;

            bool bValid = false;

            int strLen = csData.Length;

            bool bPrevTokenPunto = false;

            for (int nI = 0; nI != strLen; nI++)
            {
                char cCurrCar = csData[nI];

                if (cCurrCar == '\x02' || cCurrCar == '\n')
                    continue;
                if (cCurrCar == 3)
                {
                    if (csTok.Length > 3)
                        csTok = csTok.Substring(0, (csTok.Length - 4));
                }
                if (cCurrCar == '_')
                {
                    bValid = true;
                    if (nState == 1)//Stazione
                    {
                        if (csTok.Length > 3 && csTok.Contains("7094"))
                        {
                            csTok = csTok.Replace("7094", "");
                        }
                        if (cStazioneCorrente == null || cStazioneCorrente.Nome != csTok)
                        {
                            cStazioneCorrente = new TSStation(csTok, "");
                            cLibretto.Add(cStazioneCorrente);
                        }

                        cPuntoCorrente = null;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 2)//Altezza Strumento
                    {
                        cStazioneCorrente.HStrumento = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 7)
                    {
                        cPuntoCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 9)
                    {
                        cStazioneCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 3)//punto
                    {
                        string csPointName = csTok;
                        cPuntoCorrente = new TSPoint();
                        cPuntoCorrente.Nome = csPointName;
                        if (cStazioneCorrente == null)
                        {
                            cStazioneCorrente = new TSStation("100", "");
                            cLibretto.Add(cStazioneCorrente);
                        }

                        cStazioneCorrente.ListaPunti.Add(cPuntoCorrente);
                        bPrevTokenPunto = true;
                    }
                    else if (nState == 6 || (nState == 0 && csTok != "" && csTok.Length > 9))//Dati punto
                    {
                        try
                        {
                            // Errors in one data token are ignored, so one bad measurement does
                            // not stop the rest of the import.
                            ExstractDatiPoint(ref cPuntoCorrente, bPrevTokenPunto, csTok, bIsGts221);
                        }
                        catch { }
                    }
                    else if (nState == 8)//altezza prisma
                    {
                        cPuntoCorrente.HPrisma = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }

                    csTok = string.Empty;
                    nState = 0;

                    do
                    {
                        ++nI;
                        if (nI >= strLen)
                            break;

                        cCurrCar = csData[nI];

                    } while (cCurrCar == ' ' || cCurrCar == (char)2);

                    if (nI >= strLen)
                        break;

                    if (cCurrCar == (char)39 & bPrevTokenPunto)
                        nState = 6;
                    else if (cCurrCar == (char)39 && !bPrevTokenPunto)
                        nState = 1;
                    else if (cCurrCar == (char)40 && cPuntoCorrente == null)
                        nState = 9;
                    else if (cCurrCar == '?' && cPuntoCorrente != null)
                        nState = 6;
                    else if (cCurrCar == ')')
                        nState = 2;
                    else if (cCurrCar == '+') nState = 3;
                    else if (cCurrCar == '*') nState = 7;
                    else if (cCurrCar == ',') nState = 8;
                }
                else if (bValid && cCurrCar != '\x02' && cCurrCar != '\x03' && cCurrCar != '\r' && cCurrCar != '\n')
                    csTok += cCurrCar;
            }

            // Final token, parsed without a try, as in the 3005 parser.
            ExstractDatiPoint(ref cPuntoCorrente, bPrevTokenPunto, csTok, bIsGts221);

            return TSErrorCode.NONE;
        }
        /// <summary>
        /// Identical to ExstractDatiPoint except that the zenith divisor is 100000 instead of
        /// 10000. "0950000" therefore gives 9.5 here and 95.0 there. It returns false, with the
        /// point untouched, for tokens of 5 characters or fewer or with no 'm'.
        /// </summary>
        private bool ExstractDatiPoint3005(ref TSPoint cPunto, bool bPrevTokenPunto, string csTok, bool bIsGts221 = false)
        {
            if (csTok.Length <= 5)
                return false;

            if (!bPrevTokenPunto)
            {
                // Without a preceding point token, the first two characters are a prefix to drop,
                // as in the other parsers.
                csTok = csTok.Substring(2, (csTok.Length - 2));
            }
            if (csTok.Contains("R"))
                csTok = csTok.Split('R')[1];

            int nMIndex = csTok.IndexOf("m");
            double fInclDist = 0.0f;
            if (nMIndex != -1)
            {
                string cDist = csTok.Substring(0, nMIndex);
                // Distance texts longer than 9 characters are split after 6 digits: the first six
                // are the whole part and the rest are decimals. "0012345678" gives 1234 + 5678 /
                // 10⁴ = 1234.5678. Shorter texts are divided by 1000.
                if (cDist.Length > 9)
                {
                    fInclDist = TSUtil.ConvertToDouble(cDist.Substring(0, 6));//mm
                    cDist = cDist.Substring(6, (cDist.Length - 6));
                    double decimals = TSUtil.ConvertToDouble(cDist);
                    decimals /= Math.Pow(10, cDist.Length);
                    fInclDist += decimals;
                }
                else
                {
                    fInclDist = TSUtil.ConvertToDouble(cDist) / 1000.0f;// mi da la distanza
                }

                int n9Index = (csTok.Length - nMIndex - 1);
                csTok = csTok.Substring((nMIndex + 1), n9Index);
                nMIndex = csTok.IndexOf("+");

                string csZenith = csTok.Substring(0, nMIndex);
                // Zenith digits run up to the first '+' after the 'm'.
                double fZenith = TSUtil.ConvertToDouble(csZenith) / 100000.0f;
                if (bIsGts221)
                {
                    fZenith /= 10;
                }
                n9Index = (csTok.Length - nMIndex);

                // The cut starts at the '+', so the sign stays with the angle text that runs up to
                // 'g'.
                csTok = csTok.Substring((nMIndex), n9Index);

                nMIndex = csTok.IndexOf("g");
                string csAngle = csTok.Substring(0, nMIndex);
                double fAngle = 0.0f;
                // Angle texts longer than 8 characters take the first four characters, sign
                // included, as the whole part and the rest as decimals. Shorter ones are divided
                // by 10000.
                if (csAngle.Length > 8)
                {
                    fAngle = TSUtil.ConvertToDouble(csAngle.Substring(0, 4));//mm
                    csAngle = csAngle.Substring(4, (csAngle.Length - 4));

                    double fDecimals = TSUtil.ConvertToDouble(csAngle);
                    fDecimals /= Math.Pow(10, csAngle.Length);
                    fAngle += fDecimals;
                }
                else
                {
                    fAngle = TSUtil.ConvertToDouble(csAngle) / 10000.0f;
                }
                n9Index = (csTok.Length - nMIndex);
                csTok = csTok.Substring((nMIndex + 1), (n9Index - 1));

                cPunto.Angolo = fAngle;
                cPunto.AngZenitale = fZenith;
                cPunto.DistInclinata = fInclDist;
                // CalcInfoDisl runs only after angle, zenith and slope distance are all set, so
                // the derived values are computed from the new measurement.
                cPunto.CalcInfoDisl();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Parses one data token into the point's horizontal angle, zenith and slope distance, then
        /// calls CalcInfoDisl. Trace for "12345m0950000+1234567g": the distance is 12345 / 1000 =
        /// 12.345, the zenith is 950000 / 10000 = 95.0 (9.5 with bIsGts221), and the angle text is
        /// "+1234567", which has 8 characters and so is divided by 10000. It returns true only when
        /// an 'm' is present.
        /// </summary>
        private bool ExstractDatiPoint(ref TSPoint cPunto, bool bPrevTokenPunto, string csTok, bool bIsGts221 = false)
        {
            if (csTok.Length <= 5)
                return false;

            if (!bPrevTokenPunto)
            {
                csTok = csTok.Substring(2, (csTok.Length - 2));
            }
            if (csTok.Contains("R"))
                csTok = csTok.Split('R')[1];

            int nMIndex = csTok.IndexOf("m");
            double fInclDist = 0.0f;
            if (nMIndex != -1)
            {
                string cDist = csTok.Substring(0, nMIndex);
                if (cDist.Length > 9)
                {
                    fInclDist = TSUtil.ConvertToDouble(cDist.Substring(0, 6));//mm
                    cDist = cDist.Substring(6, (cDist.Length - 6));
                    double decimals = TSUtil.ConvertToDouble(cDist);
                    decimals /= Math.Pow(10, cDist.Length);
                    fInclDist += decimals;
                }
                else
                {
                    fInclDist = TSUtil.ConvertToDouble(cDist) / 1000.0f;// mi da la distanza
                }

                int n9Index = (csTok.Length - nMIndex - 1);
                csTok = csTok.Substring((nMIndex + 1), n9Index);
                nMIndex = csTok.IndexOf("+");

                string csZenith = csTok.Substring(0, nMIndex);
                // This divisor of 10000 is the only difference from ExstractDatiPoint3005.
                double fZenith = TSUtil.ConvertToDouble(csZenith) / 10000.0f;
                if (bIsGts221)
                {
                    fZenith /= 10;
                }
                n9Index = (csTok.Length - nMIndex);

                csTok = csTok.Substring((nMIndex), n9Index);

                nMIndex = csTok.IndexOf("g");
                string csAngle = csTok.Substring(0, nMIndex);
                double fAngle = 0.0f;
                if (csAngle.Length > 8)
                {
                    fAngle = TSUtil.ConvertToDouble(csAngle.Substring(0, 4));//mm
                    csAngle = csAngle.Substring(4, (csAngle.Length - 4));

                    double fDecimals = TSUtil.ConvertToDouble(csAngle);
                    fDecimals /= Math.Pow(10, csAngle.Length);
                    fAngle += fDecimals;
                }
                else
                {
                    fAngle = TSUtil.ConvertToDouble(csAngle) / 10000.0f;
                }

                n9Index = (csTok.Length - nMIndex);
                csTok = csTok.Substring((nMIndex + 1), (n9Index - 1));

                cPunto.Angolo = fAngle;
                cPunto.AngZenitale = fZenith;
                cPunto.DistInclinata = fInclDist;
                cPunto.CalcInfoDisl();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two-pass parser shared by the GPT MM2 and GPT TXT formats, structured like
        /// ExtractTopCon3100: it rebuilds one stream from ETX-terminated blocks, then runs the same
        /// '_' state machine into a new cLibretto. cDataFormat only changes where the zenith and
        /// angle substrings are cut inside a data token.
        /// </summary>
        private TSErrorCode ExtractTopConGpt(string csDataIn, TSDataFormat cDataFormat, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();
            string csDataZeroSep = "";
            csDataIn = csDataIn.Replace("\r\n", "");
            bool bOkActive = false;
            string csLineTmp = "";
            int strLen = csDataIn.Length;
            for (int nI = 0; nI != strLen; nI++)
            {
                char cCurrCar = csDataIn[nI];

                if (cCurrCar == 3)
                {
                    // Each block must hold at least 4 characters before its ETX, or Substring
                    // throws.
                    csLineTmp = csLineTmp.Substring(0, (csLineTmp.Length - 4));
                    if (!bOkActive)
                        csDataZeroSep += (char)2;
                    bOkActive = true;
                    csDataZeroSep += csLineTmp;
                    csLineTmp = "";
                    continue;
                }
                if (cCurrCar == '\r' || cCurrCar == '\n' || cCurrCar == (char)2)
                    continue;

                csLineTmp += cCurrCar;
            }
            TSStation cStazioneCorrente = null;
            TSPoint cPuntoCorrente = null;
            string csTok = "";
            int nState = 0;
            bool bValid = false;
            strLen = csDataZeroSep.Length;
            bool bPrevTokenPunto = false;
            for (int nI = 0; nI != strLen; nI++)
            {
                char cCurrCar = csDataZeroSep[nI];

                if (cCurrCar == '\n' || cCurrCar == (char)2)
                    continue;

                if (cCurrCar == '_')
                {
                    bValid = true;
                    if (nState == 1)//Stazione
                    {
                        if (cStazioneCorrente == null || cStazioneCorrente.Nome != csTok)
                        {
                            cStazioneCorrente = new TSStation(csTok, "");
                            cLibretto.Add(cStazioneCorrente);
                        }
                        cPuntoCorrente = null;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 2)//Altezza Strumento
                    {
                        cStazioneCorrente.HStrumento = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 7)
                    {
                        cPuntoCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 9)
                    {
                        cStazioneCorrente.Commento = csTok;
                        bPrevTokenPunto = false;
                    }
                    else if (nState == 3)//punto
                    {
                        string csPointName = csTok;
                        cPuntoCorrente = new TSPoint();
                        cPuntoCorrente.Nome = csPointName;
                        if (cStazioneCorrente == null)
                        {
                            cStazioneCorrente = new TSStation("100", "");
                            cLibretto.Add(cStazioneCorrente);
                        }

                        cStazioneCorrente.ListaPunti.Add(cPuntoCorrente);
                        bPrevTokenPunto = true;
                    }
                    else if (nState == 6)//Dati punto
                    {
                        if (!bPrevTokenPunto)
                        {
                            csTok = csTok.Substring(2, (csTok.Length - 2));
                        }
                        double fInclDist, Zenith, Angle;
                        string csInput;
                        int nMIndex = csTok.IndexOf("m");
                        if (nMIndex != -1)
                        {
                            // The digits before 'm' are divided by 1000, so "12345" gives 12.345.
                            fInclDist = TSUtil.ConvertToDouble(csTok.Substring(0, nMIndex)) / 1000.0f;// mi da la distanza
                            int n9Index = (csTok.Length - nMIndex - 1);
                            // TXT data starts the zenith right after the 'm' and the angle right
                            // after the '+'. The other format starts each cut one character before
                            // its marker.
                            if (cDataFormat == TSDataFormat.TOPCON_GPT_TXT)
                                csTok = csTok.Substring((nMIndex + 1), n9Index);
                            else
                                csTok = csTok.Substring((nMIndex - 1), n9Index);
                            nMIndex = csTok.IndexOf("+");
                            // Zenith text is divided by 10000, so "0950000" becomes 95.0.
                            Zenith = TSUtil.ConvertToDouble(csTok.Substring(0, nMIndex)) / 10000.0f;// in topcon è uno / 20000 .. ma in realtà è / 10000
                            n9Index = (csTok.Length - nMIndex - 1);
                            if (cDataFormat == TSDataFormat.TOPCON_GPT_TXT)
                                csTok = csTok.Substring((nMIndex + 1), n9Index);
                            else
                                csTok = csTok.Substring((nMIndex - 1), n9Index);
                            nMIndex = csTok.IndexOf("+");
                            csInput = csTok.Substring(0, nMIndex);
                            if (csInput.Contains("g"))
                                csInput = csInput.Replace("g", "");

                            Angle = TSUtil.ConvertToDouble(csInput) / 10000.0f;
                            n9Index = (csTok.Length - nMIndex - 1);
                            csTok = csTok.Substring((nMIndex - 1), n9Index);
                        }
                        else
                        {
                            // Data without an 'm' gets a fixed slope distance of 10.0.
                            fInclDist = 10.0;
                            nMIndex = csTok.IndexOf("+");
                            Zenith = TSUtil.ConvertToDouble(csTok.Substring(0, nMIndex)) / 10000.0f;
                            int n9Index = (csTok.Length - nMIndex - 1);
                            csTok = csTok.Substring((nMIndex - 1), n9Index);
                            nMIndex = csTok.IndexOf("-");
                            csInput = csTok.Substring(nMIndex);
                            csInput = csInput.Remove(103);
                            Angle = TSUtil.ConvertToDouble(csInput) / 10000.0f;
                        }

                        // Zenith in gon with 100 as horizontal. Zenith 90 and slope 10 give an
                        // angle of −0.157 rad, a height difference of +1.564 and a horizontal
                        // distance of 9.877.
                        double dZenith = (Zenith - 100.0) / 200.0 * Math.PI;
                        double dDislivello = fInclDist * System.Math.Sin(dZenith);
                        double dDistanza = fInclDist * System.Math.Cos(dZenith);

                        cPuntoCorrente.Dislivello = -dDislivello;
                        cPuntoCorrente.Distanza = dDistanza;
                        cPuntoCorrente.Angolo = Angle;
                        cPuntoCorrente.AngZenitale = Zenith;
                        cPuntoCorrente.DistInclinata = fInclDist;
                    }
                    else if (nState == 8)//altezza prisma
                    {
                        cPuntoCorrente.HPrisma = TSUtil.ConvertToDouble(csTok);
                        bPrevTokenPunto = false;
                    }

                    csTok = string.Empty;
                    nState = 0;

                    do
                    {
                        ++nI;
                        if (nI >= strLen)
                            break;

                        cCurrCar = csDataZeroSep[nI];

                    } while (cCurrCar == ' ' || cCurrCar == (char)2);

                    if (nI >= strLen)
                        break;

                    if (cCurrCar == (char)39 & bPrevTokenPunto)
                        nState = 6;
                    else if (cCurrCar == (char)39 && !bPrevTokenPunto)
                        nState = 1;
                    else if (cCurrCar == (char)40 && cPuntoCorrente == null)
                        nState = 9;
                    else if (cCurrCar == '?' && cPuntoCorrente != null)
                        nState = 6;
                    else if (cCurrCar == ')')
                        nState = 2;
                    else if (cCurrCar == '+') nState = 3;
                    else if (cCurrCar == '*') nState = 7;
                    else if (cCurrCar == ',') nState = 8;
                }
                else if (bValid && cCurrCar != '\x02' && cCurrCar != '\x03' && cCurrCar != '\r' && cCurrCar != '\n')
                    csTok += cCurrCar;
            }

            return TSErrorCode.NONE;
        }

        /// <summary>
        /// Maps the two coordinate formats to their importers. Both replace cCoordinate with a new
        /// list. Any other format returns TYPENOTFOUND and leaves the list as it was.
        /// </summary>
        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            if (cDataFormat == TSDataFormat.TOPCON_MEMOTOP_MM2_COORD)
                return ImportTopconMm2Coord(csDataIn, ref cCoordinate);
            else if (cDataFormat == TSDataFormat.SOUTH_COORDINATE)
                return ImportSouthCoord(csDataIn, ref cCoordinate);

            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Token parser for South coordinate dumps. It uses the same '_' separator scheme as the
        /// station parsers, but produces a flat point list. Selectors 'x', 'y' and 'z' fill the
        /// coordinates of the current point.
        /// </summary>
        private TSErrorCode ImportSouthCoord(string csDataIn, ref List<TSPoint> cCoordinate)
        {
            cCoordinate = new List<TSPoint>();
            TSPoint cCurrentPointCoord = null;

            int nState = 0;
            string csTok = "";

            int strLen = csDataIn.Length;

            bool bValid = false;
            bool bPointActive = false;
            for (int nI = 0; nI != strLen; nI++)
            {
                char cCurrCar = csDataIn[nI];

                // The ETX trim runs before the STX and LF skip. The ETX character itself is then
                // kept out of the token by the accumulation filter.
                if (cCurrCar == 3)
                {
                    if (csTok.Length > 3)
                        csTok = csTok.Substring(0, (csTok.Length - 4));
                }
                if (cCurrCar == '\x02' || cCurrCar == '\n')
                {
                    continue;
                }
                if (cCurrCar == '_')
                {
                    bValid = true;
                    // This is a separate if, not part of the chain below, so a comment token also
                    // clears bPointActive. It assumes a point is already open.
                    if (nState == 7)
                    {
                        cCurrentPointCoord.Commento = csTok;
                        bPointActive = false;
                    }
                    // A name token starts a new point. The x, y and z tokens that follow are
                    // divided by 1000, so a token 1234567 gives 1234.567. Coordinate tokens
                    // arriving before any name token assume a point exists.
                    if (nState == 3)
                    {
                        cCurrentPointCoord = new TSPoint();
                        cCurrentPointCoord.Nome = csTok;
                        cCoordinate.Add(cCurrentPointCoord);

                        bPointActive = true;
                    }
                    else if (nState == 10)
                        cCurrentPointCoord.X = TSUtil.ConvertToDouble(csTok) / 1000;
                    else if (nState == 11)
                        cCurrentPointCoord.Y = TSUtil.ConvertToDouble(csTok) / 1000;
                    else if (nState == 12)
                        cCurrentPointCoord.Z = TSUtil.ConvertToDouble(csTok) / 1000;

                    csTok = string.Empty;
                    nState = 0;

                    do
                    {
                        ++nI;
                        if (nI >= strLen)
                            break;

                        cCurrCar = csDataIn[nI];

                    } while (cCurrCar == ' ' || cCurrCar == (char)2);

                    if (nI >= strLen)
                        break;

                    // Same selector table as the station parsers, extended with 'x', 'y' and 'z'
                    // for states 10, 11 and 12. Only states 3, 7 and 10 to 12 store anything here;
                    // the other states parse tokens that are then dropped.
                    if (cCurrCar == (char)39 & bPointActive)
                        nState = 6;
                    else if (cCurrCar == (char)39 && !bPointActive)
                        nState = 1;
                    else if (cCurrCar == (char)40 && cCurrentPointCoord == null)
                        nState = 9;
                    else if (cCurrCar == '?' && cCurrentPointCoord != null)
                        nState = 6;
                    else if (cCurrCar == ')')
                        nState = 2;
                    else if (cCurrCar == '+') nState = 3;
                    else if (cCurrCar == '*') nState = 7;
                    else if (cCurrCar == ',') nState = 8;
                    else if (cCurrCar == 'x') nState = 10;
                    else if (cCurrCar == 'y') nState = 11;
                    else if (cCurrCar == 'z') nState = 12;
                }
                else if (bValid && cCurrCar != '\x02' && cCurrCar != '\x03' && cCurrCar != '\r' && cCurrCar != '\n')
                    csTok += cCurrCar;
            }

            return TSErrorCode.NONE;
        }
        /// <summary>
        /// Reads "C" lines with GS-separated fields into a new coordinate list. The fields are
        /// name, prism height, one unused numeric field, then X, Y and Z. Lines with fewer than 7
        /// fields are skipped.
        /// </summary>
        private TSErrorCode ImportTopconMm2Coord(string csDataIn, ref List<TSPoint> cCoordinate)
        {
            const char cK = (char)29;
            cCoordinate = new List<TSPoint>();

            string[] csLines = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            for (int nI = 0; nI != csLines.Length; nI++)
            {
                string sLine = csLines[nI];
                if (string.IsNullOrEmpty(sLine))
                    continue;

                string[] csTokens = sLine.Split(new char[] { cK });

                if (sLine.StartsWith("C|") && csTokens.Length >= 7)
                {
                    string csTargetName = csTokens[1];
                    string cstrHeightPrisma = csTokens[2];
                    double cAngle = TSUtil.ConvertToDouble(csTokens[3]);
                    double cX = TSUtil.ConvertToDouble(csTokens[4]);
                    double cY = TSUtil.ConvertToDouble(csTokens[5]);
                    double cZ = TSUtil.ConvertToDouble(csTokens[6]);
                    TSPoint cPunto = new TSPoint(csTargetName, cX, cY, cZ, cstrHeightPrisma);
                    cCoordinate.Add(cPunto);
                }
            }
            return TSErrorCode.NONE;
        }

        /// <summary>
        /// Fixed-width text field: truncates to nLen or pads on the right with spaces. "P1" at
        /// width 10 becomes "P1" followed by eight spaces.
        /// </summary>
        private string FormatString(string csInfo, int nLen)
        {
            if (nLen < csInfo.Length)
            {
                csInfo = csInfo.Substring(0, nLen);
            }

            string csFill = "";
            int nToFill = nLen - csInfo.Length;
            for (int nI = 0; nI < nToFill; nI++)
            {
                csFill += (char)(32);
            }
            csInfo += csFill;

            return csInfo;
        }

        /// <summary>
        /// Fixed-width numeric field: truncates to the first nLen characters or pads on the left
        /// with '0' (48). "125000" at width 10 becomes "0000125000".
        /// </summary>
        private string FormatNumber(string csInfo, int nLen)
        {
            if (nLen < csInfo.Length)
            {
                csInfo = csInfo.Substring(0, nLen);
            }

            string csFill = "";
            int nToFill = nLen - csInfo.Length;
            for (int nI = 0; nI < nToFill; nI++)
            {
                csFill += (char)(48);
            }
            csInfo = csFill + csInfo;

            return csInfo;
        }

        /// <summary>
        /// Uploads coordinates for two protocols and returns STOP when the end mark has been
        /// written, or TYPENOTFOUND for other types. Each point is followed by a 500 ms wait, so
        /// 100 points take at least 50 seconds. Bytes the instrument sends back are read and
        /// discarded, not checked. nIdex and csDataCorr are not used.
        /// </summary>
        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int nIdex, ref string csDataCorr)
        {
            if (TSCommunicationType.TOPCON_GPT_6000_8000 == cType)
            {
                string csBase;

                for (int nI = 0; nI < cCoordinate.Count; nI++)
                {
                    TSObject cPoint = cCoordinate[nI];

                    // Plain comma-separated record per point, using the current culture's "n4"
                    // format. With '.' as the decimal separator, P1 at (12.5, 3, 1.25) is sent as
                    // "P1,12.5000,3.0000,1.2500," followed by CR LF from WriteLine.
                    csBase = cPoint.Nome + "," +
                        cPoint.X.ToString("n4") + "," + cPoint.Y.ToString("n4") + "," + cPoint.Z.ToString("n4") + ",";

                    WriteLine(cSerialPort, csBase);

                    // The wait gives the instrument time to reply, and the reply is then drained,
                    // so the input buffer does not fill up during long uploads.
                    System.Threading.Thread.Sleep(500);
                    int nToRead = cSerialPort.BytesToRead;
                    byte[] arData = new byte[nToRead];

                    cSerialPort.Read(arData, 0, nToRead);
                }

                // End of transmission is EOT CR LF, written directly as bytes instead of through
                // WriteLine, so no extra CR LF follows it.
                csBase = "";
                char csChar = (char)4;
                csBase += csChar;
                csChar = (char)13;
                csBase += csChar;
                csChar = (char)10;
                csBase += csChar;

                byte[] buff = TSUtil.ConvertStringToBytes(csBase);
                cSerialPort.Write(buff, 0, buff.Length);

                return TSErrorCode.STOP;
            }
            else if (TSCommunicationType.TOPCON_GPT_3100 == cType)
            {
                string csBase;
                char cMessageBase;

                cMessageBase = (char)3;
                // Two STX…ETX framed header records open the upload, the second being a fixed job
                // header. WriteLine adds CR LF after each.
                WriteLine(cSerialPort, Convert.ToString(((char)(2))) + "F00F000" + Convert.ToString(((char)(3))));
                WriteLine(cSerialPort, Convert.ToString(((char)(2))) +
                    "Lavoro    " +
                    "+01001" +
                    "." +
                    "000000000000" +
                    "-000001" +
                    "S060" + Convert.ToString(((char)(3))));

                for (int nI = 0; nI < cCoordinate.Count; nI++)
                {
                    TSObject cPoint = cCoordinate[nI];

                    string cstrX = string.Empty;
                    string cstrY = string.Empty;
                    string cstrZ = string.Empty;
                    // Each coordinate is written as its "n4" text with the '.' removed and
                    // left-padded to 10 characters. A non-negative value is preceded by '+', so X
                    // = 12.5 becomes "x+0000125000" when '.' is the decimal separator. Negative
                    // values get no '+', and their minus sign from the formatted text stays inside
                    // the padded field.
                    if (cPoint.X >= 0)
                    {
                        cstrX = "x" + ((char)(43));
                        cstrX += FormatNumber((cPoint.X).ToString("n4").Replace(".", ""), 10);
                    }
                    else
                    {
                        cstrX = "x";
                        cstrX += FormatNumber((cPoint.X).ToString("n4").Replace(".", ""), 10);
                    }

                    if (cPoint.Y >= 0)
                    {
                        cstrY = "y" + ((char)(43));
                        cstrY += FormatNumber((cPoint.Y).ToString("n4").Replace(".", ""), 10);
                    }
                    else
                    {
                        cstrY = "y";
                        cstrY += FormatNumber((cPoint.Y).ToString("n4").Replace(".", ""), 10);
                    }

                    if (cPoint.Z >= 0)
                    {
                        cstrZ = "z" + ((char)(43));
                        cstrZ += FormatNumber((cPoint.Z).ToString("n4").Replace(".", ""), 10);
                    }
                    else
                    {
                        cstrZ = "z";
                        cstrZ += FormatNumber((cPoint.Z).ToString("n4").Replace(".", ""), 10);
                    }


                    // Record layout: "_+", the name padded to 10 characters, then "_ x…", "_ y…"
                    // and "_ z…". P1 at X = 12.5 starts with "_+P1" plus eight spaces, then "_
                    // x+0000125000".
                    csBase = "" + ((char)(95)) + ((char)(43)) + FormatString(cPoint.Nome, 10) + ((char)(95)) + " " + cstrX + ((char)(95)) + " " + cstrY + ((char)(95)) + " " + cstrZ;

                    WriteLine(cSerialPort, csBase);

                    System.Threading.Thread.Sleep(500);
                    int nToRead = cSerialPort.BytesToRead;
                    byte[] arData = new byte[nToRead];

                    cSerialPort.Read(arData, 0, nToRead);
                }

                // The closing record is STX EOT ETX CR LF. WriteLine appends a second CR LF after
                // it.
                cMessageBase = (char)2;
                csBase = Convert.ToString(cMessageBase);
                cMessageBase = (char)4;
                csBase += Convert.ToString(cMessageBase);
                cMessageBase = (char)3;
                csBase += Convert.ToString(cMessageBase);
                cMessageBase = (char)13;
                csBase += Convert.ToString(cMessageBase);
                cMessageBase = (char)10;
                csBase += Convert.ToString(cMessageBase);

                WriteLine(cSerialPort, csBase);
                return TSErrorCode.STOP;
            }

            return TSErrorCode.TYPENOTFOUND;
        }
        /// <summary>
        /// Appends CR LF and writes the text through SerialPort.Write(string), which encodes it
        /// with the port's Encoding. It returns true unconditionally; any write exception reaches
        /// the caller.
        /// </summary>
        private bool WriteLine(SerialPort cSerialPort, string csData)
        {
            char csCR = (char)13;
            char csLF = (char)10;
            csData += csCR;
            csData += csLF;
            byte[] buff = TSUtil.ConvertStringToBytes(csData);
            cSerialPort.Write(csData);


            return true;
        }
        /// <summary>
        /// No file export is supported. It always returns TYPENOTFOUND with an empty output string.
        /// </summary>
        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            csDataOut = "";
            return TSErrorCode.TYPENOTFOUND;
        }
        /// <summary>
        /// Writes the bytes produced by TSUtil.ConvertStringToBytes. On any exception it shows a
        /// modal error box and returns false, so it must run where a Windows Forms message box can
        /// be displayed.
        /// </summary>
        private bool SendData(SerialPort cSerialPort, string csData)
        {
            try
            {
                byte[] buff = TSUtil.ConvertStringToBytes(csData);
                cSerialPort.Write(buff, 0, buff.Length);
            }
            catch (Exception ex)
            {

                System.Windows.Forms.MessageBox.Show(ex.Message, "Errore", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
