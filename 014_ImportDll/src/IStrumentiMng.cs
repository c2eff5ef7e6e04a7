/*
 * Turns raw survey data from several total-station and GPS formats into lists of stations with
 * their measured points, and turns coordinate lists back into SDR-style text or serial output.
 * ExtractDataByDataType is the import entry: it picks one parser per TSDataFormat. Each text
 * parser splits the input on CRLF and walks the rows in order, keeping a current station that
 * receives every point row until the next station row. Fields are cut by character position, by
 * commas or by spaces depending on the format, while MM3 is read as XML. Export goes through
 * ExportDataByDataType or ExportDataToStation, which build padded fixed-width lines with SDR_FIS
 * and SDR_GPS_FIS; no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Windows.Forms;
using System.Xml;
using Interfaces;

namespace ImportDll
{
    /// <summary>
    /// Implements IUserInterface: the public members describe brands and instruments and convert
    /// data in both directions, while the private Import methods do the per-format parsing.
    /// </summary>
    public class IStrumentiMng : IUserInterface
    {
        private enum TSPointType
        {
            anNone = 0,
            anStaz = 1,
            anPoint = 2
        }


        /// <summary>
        /// Keeps nothing: the parsers get their data as a string argument, not from a file set
        /// here.
        /// </summary>
        public void SetFileName(string csFile)
        {
        }


        public string GetName()
        {
            return "Strumenti Sokkia";
        }


        /// <summary>
        /// Brand list; the first argument of each entry is the key that GetStrumenti repeats as
        /// second argument to attach an instrument to its brand.
        /// </summary>
        public List<IStrumento> GetMarche()
        {
            List<IStrumento> cMarche = new List<IStrumento>();

            IStrumento item;


            item = new IStrumento("SOKKIA", "Sokkia");
            cMarche.Add(item);

            item = new IStrumento("KOLIDA", "Kolida");
            cMarche.Add(item);

            item = new IStrumento("ZEISS", "Zeiss");
            cMarche.Add(item);

            return cMarche;
        }


        /// <summary>
        /// Each entry gives an instrument key, its brand key from GetMarche, a display label, a
        /// file extension, the TSDataFormat later handed to ExtractDataByDataType and the
        /// TSCommunicationType used for serial reads.
        /// </summary>
        public List<IStrumento> GetStrumenti()
        {
            List<IStrumento> cStrumenti = new List<IStrumento>();

            IStrumento item;


            item = new IStrumento("SOKKIA_SDR", "SOKKIA", "Sokkia Formato SDR", ".sdr", TSDataFormat.SOKKIA_SDR,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_MM3", "SOKKIA", "Sokkia Formato MM3", ".mm3", TSDataFormat.SOKKIA_MM3,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_SDR_600", "SOKKIA", "Sokkia PowerSet 600", ".sdr", TSDataFormat.SOKKIA_SDR_600,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_SDR_3000", "SOKKIA", "Sokkia PowerSet 3000", ".sdr",
                                  TSDataFormat.SOKKIA_SDR_3000, TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_SDR_SET2X", "SOKKIA", "Sokkia SET2X", ".sdr", TSDataFormat.SOKKIA_SDR_SET2X,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_SET3C", "SOKKIA", "Sokkia SET3C", ".txt", TSDataFormat.SOKKIA_SET3C,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_SET5_PSION", "SOKKIA", "Sokkia Set 5 Psion", ".dat",
                                  TSDataFormat.SOKKIA_SET5_PSION, TSCommunicationType.SOKKIA_SET5_PSION, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_SET_5X_SDR", "SOKKIA", "Sokkia Set 5x SDR", ".sdr", TSDataFormat.SOKKIA_SET_5X_SDR,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("SOKKIA_SDR_GPS", "SOKKIA", "Sokkia GPS Formato SDR", ".sdr",
                                  TSDataFormat.SOKKIA_GPS_SDR, TSCommunicationType.GPS, false, false, false);
            cStrumenti.Add(item);

            item = new IStrumento("SOKKIA_TXT_GPS", "SOKKIA", "Sokkia GPS TXT", ".txt", TSDataFormat.SOKKIA_GPS_TXT,
                                  TSCommunicationType.GPS, false, false, false);
            cStrumenti.Add(item);


            // Labelled KTS-442R but tied to TSDataFormat.SOKKIA_SDR, so its data is parsed by
            // ImportSokkiaSDR and not by a Kolida routine.
            item = new IStrumento("KTS-440R", "KOLIDA", "KTS-442R", ".txt", TSDataFormat.SOKKIA_SDR,
                                  TSCommunicationType.DEFAULT, false, false, false);
            cStrumenti.Add(item);

            item = new IStrumento("KTS-442RLC", "KOLIDA", "KTS-442RLC", ".txt", TSDataFormat.KOLIDA_KTS442RLC,
                                  TSCommunicationType.DEFAULT, false, false, false);
            cStrumenti.Add(item);

            item = new IStrumento("KTS-445", "KOLIDA", "KTS-445", ".txt", TSDataFormat.KOLIDA_KTS445,
                                  TSCommunicationType.DEFAULT, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("ZEISS_ELTA", "ZEISS", "Zeiss Elta", ".txt", TSDataFormat.ZEISS_ELTA,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);


            item = new IStrumento("ZEISS_ELTA_50R", "ZEISS", "Zeiss Elta 50R", ".txt", TSDataFormat.ZEISS_ELTA50R,
                                  TSCommunicationType.SOKKIA_SDR, false, false, false);
            cStrumenti.Add(item);

            return cStrumenti;
        }


        /// <summary>
        /// Serial job-list reading is not handled here: this and ReadLavoriFromStation answer
        /// TYPENOTFOUND for every communication type and leave nStato as it was.
        /// </summary>
        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort,
                                                      ref int nStato)
        {
            return TSErrorCode.TYPENOTFOUND;
        }


        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato,
                                                 ref string csLineOut, out string csValue)
        {
            csValue = "";
            return TSErrorCode.TYPENOTFOUND;
        }


        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato,
                                                    string csIdLavoro, string csProtocollo)
        {
            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Polled read: only SOKKIA_SET5_PSION is served, and each call hands back whatever arrived
        /// since the last call, so the caller must loop and concatenate the chunks until STOP.
        /// </summary>
        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato,
                                               out string csLineOut, ref string csDataCorr)
        {
            csLineOut = "";
            if (cType != TSCommunicationType.SOKKIA_SET5_PSION)
            {
                return TSErrorCode.TYPENOTFOUND;
            }


            // ReadExisting does not wait for data; an empty string is a normal result and yields
            // OK, so the loop simply polls again.
            string csLineIn = cSerialPort.ReadExisting();
            csLineOut = csLineIn;
            // The END marker is looked for only in the chunk read by this call; the chunk holding
            // it is still returned in csLineOut before STOP.
            if (!String.IsNullOrEmpty(csLineIn) && csLineIn.Contains("END\r\n"))
            {
                return TSErrorCode.STOP;
            }


            return TSErrorCode.OK;
        }


        /// <summary>
        /// Dispatches on the format; a format with no branch, such as SOKKIA_SET_5X_SDR, returns
        /// TYPENOTFOUND and leaves cLibretto alone. The SDR, MM3, SDR600, SDR3000, SET3C, SET2X,
        /// GPS_SDR and both Kolida parsers replace cLibretto with a new list, while the Psion,
        /// Zeiss and GPS text parsers append to the list passed in, which therefore must not be
        /// null for them.
        /// </summary>
        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn,
                                                 ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            if (cDataFormat == TSDataFormat.KOLIDA_KTS442RLC)
            {
                return ImportKOLIDAKTS442RLC(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.KOLIDA_KTS445)
            {
                return ImportKOLIDAKTS445(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_SDR)
            {
                return ImportSokkiaSDR(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_MM3)
            {
                return ImportSokkiaMM3(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_SDR_600)
            {
                return ImportSokkiaSDR600(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_SDR_3000)
            {
                return ImportSokkiaSDR3000(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_SET3C)
            {
                return ImportSokkiaSDRSet3C(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_SDR_SET2X)
            {
                return ImportSokkiaSDRSet2x(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_SET5_PSION)
            {
                return ImportSokkiaSet5Psion(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_SET5E_PSION)
            {
                return ImportSokkiaSet5EPsion(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_GPS_SDR)
            {
                return ImportSokkiaGPS_SDR(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.ZEISS_ELTA)
            {
                return ImportZeissElta(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.ZEISS_ELTA50R)
            {
                return ImportZeissElta50R(csDataIn, ref cLibretto);
            }

            if (cDataFormat == TSDataFormat.SOKKIA_GPS_TXT)
            {
                return ImportSokkiaTxtGps(csDataIn, ref cLibretto);
            }
            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Fixed-width Kolida KTS-445 parser: the first four characters of a row pick its kind,
        /// 03NM sets the prism height, 09F1 adds a point to the current station and 02TP or 08KI
        /// selects or creates a station.
        /// </summary>
        private TSErrorCode ImportKOLIDAKTS445(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);


            string csNome;
            string csCod;
            double nHPrismaCorr = 0;

            foreach (string csRow in values)
            {
                // Rows under four characters cannot carry the header and are skipped before
                // Substring(0, 4) is taken.
                if (String.IsNullOrEmpty(csRow) || csRow.Length < 4)
                {
                    continue;
                }

                string csIntestazione = csRow.Substring(0, 4);
                if (csIntestazione != "02TP" && csIntestazione != "08KI")
                {
                    if (csIntestazione == "03NM")
                    {
                        // The prism height persists for every later point row until the next 03NM
                        // row, and is also the height given to stations created after it.
                        nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 5));
                    }
                    else if (csIntestazione == "09F1")
                    {
                        /* Costruisco il punto. */
                        if (cCurrLib == null)
                        {
                            // A point that comes before any station row gets a station named
                            // "100", created once and then reused as the current station.
                            cCurrLib = new TSStation();
                            cLibretto.Add(cCurrLib);
                            cCurrLib.Nome = "100";
                        }

                        // Point id comes from columns 19-24 and the label from 77-92, so a 09F1
                        // row shorter than 93 characters makes Substring throw, and nothing in
                        // this method catches it.
                        string csIdPunto = TSUtil.TrimLeadingZero(csRow.Substring(19, 6).Trim());
                        csCod = csRow.Substring(33, 3);
                        csCod = csCod.Trim();
                        csCod = TSUtil.TrimLeadingZero(csCod);

                        double dDist = TSUtil.ConvertToDouble(csRow.Substring(52, 8).Trim());
                        double dZen = TSUtil.ConvertToDouble(csRow.Substring(68, 8).Trim());
                        double dAng = TSUtil.ConvertToDouble(csRow.Substring(36, 8).Trim());

                        csNome = csRow.Substring(77, 16);
                        csNome = csNome.TrimEnd();


                        // Arguments go to the six-argument TSPoint constructor in this method's
                        // own order; other importers in this class pass that constructor a
                        // different sequence of values.
                        TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, nHPrismaCorr, dZen, dDist, dAng);

                        cCurrLib.ListaPunti.Add(cPointTmp);
                    }

                    continue;
                }

                // e' una stazione
                csCod = csRow.Substring(5, 4);
                csCod = csCod.Trim();
                csCod = TSUtil.TrimLeadingZero(csCod);
                // An existing station with the same code becomes current again and keeps the
                // height it was created with.
                TSStation cLibTmp = FindStazione(cLibretto, csCod);
                if (cLibTmp != null)
                {
                    cCurrLib = cLibTmp;
                    continue;
                }

                cCurrLib = new TSStation();
                cLibretto.Add(cCurrLib);
                cCurrLib.Nome = csCod;
                // The station height is the latest 03NM value, or 0 when none has been read yet.
                cCurrLib.HStrumento = nHPrismaCorr;
            }
            return TSErrorCode.OK;
        }


        /// <summary>
        /// Same row scheme as the KTS-445 parser, but stations are 02TP or 02KI rows, the field
        /// columns differ and points that come before any station are dropped instead of getting a
        /// default station.
        /// </summary>
        private TSErrorCode ImportKOLIDAKTS442RLC(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);
            string csNome;
            string csCod;
            double nHPrismaCorr = 0;

            foreach (string csRow in values)
            {
                if (String.IsNullOrEmpty(csRow) || csRow.Length < 4)
                    continue;

                string csIntestazione = csRow.Substring(0, 4);
                if (csIntestazione != "02TP" && csIntestazione != "02KI")
                {
                    if (csIntestazione == "03NM")
                    {
                        nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 5));
                    }
                    else if (csIntestazione == "09F1")
                    {
                        /* Costruisco il punto. */
                        if (cCurrLib == null)
                        {
                            continue;
                        }

                        // The point id is columns 20-25 with blanks and leading zeros stripped;
                        // distance, zenith and angle come from columns 53, 69 and 35, eight
                        // characters each.
                        string csIdPunto = csRow.Substring(20, 6);
                        csIdPunto = csIdPunto.Trim();
                        csIdPunto = TSUtil.TrimLeadingZero(csIdPunto);
                        double dDist = TSUtil.ConvertToDouble(csRow.Substring(53, 8).Trim());
                        double dZen = TSUtil.ConvertToDouble(csRow.Substring(69, 8).Trim());
                        double dAng = TSUtil.ConvertToDouble(csRow.Substring(35, 8).Trim());

                        // The label is read from columns 84-99, so a 09F1 row must be at least 100
                        // characters long.
                        csNome = csRow.Substring(84, 16);
                        csNome = csNome.TrimEnd();

                        TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, nHPrismaCorr, dZen, dDist, dAng);

                        cCurrLib.ListaPunti.Add(cPointTmp);
                    }

                    continue;
                }

                // e' una stazione
                csCod = csRow.Substring(5, 4);
                csCod = csCod.Trim();
                csCod = TSUtil.TrimLeadingZero(csCod);
                TSStation cLibTmp = FindStazione(cLibretto, csCod);
                if (cLibTmp != null)
                {
                    cCurrLib = cLibTmp;
                    continue;
                }

                cCurrLib = new TSStation();
                cLibretto.Add(cCurrLib);
                cCurrLib.Nome = csCod;
                // A new station takes its height from columns 68-73 and its comment from 84-99, so
                // station rows also need 100 characters.
                double dHStation = TSUtil.ConvertToDouble(csRow.Substring(68, 6));
                cCurrLib.HStrumento = dHStation;

                csNome = csRow.Substring(84, 16);
                csNome = csNome.TrimEnd();
                cCurrLib.Commento = csNome;
            }
            return TSErrorCode.OK;
        }


        /// <summary>
        /// Finds csTok in the line and returns in csNode the text after it, up to nTok
        /// space-separated words. Tracing "KR 100 200 HD 5" with tag KR: the remainder is "100 200
        /// HD 5", and nTok 1 yields "100" while nTok 2 yields "100 200". It returns false only when
        /// the tag is absent.
        /// </summary>
        bool ZeissGetToken(string csLinea, string csTok, ref string csNode, int nTok = 1)
        {
            csNode = "";

            // The first occurrence anywhere in the line counts, not only at the start of a field,
            // so a short tag can also be found inside longer text.
            int nIndex = csLinea.IndexOf(csTok);
            if (nIndex < 0)
            {
                return false;
            }

            csTok = csLinea.Substring(nIndex + csTok.Length, csLinea.Length - nIndex - csTok.Length);
            csTok = csTok.TrimStart();

            int nSpazi = 0;

            // Runs of spaces are collapsed to one space, and after each space the index jumps to
            // the next non-space character.
            for (int i = 0; i < csTok.Length; i++)
            {
                if (csTok[i] == ' ')
                {
                    nSpazi++;

                    /* Aggiungo solo uno spazio tra una parola e l'altra. */
                    csNode += " ";

                    for (int y = i; y < csTok.Length; y++)
                    {
                        if (csTok[y] != ' ')
                        {
                            i = y;
                            break;
                        }
                    }
                }

                // Stops at the nTok-th space or at a '|' separator, so a value never runs into the
                // next pipe-delimited field.
                if (nSpazi == nTok || csTok[i] == '|')
                    break;

                csNode += csTok[i];
            }

            // Drops the single space added just before the break, e.g. "100 " becomes "100".
            csNode = csNode.TrimEnd();
            return true;
        }


        /// <summary>
        /// Removes every leading '0': "00450" gives "450" and "000" gives an empty string.
        /// </summary>
        string QT_TrimLeadingZero(string csLinea)
        {
            string csOut = csLinea;
            int nZeri = 0;

            for (int i = 0; i < csOut.Length; i++)
            {
                if (csOut[i] != '0')
                    break;

                nZeri++;
            }

            return csOut.Substring(nZeri);
        }


        /// <summary>
        /// Line-based Zeiss Elta 50R parser driven by ZeissGetToken: height lines set the prism and
        /// station heights, and measurement lines tagged KR or PI1 yield a station name, a point
        /// name and either horizontal-distance or slope-distance values. Stations are appended to
        /// the list passed in, and any exception ends the import with a message box and ERROR.
        /// </summary>
        private TSErrorCode ImportZeissElta50R(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);

            string csOut = "";
            string csOldSta = "";
            string csStaName = "";
            string csStaComment = "";
            string csPointName = "";
            string csPointComment = "";
            double dHSta = 0;
            double dHPrism = 0;
            TSStation cCorrStation = null;
            TSPoint cCorrPoint = null;

            for (int i = 0; i < values.Length; i++)
            {
                try
                {
                    string csWork = values[i];
                    if (String.IsNullOrEmpty(csWork))
                        continue;

                    // Lines of 14 characters or fewer are skipped before any token search.
                    if (csWork.Length <= 14)
                        continue;

                    csWork.Remove(10);
                    csWork.Remove(13);

                    if (String.IsNullOrEmpty(csWork))
                        continue;

                    // Height lines carry a TR, TI or TG tag plus either the th/ih pair or the
                    // hp/hs pair; the prism height is kept even when the matching station height
                    // is absent.
                    if (ZeissGetToken(csWork, "TR", ref csOut) ||
                        ZeissGetToken(csWork, "TI", ref csOut) ||
                        ZeissGetToken(csWork, "TG", ref csOut))
                    {
                        if (ZeissGetToken(csWork, "th", ref csOut))
                        {
                            dHPrism = TSUtil.ConvertToDouble(csOut); //hp
                            if (!ZeissGetToken(csWork, "ih", ref csOut))
                            {
                                continue;
                            }

                            dHSta = TSUtil.ConvertToDouble(csOut); //hs
                            continue;
                        }

                        if (ZeissGetToken(csWork, "hp", ref csOut))
                        {
                            dHPrism = TSUtil.ConvertToDouble(csOut); //hp
                            if (!ZeissGetToken(csWork, "hs", ref csOut))
                            {
                                continue;
                            }

                            dHSta = TSUtil.ConvertToDouble(csOut); //hs
                            continue;
                        }
                    }

                    // The Length check below uses the value of whichever call succeeded: the first
                    // word after KR, or two words after PI1 when KR is absent.
                    if (ZeissGetToken(csWork, "KR", ref csOut) || ZeissGetToken(csWork, "PI1", ref csOut, 2))
                    {
                        if (csOut.Length < 3)
                        {
                            continue;
                        }

                        // PI1 value example: "00101 205" gives station "101" (a five-character
                        // first word keeps its last three) and point "205"; a value with no space
                        // makes index [1] throw, which the catch turns into ERROR.
                        if (ZeissGetToken(csWork, "PI1", ref csOut, 2) && csOut.Length >= 5)
                        {
                            csStaName = csOut.Split(' ')[0];
                            if (csStaName.Length == 5)
                            {
                                csStaName = csStaName.Substring(2, 3);
                            }

                            csPointName = csOut.Split(' ')[1];
                        }


                        // KR values are cut by position: "101 205" gives station "101" and point
                        // "205" from the first and last three characters.
                        if (ZeissGetToken(csWork, "KR", ref csOut, 2) && csOut.Length >= 5)
                        {
                            csStaName = csOut.Substring(0, 3);
                            csPointName = csOut.Substring(csOut.Length - 3);
                        }

                        /* Se non ho una stazione salto il punto. */
                        if (csStaName.Length == 0)
                        {
                            continue;
                        }

                        // A new station is created whenever the name differs from the previous
                        // line's, without searching earlier stations, so a name that comes back
                        // later gets a second station object.
                        if (csStaName != csOldSta)
                        {
                            cCorrStation = new TSStation(csStaName, csStaComment);
                            cCorrStation.Commento = csPointComment;
                            cLibretto.Add(cCorrStation);
                            // The station takes the station height from the most recent height
                            // line, 0 if none came before it.
                            cCorrStation.HStrumento = dHSta;
                        }

                        csOldSta = csStaName;

                        /* Se il punto ha lo stesso nome che vado ad inserire lo salto. */
                        if (ExistPointName(cCorrStation.ListaPunti, csPointName))
                        {
                            continue;
                        }

                        cCorrPoint = new TSPoint();
                        cCorrPoint.Nome = csPointName;
                        // HD lines need Hz and then |h; if a later tag is missing the point is
                        // dropped, not added half-filled.
                        if (ZeissGetToken(csWork, "HD", ref csOut))
                        {
                            cCorrPoint.Distanza = TSUtil.ConvertToDouble(csOut);
                            if (!ZeissGetToken(csWork, "Hz", ref csOut))
                            {
                                continue;
                            }

                            cCorrPoint.Angolo = TSUtil.ConvertToDouble(csOut);
                            if (!ZeissGetToken(csWork, "|h", ref csOut))
                            {
                                continue;
                            }

                            cCorrPoint.Dislivello = TSUtil.ConvertToDouble(csOut);
                            cCorrPoint.HPrisma = dHPrism;
                            // CalcInfoIncl runs only after distance, angle, height difference and
                            // prism height are set, and it is given the station height.
                            cCorrPoint.CalcInfoIncl(dHSta);

                            cCorrStation.ListaPunti.Add(cCorrPoint);

                            continue;
                        }

                        // SD lines need Hz and V1; the slope distance, horizontal angle and zenith
                        // angle are stored before CalcInfoDisl runs.
                        if (ZeissGetToken(csWork, "SD", ref csOut))
                        {
                            cCorrPoint.DistInclinata = TSUtil.ConvertToDouble(csOut);
                            if (!ZeissGetToken(csWork, "Hz", ref csOut))
                            {
                                continue;
                            }

                            cCorrPoint.Angolo = TSUtil.ConvertToDouble(csOut);
                            if (!ZeissGetToken(csWork, "V1", ref csOut))
                            {
                                continue;
                            }

                            cCorrPoint.AngZenitale = TSUtil.ConvertToDouble(csOut);
                            cCorrPoint.HPrisma = dHPrism;
                            cCorrPoint.CalcInfoDisl();

                            cCorrStation.ListaPunti.Add(cCorrPoint);
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception ex)
                {
                    // Points and stations added before the failing line stay in the caller's list
                    // even though ERROR is returned.
                    MessageBox.Show(ex.Message);
                    return TSErrorCode.ERROR;
                }
            }


            return TSErrorCode.OK;
        }


        /// <summary>
        /// Comma-separated SET3C parser: rows whose first field is "M" select or create a station,
        /// and every other row is a point of the current station.
        /// </summary>
        private TSErrorCode ImportSokkiaSDRSet3C(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);

            string csNome;
            string csCod;
            double nHSta = 0;


            foreach (string csRow in values)
            {
                if (String.IsNullOrEmpty(csRow))
                    continue;

                // Fields are split on commas only and not trimmed here; a missing field index
                // throws an exception that leaves the method.
                string[] valuesTmp = csRow.Split(new[] { "," }, StringSplitOptions.None);
                string csTp = valuesTmp[0];

                if (csTp == "M")
                {
                    // Station rows use field 2 as the code, field 3 as the comment and field 4 as
                    // the height; a code seen before just becomes current again.
                    csCod = valuesTmp[2];
                    csCod = csCod.Trim();
                    csCod = TSUtil.TrimLeadingZero(csCod);
                    TSStation cLibTmp = FindStazione(cLibretto, csCod);
                    if (cLibTmp != null)
                    {
                        cCurrLib = cLibTmp;
                        continue;
                    }

                    cCurrLib = new TSStation();
                    cLibretto.Add(cCurrLib);
                    cCurrLib.Nome = csCod;
                    nHSta = TSUtil.ConvertToDouble(valuesTmp[4]);
                    cCurrLib.HStrumento = nHSta;
                    csNome = valuesTmp[3];
                    cCurrLib.Commento = csNome;

                    continue;
                }

                /* Costruisco il punto. */
                if (cCurrLib == null)
                    continue;

                // On point rows the first field is the point id, with blanks and leading zeros
                // stripped.
                string csIdPunto = csTp;
                csIdPunto = csIdPunto.Trim();
                csIdPunto = TSUtil.TrimLeadingZero(csIdPunto);
                // Angle, distance and zenith come from fields 6, 7 and 8, so a point row needs at
                // least nine fields.
                double dDist = TSUtil.ConvertToDouble(valuesTmp[7].Trim());
                double dZen = TSUtil.ConvertToDouble(valuesTmp[8].Trim());
                double dAng = TSUtil.ConvertToDouble(valuesTmp[6].Trim());
                // Field 4 of the point row overwrites nHSta and becomes this point's height; the
                // station's own height is not touched.
                nHSta = TSUtil.ConvertToDouble(valuesTmp[4]);

                csNome = valuesTmp[3];
                csNome = csNome.TrimEnd();

                TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, nHSta, dZen, dDist, dAng);
                cCurrLib.ListaPunti.Add(cPointTmp);
            }
            return TSErrorCode.OK;
        }


        /// <summary>
        /// Fixed-width SET2X parser on the same header scheme as SDR3000: 03NM prism height, 09MC
        /// or 09F1 points, 02TP or 02KI stations.
        /// </summary>
        private TSErrorCode ImportSokkiaSDRSet2x(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);

            string csNome;
            string csCod;
            double nHPrismaCorr = 0;

            foreach (string csRow in values)
            {
                if (String.IsNullOrEmpty(csRow) || csRow.Length < 4)
                    continue;

                string csIntestazione = csRow.Substring(0, 4);
                if (csIntestazione != "02TP" && csIntestazione != "02KI")
                {
                    if (csIntestazione == "03NM")
                    {
                        nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 5));
                    }
                    else if (csIntestazione == "09MC" || csIntestazione == "09F1")
                    {
                        /* Costruisco il punto. */
                        if (cCurrLib == null)
                            continue;

                        // Point id from columns 6-11, angle 12-19, distance 22-29, zenith 32-39
                        // and label 42-57, so point rows need 58 characters.
                        string csIdPunto = csRow.Substring(6, 6);
                        csIdPunto = csIdPunto.Trim();
                        csIdPunto = TSUtil.TrimLeadingZero(csIdPunto);

                        double dDist = TSUtil.ConvertToDouble(csRow.Substring(22, 8).Trim());
                        double dZen = TSUtil.ConvertToDouble(csRow.Substring(32, 8).Trim());
                        double dAng = TSUtil.ConvertToDouble(csRow.Substring(12, 8).Trim());

                        csNome = csRow.Substring(42, 16);
                        csNome = csNome.TrimEnd();


                        TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, nHPrismaCorr, dZen, dDist, dAng);
                        cCurrLib.ListaPunti.Add(cPointTmp);
                    }

                    continue;
                }

                // e' una stazione
                csCod = csRow.Substring(4, 4);
                csCod = csCod.Trim();
                csCod = TSUtil.TrimLeadingZero(csCod);
                // The station code comes from columns 4-7; a known code becomes current again
                // without rereading height or comment.
                TSStation cLibTmp = FindStazione(cLibretto, csCod);
                if (cLibTmp != null)
                {
                    cCurrLib = cLibTmp;
                    continue;
                }

                cCurrLib = new TSStation();
                cLibretto.Add(cCurrLib);
                cCurrLib.Nome = csCod;
                // New stations read height from columns 37-42 and comment from 48-63, so station
                // rows need 64 characters.
                double dHStation = TSUtil.ConvertToDouble(csRow.Substring(37, 6));
                cCurrLib.HStrumento = dHStation;

                csNome = csRow.Substring(48, 16);
                csNome = csNome.TrimEnd();
                cCurrLib.Commento = csNome;
            }
            return TSErrorCode.OK;
        }


        /// <summary>
        /// Space-separated Psion SET5 parser using a small state machine: STAZIONE starts a
        /// station, and ST.SUC., ST.OR. and PT headers set nTipoPunto to 1, 2 or 3, which decides
        /// how the following data rows are read. Stations are appended to the caller's list and an
        /// END row stops parsing.
        /// </summary>
        private TSErrorCode ImportSokkiaSet5Psion(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);
            int nTipoPunto = -1;

            double dHSta = 0;
            double dCorr = 0;

            TSStation cCurrLib = null;

            foreach (string rigaIn in values)
            {
                string riga = rigaIn;
                // Removes any bare line feed left inside a row after the CRLF split, so "END\n"
                // still matches the stop test below.
                riga = rigaIn.Replace("\n", "");
                if (String.IsNullOrEmpty(riga))
                {
                    continue;
                }

                // Everything after the END row is ignored.
                if (riga == "END")
                {
                    break;
                }

                string csTitle = "";
                // Empty tokens are dropped, so runs of spaces act as one separator and field
                // indexes stay stable.
                string[] campi = riga.Split(new[] { " " }, StringSplitOptions.None);
                List<string> terminatedList = new List<string>();
                foreach (string item in campi)
                {
                    if (!String.IsNullOrEmpty(item))
                    {
                        terminatedList.Add(item);
                    }
                }

                campi = terminatedList.ToArray();

                if (campi.Length != 0)
                {
                    csTitle = campi[0];
                }

                // STAZIONE row: name in field 1 with '/' removed, height in field 3 and a
                // correction value in field 5 kept for later ST.OR. points; the row needs six
                // fields.
                if (csTitle == "STAZIONE")
                {
                    string csName = campi[1].Replace("/", "");
                    dCorr = TSUtil.ConvertToDouble(campi[5]);
                    dHSta = TSUtil.ConvertToDouble(campi[3]);

                    cCurrLib = new TSStation(csName, dHSta, "");
                    cLibretto.Add(cCurrLib);
                    // A new station cancels any pending header mode.
                    nTipoPunto = -1;
                }
                else if (csTitle == "ST.SUC.")
                {
                    // Modes 1 and 2 consume one data row and then return to -1; mode 3 stays on
                    // for every row until another header.
                    nTipoPunto = 1;
                }
                else if (csTitle == "ST.OR.")
                {
                    nTipoPunto = 2;
                }
                else if (csTitle.StartsWith("PT"))
                {
                    nTipoPunto = 3;
                }
                else if (nTipoPunto == 1)
                {
                    if (cCurrLib != null)
                    {
                        string csNome = campi[0].Replace("/", "");
                        double dDist = TSUtil.ConvertToDouble(campi[1]);
                        double dAng = TSUtil.ConvertToDouble(campi[4]);
                        /* Controllo se l'angolo e' verticale o zenitale. */
                        double dZen = TSUtil.ConvertToDouble(campi[3]);
                        // A value above 200 is mirrored to 400 minus itself: 300 becomes 100,
                        // while 150 stays 150.
                        if (dZen > 200)
                        {
                            /* Angolo verticale. */
                            dZen = 400 - dZen;
                        }

                        double dHPunto = TSUtil.ConvertToDouble(campi[2]);

                        // Mode 1 passes name, empty note, distance, angle, zenith and point
                        // height, in that order.
                        TSPoint cPointTmp = new TSPoint(csNome, "", dDist, dAng, dZen, dHPunto);
                        cCurrLib.ListaPunti.Add(cPointTmp);

                        // Reset only after a point was added; with no station yet the mode stays 1
                        // for the next row.
                        nTipoPunto = -1;
                    }
                }
                else if (nTipoPunto == 2)
                {
                    if (cCurrLib != null)
                    {
                        string csNome = campi[0].Replace("/", "");
                        double dZen = TSUtil.ConvertToDouble(campi[3]);
                        // In mode 2 the mirroring is applied to field 2, and field 3 is passed
                        // unchanged.
                        double dDisl = TSUtil.ConvertToDouble(campi[2]);
                        /* Controllo se l'angolo e' verticale o zenitale. */
                        if (dDisl > 200)
                        {
                            dDisl = 400 - dDisl;
                        }

                        double dAng = TSUtil.ConvertToDouble(campi[1]);

                        // The correction value saved from the STAZIONE row is passed as the third
                        // argument for orientation points.
                        TSPoint cPointTmp = new TSPoint(csNome, "", dCorr, dZen, dDisl, dAng);

                        cCurrLib.ListaPunti.Add(cPointTmp);

                        nTipoPunto = -1;
                    }
                }
                else if (nTipoPunto == 3)
                {
                    if (cCurrLib == null)
                        continue;

                    string csNome = campi[0].Replace("/", "");
                    double dHRifl = TSUtil.ConvertToDouble(campi[5]);
                    double dAng = TSUtil.ConvertToDouble(campi[2]);
                    /* Controllo se l'angolo e' verticale o zenitale. */
                    double dZen = TSUtil.ConvertToDouble(campi[4]);
                    if (dZen > 200)
                    {
                        dZen = 400 - dZen;
                    }

                    double dDist = TSUtil.ConvertToDouble(campi[3]);

                    string csNota_1 = "";
                    // Fields from index 6 onwards are joined with single spaces into the note,
                    // e.g. "VERTEX", "NORD" becomes "VERTEX NORD".
                    if (campi.Length >= 7)
                    {
                        csNota_1 = campi[6];
                        for (int i = 7; i < campi.Length; i++)
                        {
                            csNota_1 += " " + campi[i];
                        }
                    }


                    // Mode 3 passes name, note, angle, reflector height, zenith and distance.
                    TSPoint cPointTmp = new TSPoint(csNome, csNota_1, dAng, dHRifl, dZen, dDist);
                    cCurrLib.ListaPunti.Add(cPointTmp);
                }
            }

            return TSErrorCode.OK;
        }


        /// <summary>
        /// Same state machine and field layout as ImportSokkiaSet5Psion, but the rows are neither
        /// cleaned of line feeds nor of empty tokens.
        /// </summary>
        private TSErrorCode ImportSokkiaSet5EPsion(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);
            int nTipoPunto = -1;

            double dHSta = 0;
            double dCorr = 0;

            TSStation cCurrLib = null;

            foreach (string rigaIn in values)
            {
                string riga = rigaIn;
                // The empty test looks at a copy without line feeds, while the row itself keeps
                // them.
                if (String.IsNullOrEmpty(riga.Replace("\n", "")))
                {
                    continue;
                }

                // Compared with the row as split, so a row reading "END" followed by a line feed
                // does not stop parsing.
                if (riga == "END")
                {
                    break;
                }

                string csTitle = "";
                // Empty tokens are kept: "PT  A" splits into "PT", "" and "A", so double spaces
                // shift every later field index.
                string[] campi = riga.Split(new[] { " " }, StringSplitOptions.None);


                if (campi.Length != 0)
                {
                    csTitle = campi[0];
                }


                if (csTitle == "STAZIONE")
                {
                    string csName = campi[1].Replace("/", "");
                    dCorr = TSUtil.ConvertToDouble(campi[5]);
                    dHSta = TSUtil.ConvertToDouble(campi[3]);

                    cCurrLib = new TSStation(csName, dHSta, "");
                    cLibretto.Add(cCurrLib);
                    nTipoPunto = -1;
                }
                else if (csTitle == "ST.SUC.")
                {
                    nTipoPunto = 1;
                }
                else if (csTitle == "ST.OR.")
                {
                    nTipoPunto = 2;
                }
                else if (csTitle.StartsWith("PT"))
                {
                    nTipoPunto = 3;
                }
                else if (nTipoPunto == 1)
                {
                    if (cCurrLib != null)
                    {
                        string csNome = campi[0].Replace("/", "");
                        double dDist = TSUtil.ConvertToDouble(campi[1]);
                        double dAng = TSUtil.ConvertToDouble(campi[4]);
                        /* Controllo se l'angolo e' verticale o zenitale. */
                        double dZen = TSUtil.ConvertToDouble(campi[3]);
                        if (dZen > 200)
                        {
                            /* Angolo verticale. */
                            dZen = 400 - dZen;
                        }

                        double dHPunto = TSUtil.ConvertToDouble(campi[2]);

                        TSPoint cPointTmp = new TSPoint(csNome, "", dDist, dAng, dZen, dHPunto);
                        cCurrLib.ListaPunti.Add(cPointTmp);

                        nTipoPunto = -1;
                    }
                }
                else if (nTipoPunto == 2)
                {
                    if (cCurrLib != null)
                    {
                        string csNome = campi[0].Replace("/", "");
                        double dZen = TSUtil.ConvertToDouble(campi[3]);
                        double dDisl = TSUtil.ConvertToDouble(campi[2]);
                        /* Controllo se l'angolo e' verticale o zenitale. */
                        if (dDisl > 200)
                        {
                            dDisl = 400 - dDisl;
                        }

                        double dAng = TSUtil.ConvertToDouble(campi[1]);

                        TSPoint cPointTmp = new TSPoint(csNome, "", dCorr, dZen, dDisl, dAng);

                        cCurrLib.ListaPunti.Add(cPointTmp);

                        nTipoPunto = -1;
                    }


                }
                else if (nTipoPunto == 3)
                {
                    // Unlike the other modes, a point row with no current station is simply
                    // ignored while the mode stays 3.
                    if (cCurrLib != null)
                    {
                        string csNome = campi[0].Replace("/", "");
                        double dHRifl = TSUtil.ConvertToDouble(campi[5]);
                        double dAng = TSUtil.ConvertToDouble(campi[2]);
                        /* Controllo se l'angolo e' verticale o zenitale. */
                        double dZen = TSUtil.ConvertToDouble(campi[4]);
                        if (dZen > 200)
                        {
                            dZen = 400 - dZen;
                        }

                        double dDist = TSUtil.ConvertToDouble(campi[3]);

                        string csNota_1 = "";
                        if (campi.Length >= 7)
                        {
                            csNota_1 = campi[6];
                            for (int i = 7; i < campi.Length; i++)
                            {
                                csNota_1 += " " + campi[i];
                            }
                        }


                        TSPoint cPointTmp = new TSPoint(csNome, csNota_1, dAng, dHRifl, dZen, dDist);
                        cCurrLib.ListaPunti.Add(cPointTmp);
                    }
                }
            }

            return TSErrorCode.OK;
        }


        /// <summary>
        /// Returns the characters from 1-based position nDa up to but not including position a,
        /// optionally without leading zeros. For ("ABCDEFG", 2, 5) the length is 5 - 2 = 3 and the
        /// result is "BCD".
        /// </summary>
        string QT_GetSubStr(string csLinea, int nDa, int a, bool bTrim0 = false)
        {
            try
            {
                string csOut = "";

                // A start beyond the end of the line gives an empty string rather than an
                // exception.
                if (csLinea.Length < nDa)
                {
                    return "";
                }

                a = a - nDa;

                string csTmp = csLinea.Substring(nDa - 1, a);

                bool bIsDigit = false;
                // Characters are copied from the first non-zero on: "00120" gives "120" and "000"
                // gives an empty string.
                if (bTrim0)
                {
                    for (int i = 0; i < csTmp.Length; i++)
                    {
                        if (csTmp[i] != '0')
                            bIsDigit = true;

                        if (csTmp[i] != '0' || bIsDigit)
                            csOut += csTmp[i];
                    }

                    return csOut;
                }


                return csTmp;
            }
            catch
            {
                // Any Substring failure, such as an end past the line length, also yields an empty
                // string.
                return "";
            }
        }


        /// <summary>
        /// Comma-separated GPS list of name, latitude, longitude, height and id per row; the first
        /// valid row becomes a TSGPSPoint appended to the caller's list, and all later rows go into
        /// that point's PointsList.
        /// </summary>
        private TSErrorCode ImportSokkiaTxtGps(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);


            TSGPSPoint cStaOld = null;
            foreach (string rigaIn in values)
            {
                string riga = rigaIn;
                riga = rigaIn.Replace("\n", "");
                if (String.IsNullOrEmpty(riga))
                {
                    continue;
                }

                string[] values2 = riga.Split(new[] { "," }, StringSplitOptions.None);
                // Rows with fewer than five fields are skipped; extra fields are ignored.
                if (values2.Length < 5)
                    continue;

                string csName = values2[0];
                string csLat = values2[1];
                string csLong = values2[2];
                string csH = values2[3];
                string csId = values2[4];

                // Latitude and longitude strings are converted from degrees-minutes-seconds to
                // decimal degrees by TSConvertAngle.
                double dLatNum = TSConvertAngle.DmsToDeg(csLat);
                double dLongNum = TSConvertAngle.DmsToDeg(csLong);
                double dHNum = TSUtil.ConvertToDouble(csH);
                // A row whose latitude or longitude converts to exactly 0 is dropped.
                if (dLatNum == 0 || dLongNum == 0)
                    continue;

                TSGPSPoint cGpsTmp = TSUtil.GetPointGps(csName, csId, 0, dLatNum, dLongNum, dHNum);

                // The root point is added once; no later row starts a new group.
                if (cStaOld == null)
                {
                    cStaOld = cGpsTmp;
                    cLibretto.Add(cStaOld);
                }
                else
                {
                    cStaOld.PointsList.Add(cGpsTmp);
                }
            }

            return TSErrorCode.OK;
        }


        /// <summary>
        /// Fixed-width SET 600 parser, close to the KTS-445 one: points before any station get a
        /// default station "100", and station rows are 02TP or 02KI.
        /// </summary>
        private TSErrorCode ImportSokkiaSDR600(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);

            string csNome;
            string csCod;
            double nHPrismaCorr = 0;


            foreach (string csRow in values)
            {
                if (String.IsNullOrEmpty(csRow) || csRow.Length < 4)
                    continue;

                string csIntestazione = csRow.Substring(0, 4);
                if (csIntestazione != "02TP" && csIntestazione != "02KI")
                {
                    if (csIntestazione == "03NM")
                    {
                        nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 5));
                    }
                    else if (csIntestazione == "09F1")
                    {
                        /* Costruisco il punto. */
                        if (cCurrLib == null)
                        {
                            cCurrLib = new TSStation();
                            cLibretto.Add(cCurrLib);
                            cCurrLib.Nome = "100";
                        }

                        // Point id from columns 17-22 and label from 77-92, so 09F1 rows need 93
                        // characters.
                        string csIdPunto = csRow.Substring(17, 6);
                        csIdPunto = TSUtil.TrimLeadingZero(csIdPunto.Trim());

                        csCod = csRow.Substring(33, 3);
                        csCod = csCod.Trim();
                        csCod = TSUtil.TrimLeadingZero(csCod);

                        double dDist = TSUtil.ConvertToDouble(csRow.Substring(52, 8).Trim());
                        double dZen = TSUtil.ConvertToDouble(csRow.Substring(68, 8).Trim());
                        double dAng = TSUtil.ConvertToDouble(csRow.Substring(36, 8).Trim());

                        csNome = csRow.Substring(77, 16);
                        csNome = csNome.TrimEnd();

                        TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, nHPrismaCorr, dZen, dDist, dAng);
                        cCurrLib.ListaPunti.Add(cPointTmp);
                    }

                    continue;
                }

                // e' una stazione
                csCod = csRow.Substring(17, 3);
                csCod = csCod.Trim();
                csCod = TSUtil.TrimLeadingZero(csCod);

                // The station code is only three characters, columns 17-19; a known code becomes
                // current again unchanged.
                TSStation cLibTmp = FindStazione(cLibretto, csCod);
                if (cLibTmp != null)
                {
                    cCurrLib = cLibTmp;
                    continue;
                }

                cCurrLib = new TSStation();
                cLibretto.Add(cCurrLib);
                cCurrLib.Nome = csCod;

                // Height from columns 68-72 and comment from 73-88, so new station rows need 89
                // characters.
                double dHStation = TSUtil.ConvertToDouble(csRow.Substring(68, 5));
                cCurrLib.HStrumento = dHStation;

                csNome = csRow.Substring(73, 16);
                csNome = csNome.TrimEnd();
                cCurrLib.Commento = csNome;
            }
            return TSErrorCode.OK;
        }


        /// <summary>
        /// Fixed-width SET 3000 parser: 03NM prism height, 09F1 points and 02TP or 02KI stations;
        /// points before any station are dropped.
        /// </summary>
        private TSErrorCode ImportSokkiaSDR3000(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);

            string csNome;
            string csCod;
            double nHPrismaCorr = 0;

            foreach (string csRow in values)
            {
                if (String.IsNullOrEmpty(csRow) || csRow.Length < 4)
                    continue;

                string csIntestazione = csRow.Substring(0, 4);
                if (csIntestazione != "02TP" && csIntestazione != "02KI")
                {
                    if (csIntestazione == "03NM")
                    {
                        nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 5));
                    }
                    else if (csIntestazione == "09F1")
                    {
                        /* Costruisco il punto. */
                        if (cCurrLib == null)
                        {
                            continue;
                        }

                        // Point id 6-11, angle 12-19, distance 21-28, zenith 32-39 and label
                        // 42-57, so point rows need 58 characters.
                        string csIdPunto = csRow.Substring(6, 6);
                        csIdPunto = csIdPunto.Trim();
                        csIdPunto = TSUtil.TrimLeadingZero(csIdPunto);

                        double dDist = TSUtil.ConvertToDouble(csRow.Substring(21, 8).Trim());
                        double dZen = TSUtil.ConvertToDouble(csRow.Substring(32, 8).Trim());
                        double dAng = TSUtil.ConvertToDouble(csRow.Substring(12, 8).Trim());

                        csNome = csRow.Substring(42, 16);
                        csNome = csNome.TrimEnd();

                        TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, nHPrismaCorr, dZen, dDist, dAng);
                        cCurrLib.ListaPunti.Add(cPointTmp);
                    }

                    continue;
                }

                // e' una stazione
                csCod = csRow.Substring(4, 4);
                csCod = csCod.Trim();
                csCod = TSUtil.TrimLeadingZero(csCod);
                TSStation cLibTmp = FindStazione(cLibretto, csCod);
                if (cLibTmp != null)
                {
                    cCurrLib = cLibTmp;
                    continue;
                }

                cCurrLib = new TSStation();
                cLibretto.Add(cCurrLib);
                cCurrLib.Nome = csCod;
                // New stations read height from columns 38-42 and comment from 48-63.
                double dHStation = TSUtil.ConvertToDouble(csRow.Substring(38, 5));
                cCurrLib.HStrumento = dHStation;

                csNome = csRow.Substring(48, 16);
                csNome = csNome.TrimEnd();
                cCurrLib.Commento = csNome;
            }
            return TSErrorCode.OK;
        }


        /// <summary>
        /// Linear search returning the first station with exactly this name, or null. The foreach
        /// casts every element to TSStation, so the list may hold stations only.
        /// </summary>
        private TSStation FindStazione(List<TSObject> cLibretto, string csStazioneName)
        {
            foreach (TSStation cTmp in cLibretto)
            {
                if (cTmp.Nome == csStazioneName)
                {
                    return cTmp;
                }
            }

            return null;
        }


        /// <summary>
        /// True when any point in the list has exactly this name; the comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        private bool ExistPointName(List<TSPoint> cPoints, string csStazioneName)
        {
            foreach (TSPoint cTmp in cPoints)
            {
                if (cTmp.Nome == csStazioneName)
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Comma-separated Zeiss Elta rows of at least eight fields; a station is started whenever
        /// field 0 changes from the previous row, and each row adds one point to the current
        /// station in the caller's list.
        /// </summary>
        private TSErrorCode ImportZeissElta(string csDataIn, ref List<TSObject> cLibretto)
        {
            TSStation cCorrStation = null;
            string csOldSta = "";
            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);
            foreach (string csTmp in values)
            {
                if (String.IsNullOrEmpty(csTmp))
                    continue;

                string[] valuesTmp = csTmp.Split(new[] { "," }, StringSplitOptions.None);
                // Shorter rows are skipped; fields past the eighth are ignored.
                if (valuesTmp.Length < 8)
                    continue;

                string csSta = valuesTmp[0];
                string csH = valuesTmp[1];
                string csPunto = valuesTmp[2];
                string csCodPunto = valuesTmp[3];
                string csDZen = valuesTmp[4];
                string csDHriflettore = valuesTmp[5];
                string csAng = valuesTmp[6];
                string csNome = valuesTmp[7].Trim();

                // Consecutive rows with the same field 0 share one station; the height in field 1
                // is read only on the row that opens it.
                if (csOldSta != csSta || cCorrStation == null)
                {
                    /* Nuova stazione trovata. */
                    cCorrStation = new TSStation(csSta, "");
                    cLibretto.Add(cCorrStation);
                    double dH = TSUtil.ConvertToDouble(csH);
                    cCorrStation.HStrumento = dH;

                    csOldSta = csSta;
                }

                // Values go to the constructor from fields 2, 5, 6 and 4 in that order, after
                // field 3 as id and trimmed field 7 as text.
                double dAng = TSUtil.ConvertToDouble(csPunto);
                double dDisl = TSUtil.ConvertToDouble(csDHriflettore);
                double dDist = TSUtil.ConvertToDouble(csAng);
                double dZen = TSUtil.ConvertToDouble(csDZen);

                TSPoint cPointTmp = new TSPoint(csCodPunto, csNome, dAng, dDisl, dDist, dZen);

                cCorrStation.ListaPunti.Add(cPointTmp);
            }


            return TSErrorCode.OK;
        }


        /// <summary>
        /// Fixed-width Sokkia GPS SDR parser: 15RK rows open stations, 19RK rows fill the current
        /// station's GPS position and 16TP rows add points.
        /// </summary>
        private TSErrorCode ImportSokkiaGPS_SDR(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);


            double dLat, dLon, dH;
            foreach (string csRow in values)
            {
                if (String.IsNullOrEmpty(csRow) || csRow.Length < 4)
                    continue;

                string csIntestazione = csRow.Substring(0, 4);
                if (csIntestazione == "15RK")
                {
                    // Every 15RK row makes a new station, with no search for an existing name.
                    cCurrLib = new TSStation();
                    cLibretto.Add(cCurrLib);
                    string csNome = csRow.Substring(4, 4);
                    csNome = csNome.Trim();
                    csNome = TSUtil.TrimLeadingZero(csNome);
                    cCurrLib.Nome = csNome;

                    // Height from columns 68-77 and comment from 78-93, so 15RK rows need 94
                    // characters.
                    double dHStation = TSUtil.ConvertToDouble(csRow.Substring(68, 10));
                    cCurrLib.HStrumento = dHStation;

                    csNome = csRow.Substring(78, 16);
                    csNome = csNome.TrimEnd();
                    cCurrLib.Commento = csNome;
                }
                else if (csIntestazione == "19RK")
                {
                    // Three numbers from columns 5-14, 20-30 and 36-45 are stored as latitude,
                    // longitude and altitude.
                    string csAxis = csRow.Substring(5, 10);
                    string csOrd = csRow.Substring(20, 11);
                    string csQuote = csRow.Substring(36, 10);

                    dLat = TSUtil.ConvertToDouble(csAxis);
                    dLon = TSUtil.ConvertToDouble(csOrd);
                    dH = TSUtil.ConvertToDouble(csQuote);

                    // A 19RK row needs an earlier 15RK row; otherwise cCurrLib is still null here
                    // and the exception leaves the method.
                    cCurrLib.DatiGps.Latitude = dLat;
                    cCurrLib.DatiGps.Longitude = dLon;
                    cCurrLib.DatiGps.Altitude = dH;
                }
                else if (csIntestazione == "16TP")
                {
                    /* Costruisco il punto. */
                    if (cCurrLib == null)
                    {
                        continue;
                    }

                    // The point id is columns 7-11 with blanks and leading zeros removed.
                    string csIdPunto = csRow.Substring(7, 5);
                    csIdPunto = csIdPunto.Trim();
                    csIdPunto = TSUtil.TrimLeadingZero(csIdPunto);

                    double dIdGps;
                    double dGpsQuote;
                    double dGpsOrd;

                    // Four ten-character numbers start at columns 22, 32, 12 and 42; the label is
                    // 52-67, so 16TP rows need 68 characters.
                    dIdGps = TSUtil.ConvertToDouble(csRow.Substring(22, 10).Trim());
                    dGpsQuote = TSUtil.ConvertToDouble(csRow.Substring(32, 10).Trim());
                    dGpsOrd = TSUtil.ConvertToDouble(csRow.Substring(12, 10).Trim());
                    dH = TSUtil.ConvertToDouble(csRow.Substring(42, 10).Trim());

                    string csNome = csRow.Substring(52, 16);
                    csNome = csNome.TrimEnd();

                    TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, dH, dGpsQuote, dIdGps, dGpsOrd);

                    cCurrLib.ListaPunti.Add(cPointTmp);
                }
            }
            return TSErrorCode.OK;
        }


        /// <summary>
        /// Reads XML with Station elements, each holding Pnts/Pnt children with an optional
        /// RawObservation; every station and point becomes a TSStation or TSPoint in a new list.
        /// </summary>
        private TSErrorCode ImportSokkiaMM3(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();
            string csname = "";
            string cscomment = "";
            double dTargetHeight = 0;
            double dAngleVertical = 0;
            double dAngleOrizzontal = 0;
            double dDistance = 0;
            try
            {
                XmlDocument xml = new XmlDocument();
                // With no resolver, external resources referenced by the XML are not fetched while
                // loading.
                xml.XmlResolver = null;
                xml.LoadXml(csDataIn);
                // Station elements are collected at any depth, in document order.
                var oNodes = xml.GetElementsByTagName("Station");
                XmlNode oNode;
                for (int i = 0; i < oNodes.Count; i++)
                {
                    XmlNode xn = oNodes[i];
                    // The station is added before its attributes are read, so a Station element
                    // with none still appears, with default values.
                    TSStation cSta = new TSStation();
                    cLibretto.Add(cSta);
                    oNode = xn.Attributes.GetNamedItem("name");
                    if (oNode != null)
                    {
                        cSta.Nome = oNode.Value;
                    }

                    oNode = xn.Attributes.GetNamedItem("desc");


                    if (oNode != null)
                    {
                        cSta.Commento = oNode.Value;
                    }

                    oNode = xn.Attributes.GetNamedItem("instrument_height");


                    if (oNode != null)
                    {
                        cSta.HStrumento = TSUtil.ConvertToDouble(oNode.Value);
                    }


                    // The path is relative to this Station, so only its own Pnts/Pnt children are
                    // read.
                    foreach (XmlNode xn1 in xn.SelectNodes("Pnts/Pnt"))
                    {
                        // Values are reset per point, so a missing attribute gives 0 or an empty
                        // string instead of the previous point's value.
                        csname = "";
                        cscomment = "";
                        dTargetHeight = 0;
                        dAngleVertical = 0;
                        dAngleOrizzontal = 0;
                        dDistance = 0;
                        oNode = xn1.Attributes.GetNamedItem("name");
                        if (oNode != null)
                        {
                            csname = oNode.Value;
                        }

                        oNode = xn1.Attributes.GetNamedItem("desc");
                        if (oNode != null)
                        {
                            cscomment = oNode.Value;
                        }

                        // Only the first RawObservation child is read; a point without one is
                        // still added, with zero measurements.
                        XmlNode oNodeObs = xn1.SelectSingleNode("RawObservation");
                        if (oNodeObs != null)
                        {
                            oNode = oNodeObs.Attributes.GetNamedItem("target_height");
                            if (oNode != null)
                            {
                                dTargetHeight = TSUtil.ConvertToDouble(oNode.Value);
                            }

                            oNode = oNodeObs.Attributes.GetNamedItem("horiz_angle");
                            if (oNode != null)
                            {
                                dAngleOrizzontal = TSUtil.ConvertToDouble(oNode.Value);
                            }

                            oNode = oNodeObs.Attributes.GetNamedItem("zenit_angle");
                            if (oNode != null)
                            {
                                dAngleVertical = TSUtil.ConvertToDouble(oNode.Value);
                            }

                            oNode = oNodeObs.Attributes.GetNamedItem("slope_distance");
                            if (oNode != null)
                            {
                                dDistance = TSUtil.ConvertToDouble(oNode.Value);
                            }
                        }

                        TSPoint iPoint =
                            new TSPoint(csname, cscomment, dTargetHeight, dAngleOrizzontal, dAngleVertical, dDistance);
                        cSta.ListaPunti.Add(iPoint);
                    }
                }
            }
            catch
            {
                // Any parse or conversion error returns ERROR; stations added before it stay in
                // cLibretto.
                return TSErrorCode.ERROR;
            }

            return TSErrorCode.OK;
        }


        /// <summary>
        /// Main fixed-width SDR parser: 02TP rows select or create stations and overwrite their
        /// data, 03NM rows set the prism height, and 09F1 or 09F2 rows add points to the current
        /// station.
        /// </summary>
        private TSErrorCode ImportSokkiaSDR(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            TSStation cCurrLib = null;

            string[] values = csDataIn.Split(new[] { "\r\n" }, StringSplitOptions.None);

            string csNome;
            string csCod;
            double nHPrismaCorr = 0;


            foreach (string csRow in values)
            {
                if (String.IsNullOrEmpty(csRow) || csRow.Length < 4) continue;

                string csIntestazione = csRow.Substring(0, 4);
                if (csIntestazione == "02TP")
                {
                    // e' una stazione
                    csCod = csRow.Substring(6, 14);
                    csCod = csCod.Trim();
                    csCod = TSUtil.TrimLeadingZero(csCod);
                    // The loop has no break, so among stations with the same name the last one in
                    // the list becomes current.
                    bool bStaExit = false;
                    foreach (TSStation itSta in cLibretto)
                    {
                        if (itSta.Nome == csCod)
                        {
                            /*La stazione e gia' stata inserita, non faccio nulla. */
                            bStaExit = true;
                            cCurrLib = itSta;
                        }
                    }

                    if (!bStaExit)
                    {
                        cCurrLib = new TSStation();
                        cLibretto.Add(cCurrLib);
                    }

                    // Even a reused station gets name, height (columns 68-74) and comment (84-99)
                    // overwritten, so station rows need 100 characters.
                    cCurrLib.Nome = csCod;
                    double dHStation = TSUtil.ConvertToDouble(csRow.Substring(68, 7));
                    cCurrLib.HStrumento = dHStation;

                    csNome = csRow.Substring(84, 16);
                    csNome = csNome.TrimEnd();
                    cCurrLib.Commento = csNome;
                }
                else
                {
                    if (csIntestazione == "03NM")
                    {
                        // Row length selects the field: 11 characters read seven digits and divide
                        // by 100, 9 characters read five, and any other length reads six, which
                        // throws below 10 characters.
                        if (csRow.Length == 11)
                        {
                            nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 7)) / 100;
                        }
                        else if (csRow.Length == 9)
                        {
                            nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 5));
                        }
                        else
                        {
                            nHPrismaCorr = TSUtil.ConvertToDouble(csRow.Substring(4, 6));
                        }
                    }
                    else if (csIntestazione == "09F1" || csIntestazione == "09F2")
                    {
                        /* Costruisco il punto. */
                        if (cCurrLib == null) continue;

                        string csNomePuntoTmp = string.Empty;

                        // The point id is taken from columns 27-35; when those are blank it falls
                        // back to columns 18-26.
                        string csIdPunto = csRow.Substring(27, 9);
                        csIdPunto = csIdPunto.Trim();
                        if (string.IsNullOrEmpty(csIdPunto))
                        {
                            csIdPunto = csRow.Substring(18, 9);
                            csIdPunto = csIdPunto.Trim();
                        }

                        csNomePuntoTmp = csNomePuntoTmp.Trim();

                        /* Se il nomeSta e' diverso a quello corrente, controllo se ho gia' la stazione. */
                        if (cCurrLib.Nome != csNomePuntoTmp)
                        {
                            foreach (TSStation itSta in cLibretto)
                            {
                                if (itSta.Nome == csNomePuntoTmp)
                                {
                                    cCurrLib = itSta;
                                }
                            }
                        }

                        // Values from columns 36, 52 and 68, twelve characters each, so point rows
                        // need 80 characters.
                        double dHrifl = TSUtil.ConvertToDouble(csRow.Substring(36, 12).Trim());
                        double dZen = TSUtil.ConvertToDouble(csRow.Substring(52, 12).Trim());
                        double dAng = TSUtil.ConvertToDouble(csRow.Substring(68, 12).Trim());

                        csNome = "";
                        // The label is everything from column 84 to the end of the row, or empty
                        // for shorter rows.
                        if (csRow.Length > (84))
                        {
                            csNome = csRow.Substring(84, csRow.Length - 84);
                        }

                        csNome = csNome.TrimEnd();

                        {
                            // Passed as id, label, prism height, then the values from columns 68,
                            // 52 and 36.
                            TSPoint cPointTmp = new TSPoint(csIdPunto, csNome, nHPrismaCorr, dAng, dZen, dHrifl);

                            cCurrLib.ListaPunti.Add(cPointTmp);
                        }
                    }
                }
            }

            return TSErrorCode.OK;
        }


        /// <summary>
        /// Coordinate import is not offered by this class: every format returns TYPENOTFOUND and
        /// cCoordinate is left unchanged.
        /// </summary>
        public TSErrorCode
            ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Sends the coordinates over the serial port in SDR form for SOKKIA_SDR only: an opening
        /// control frame, two header lines, one 09F1 line per object and a closing frame. m_nIdex
        /// and csDataCorr are not touched.
        /// </summary>
        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort,
                                               List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex,
                                               ref string csDataCorr)
        {
            if (cType == TSCommunicationType.SOKKIA_SDR)
            {
                /* Inizo la connessione. */
                byte[] send = TSUtil.ConvertStringToBytes("a\r\n");
                // The 'a' is replaced by the byte value 2, so the frame sent is that control byte
                // followed by CRLF.
                send[0] = 2;
                cSerialPort.Write(send, 0, send.Length);
                // Each write is followed by a 150 ms pause on the calling thread, so 100 points
                // take at least 15 seconds.
                System.Threading.Thread.Sleep(150);

                string csSend = "00NMSDR33 V04-04.02     00-000-00 00:00 211121\r\n";
                send = TSUtil.ConvertStringToBytes(csSend);
                cSerialPort.Write(send, 0, send.Length);
                System.Threading.Thread.Sleep(150);

                send = TSUtil.ConvertStringToBytes("10NMprova2          121111\r\n");
                cSerialPort.Write(send, 0, send.Length);
                System.Threading.Thread.Sleep(150);

                foreach (TSObject item in cCoordinate)
                {
                    // Line layout: "09F1" left-aligned in 14, "1" right-aligned in 17, X and Y in
                    // 17 each, Z in 10 and 26 blanks, which makes 101 characters before CRLF.
                    string cTp = SDR_FIS("09F1", 14, false);
                    string csCod = SDR_FIS("1", 17);
                    // Four decimals with a dot regardless of culture: X = 1234.5 gives
                    // "1234.5000", padded with 8 leading spaces to 17.
                    string csOrd = SDR_FIS(item.X.ToString("f4", CultureInfo.InvariantCulture), 17);
                    string csAxis = SDR_FIS(item.Y.ToString("f4", CultureInfo.InvariantCulture), 17);
                    string csH = SDR_FIS(item.Z.ToString("f4", CultureInfo.InvariantCulture), 10);
                    string csName = SDR_FIS("", 26);
                    string csLine = cTp + csCod + csOrd + csAxis + csH + csName + "\r\n";
                    send = TSUtil.ConvertStringToBytes(csLine);
                    cSerialPort.Write(send, 0, send.Length);
                    System.Threading.Thread.Sleep(150);
                }

                /* Chiudo la comunicazione con la stazione. */
                send = TSUtil.ConvertStringToBytes("a\r\n");
                // The closing frame uses byte value 3 in place of the 'a'.
                send[0] = 3;
                cSerialPort.Write(send, 0, send.Length);

                System.Threading.Thread.Sleep(150);


                // STOP signals that the whole transfer is done; other communication types get
                // TYPENOTFOUND.
                return TSErrorCode.STOP;
            }

            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Builds the export text in memory for three formats and returns it in csDataOut; any
        /// other format returns TYPENOTFOUND with an empty string.
        /// </summary>
        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            csDataOut = "";

            if (cDataFormat == TSDataFormat.SOKKIA_SDR)
            {
                // Same header and point lines as ExportDataToStation sends, without the control
                // frames and pauses.
                csDataOut += "00NMSDR33 V04-04.02     00-000-00 00:00 211121\r\n";
                csDataOut += "10NMprova2          121111\r\n";

                foreach (TSObject item in cCoordinate)
                {
                    string cTp = SDR_FIS("09F1", 14, false);
                    string csCod = SDR_FIS("1", 17);
                    string csOrd = SDR_FIS(item.X.ToString("f4", CultureInfo.InvariantCulture), 17);
                    string csAxis = SDR_FIS(item.Y.ToString("f4", CultureInfo.InvariantCulture), 17);
                    string csH = SDR_FIS(item.Z.ToString("f4", CultureInfo.InvariantCulture), 10);
                    string csName = SDR_FIS("", 26);
                    string csLine = cTp + csCod + csOrd + csAxis + csH + csName + "\r\n";
                    csDataOut += csLine;
                }
                return TSErrorCode.OK;
            }
            else if (cDataFormat == TSDataFormat.SOKKIA_SET_5X_SDR)
            {
                csDataOut += "00NMSDR33  V04-03.00    Apr-00-00 00:00 111111\r\n";
                csDataOut += "10NMTOTALSTATION    121111\r\n";
                csDataOut += "06NM1.00000000\r\n";
                csDataOut += "01NM:SET3000         010377                00000031                                0.000     \r\n";
                csDataOut += "13CPCrz.Atmos: S\r\n";
                csDataOut += "06NM1.00000000\r\n";

                foreach (TSObject item in cCoordinate)
                {
                    string cTp = "08TP";
                    // SET 5X lines are "08TP" plus name, Y, X and Z, each right-aligned in 16
                    // characters; longer values are cut to their first 16.
                    string csCod = SDR_FIS(item.Nome, 16);
                    // Default ToString prints as many digits as the value needs, so columns line
                    // up only through the padding, and long numbers lose their tail digits.
                    string csOrd = SDR_FIS(item.Y.ToString(CultureInfo.InvariantCulture), 16);
                    string csAxis = SDR_FIS(item.X.ToString(CultureInfo.InvariantCulture), 16);
                    string csH = SDR_FIS(item.Z.ToString(CultureInfo.InvariantCulture), 16);
                    string csName = SDR_FIS("", 16);
                    string csLine = cTp + csCod + csOrd + csAxis + csH + csName + "\r\n";
                    csDataOut += csLine;
                }
                return TSErrorCode.OK;
            }
            else if (cDataFormat == TSDataFormat.SOKKIA_GPS_SDR)
            {
                csDataOut += "00NMSDR33  V04-03.00    Apr-00-00 00:00 111111\r\n";
                csDataOut += "10NMTOTALSTATION    121111\r\n";
                csDataOut += "06NM1.00000000\r\n";
                csDataOut += "13NMSpectrum Survey Field Version 7.5\r\n";
                csDataOut += "13OOPOS\r\n";

                foreach (TSObject item in cCoordinate)
                {
                    string cTp = "08TP";
                    string csCod = SDR_FIS(item.Nome, 16);

                    // Magnitudes only: the sign is written separately, since SDR_GPS_FIS works on
                    // the absolute value.
                    string csAxis = SDR_GPS_FIS(item.X, 14);
                    string csOrd = SDR_GPS_FIS(item.Y, 14);
                    string csH = SDR_GPS_FIS(item.Z, 11);

                    string csName = SDR_FIS("", 16);
                    string csLine = cTp + csCod;
                    string csSegnoAxis = " ";
                    // A space stands for a positive sign so that the numeric column stays in the
                    // same position.
                    if (item.X < 0)
                    {
                        csSegnoAxis = "-";
                    }

                    string csSegnoOrd = " ";
                    if (item.Y < 0)
                    {
                        csSegnoOrd = "-";
                    }

                    string csSegnoH = " ";
                    if (item.Z < 0)
                    {
                        csSegnoH = "-";
                    }

                    // Layout after the 20-character prefix: sign and X, sign and Y, three spaces,
                    // sign and Z, then 16 blanks.
                    csLine += csSegnoAxis + csAxis + csSegnoOrd + csOrd + "   " + csSegnoH + csH + csName + "\r\n";
                    csDataOut += csLine;
                }

                return TSErrorCode.OK;
            }

            return TSErrorCode.TYPENOTFOUND;
        }


        /// <summary>
        /// Formats the absolute value with as many decimals as nLen minus the integer digits:
        /// 45.123456 with nLen 14 has 2 integer digits, so "f12" gives "45.123456000000", which is
        /// nLen + 1 characters because of the dot. The integer part must have no more than nLen
        /// digits for the decimal count to stay non-negative.
        /// </summary>
        string SDR_GPS_FIS(double dNum, int nLen)
        {
            dNum = Math.Abs(dNum);
            int nCifreIntere = Math.Floor(dNum).ToString().Length;
            nLen -= nCifreIntere;
            return dNum.ToString("f" + nLen, CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Cuts the text to nLen characters, then pads it with spaces: right-aligned when bIsEnd is
        /// true, left-aligned otherwise. SDR_FIS("1", 17) gives 16 spaces and "1"; SDR_FIS("09F1",
        /// 14, false) gives "09F1" and 10 spaces.
        /// </summary>
        string SDR_FIS(string csInfo, int nLen, bool bIsEnd = true)
        {
            if (nLen < csInfo.Length)
            {
                csInfo = csInfo.Substring(0, nLen);
            }

            int i;
            string space = "";
            int nCifreSpazi = nLen - csInfo.Length;
            for (i = 0; i < nCifreSpazi; i++)
            {
                space += " ";
            }

            if (bIsEnd)
            {
                csInfo = space + csInfo;
            }
            else
            {
                csInfo = csInfo + space;
            }

            return csInfo;
        }
    }
}
