/*
 * Converts survey data files into lists of TSObject records, and writes such lists back out as
 * LandXML or WLD text. The records are stations that hold measured points, GPS points that hold
 * further GPS points, areas, lines and coordinate points. ExtractDataByDataType and
 * ExtractCoordinateByDataType pick a parser by TSDataFormat, and each parser splits the text into
 * lines and fills the caller's list. XML formats go through the static AnHeXmlMngr and
 * AnLandXmlMngr, whose public lists are read right after each import call and so are shared state.
 * The spreadsheet format reads the file named by SetFileName instead of the passed text, so
 * SetFileName must run first.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO.Ports;

using Interfaces;
using System.Threading;
using ExcelDataReader;
using System.Data;

namespace ImportDll
{
	/// <summary>
	/// Implements IUserInterface with a fixed catalogue of brands and formats, one text parser per
	/// format and two exporters. The file name is the only instance state; the other parsers work
	/// from local variables or from the static XML managers.
	/// </summary>
	public class IStrumentiMng : IUserInterface
	{
		/// <summary>
		/// Path read only by ExtraxtDataZSolution; while it is empty, File.Open throws there and
		/// that import returns ERROR.
		/// </summary>
		string m_csFileName = "";

		/// <summary>
		/// Only stores the path; nothing is opened or checked until the spreadsheet import runs.
		/// </summary>
		public void SetFileName(string csFile)
		{
			m_csFileName = csFile; 
		}

		public string GetName()
		{	
			return "";
		}

		/// <summary>
		/// Builds a new list on each call; the first constructor argument is the brand key that
		/// entries from GetStrumenti refer to.
		/// </summary>
		public List<IStrumento> GetMarche()
		{
            List<IStrumento> cList = new List<IStrumento>();

			IStrumento cStrumento = new IStrumento("LEICA", "Leica");
			cList.Add(cStrumento);

            cStrumento = new IStrumento("PREXISO", "Prexiso GPS");
            cList.Add(cStrumento);


			return cList;
		}
        
        /// <summary>
        /// Returns the catalogue of devices and formats, rebuilt on every call. Each entry pairs an
        /// id and a brand key with a display text, the file extension offered, the TSDataFormat
        /// that the two dispatch methods switch on and a TSCommunicationType. The trailing booleans
        /// are passed to IStrumento unchanged.
        /// </summary>
        public List<IStrumento> GetStrumenti()
		{
            List<IStrumento> cList = new List<IStrumento>();

			IStrumento cStrumento = new IStrumento("LEICA_FLEX", "LEICA", "Leica Flex GSI", ".gsi", TSDataFormat.GSI2, TSCommunicationType.DEFAULT, true);
			cList.Add(cStrumento);
			
			cStrumento = new IStrumento("LEICA_TCR_705", "LEICA", "Leica TCR 705", ".gsi", TSDataFormat.GSI2, TSCommunicationType.LEICA_TCR_705, true);
			cList.Add(cStrumento);
			
			cStrumento = new IStrumento("LEICA_TCR_805", "LEICA", "Leica TCR 805", ".gsi", TSDataFormat.GSI2, TSCommunicationType.LEICA_TCR_705, false);
			cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICA_WLD", "LEICA", "Leica Formato WLD", ".wld", TSDataFormat.LEICA_WLD, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICA_1100WLD", "LEICA", "Leica 1100 WLD", ".wld", TSDataFormat.LEICA_1100WLD, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

			// GSI_COORD is handled only by ExtractCoordinateByDataType; ExtractDataByDataType
			// returns TYPENOTFOUND for it.
			cStrumento = new IStrumento("LEICA_GSI_COORD", "LEICA", "Leica GSI Coordinate", ".gsi", TSDataFormat.GSI_COORD, TSCommunicationType.DEFAULT, true, true, false);
			cList.Add(cStrumento);
			
            cStrumento = new IStrumento("GSI_TS06", "LEICA", "Leica TS 06", ".gsi", TSDataFormat.GSI_TS06, TSCommunicationType.DEFAULT, true);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("GSI_TS06_PLUS", "LEICA", "Leica TS 06 Plus", ".gsi", TSDataFormat.GSI_TS06_PLUS, TSCommunicationType.DEFAULT, true);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICAGPS1200", "LEICA", "Leica GPS 1200", ".txt", TSDataFormat.LEICAGPS1200, TSCommunicationType.GPS, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICAGPS1200NOH", "LEICA", "Leica GPS 1200 (No Alt. Antenna)", ".txt", TSDataFormat.LEICAGPS1200NOH, TSCommunicationType.GPS, false);
            cList.Add(cStrumento);
            
            cStrumento = new IStrumento("LEICAGPSTXT", "LEICA", "Leica GPS Txt", ".txt", TSDataFormat.LEICAGPSTXT, TSCommunicationType.GPS, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICAGPSCST", "LEICA", "Leica GPS Cst", ".cst", TSDataFormat.LEICAGPSCST, TSCommunicationType.GPS, false);
            cList.Add(cStrumento);

            // Several entries share the id LEICA_VIVA and differ only in text, format,
            // communication type or trailing flags, so the id alone does not tell them apart.
            cStrumento = new IStrumento("LEICA_VIVA", "LEICA", "Leica GPS Viva (LandXml)", ".xml", TSDataFormat.LAND_XML_GPS, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

            // LANDXML is handled both by ExtractDataByDataType, as a full import, and by
            // ExtractCoordinateByDataType, as coordinates only; the caller decides which one runs.
            cStrumento = new IStrumento("LEICA_VIVA", "LEICA", "Export GPS LandXml", ".xml", TSDataFormat.LANDXML, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICA_VIVA", "LEICA", "Leica GPS Viva (LandXml) - Quota Ortometrica", ".xml", TSDataFormat.LANDXML, TSCommunicationType.GPS, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICA_VIVA", "LEICA", "Leica GPS Viva (LandXml) - Coordinate", ".xml", TSDataFormat.LANDXML, TSCommunicationType.GPS, false, true);
            cList.Add(cStrumento);
            
            // Both HE XML entries reach the AnHeXmlMngr parsers, and ExtractDataByDataType passes
            // false for bCancelRTCMPoints on them whatever the caller asked.
            cStrumento = new IStrumento("LEICA_VIVA", "LEICA", "Leica HE XML", ".xml", TSDataFormat.HEXML, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("LEICA_VIVA", "LEICA", "Leica  HE XML 1.9", ".xml", TSDataFormat.HEXML1_9, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("PREXISO_RAW", "PREXISO", "RAW File GPS", ".raw", TSDataFormat.PREXISO_RAW, TSCommunicationType.GPS, false);
            cList.Add(cStrumento);

            cStrumento = new IStrumento("RAWMISTO", "PREXISO", "RAW File Misto", ".raw", TSDataFormat.RAWMISTO, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

            // Uses the same RAWMISTO format and parser as the entry above; its brand key is "1"
            // rather than a key returned by GetMarche.
            cStrumento = new IStrumento("RAWMISTO2", "1", "RAW File Misto", ".raw", TSDataFormat.RAWMISTO, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);

            // This format is parsed from the file set by SetFileName, not from the text handed to
            // ExtractDataByDataType.
            cStrumento = new IStrumento("LEICA_ZSOLUTION", "LEICA", "Leica Z-Solution", ".xls", TSDataFormat.LEICA_ZSOLUTION, TSCommunicationType.DEFAULT, false);
            cList.Add(cStrumento);
            

			return cList;
		}

        /// <summary>
        /// StartReadLavoriFromStation, ReadLavoriFromStation, StartReadDataFromStation,
        /// ReadDataFromStation and ExportDataToStation each return TYPENOTFOUND without touching
        /// the serial port.
        /// </summary>
        public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
		{
			return TSErrorCode.TYPENOTFOUND;
		}

        public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue)
		{
            // An out parameter must be assigned before returning, so it gets an empty string.
            csValue = "";

            return TSErrorCode.TYPENOTFOUND;
		}

        /// <summary>
        /// Converts the text with TSUtil.ConvertStringToBytes, writes the whole byte array in one
        /// call, then blocks the calling thread for 100 ms before returning.
        /// </summary>
        private void SendData(SerialPort cSerialPort, string csData)
        {
            byte[] csDataToSend = TSUtil.ConvertStringToBytes(csData);
            cSerialPort.Write(csDataToSend, 0, csDataToSend.Length);
            Thread.Sleep(100);
        }

        public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
		{
			return TSErrorCode.TYPENOTFOUND;
		}

        public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
		{
            csLineOut = "";

			return TSErrorCode.TYPENOTFOUND;
		}

		/// <summary>
		/// Imports HE XML text through the static AnHeXmlMngr and flattens its lists into a fresh
		/// cLibretto. The first GPS point becomes the container: with points A, B, C the result
		/// starts with A whose PointsList is [B, C]. Areas, lines, stations and coordinate points
		/// follow in that order. The objects added are the manager's own instances, not copies.
		/// </summary>
		public TSErrorCode ExtraxtDataHEXML(string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
		{
            // The caller's variable is pointed at a new list; a reference the caller kept to the
            // old list still sees the old contents.
            cLibretto = new List<TSObject>();

            // The lists read below are the manager's public static fields, and this method relies
            // on this call to fill them for the current text.
            AnHeXmlMngr.ImportFileFromText(csDataIn, bCancelRTCMPoints);

            if(AnHeXmlMngr.m_cGPSPoints.Count > 0)
            {
                TSGPSPoint cStaz = AnHeXmlMngr.m_cGPSPoints[0];
                // The first point is the same object that sits in the manager's list, so replacing
                // its PointsList changes it there too.
                cStaz.PointsList = new List<TSGPSPoint>();
                for(int nP = 1; nP<AnHeXmlMngr.m_cGPSPoints.Count; nP++)
                {
                    cStaz.PointsList.Add(AnHeXmlMngr.m_cGPSPoints[nP]);
                }
                cLibretto.Add(cStaz);
            }

            if(AnHeXmlMngr.m_cAreeList.Count > 0)
            {
                for(int nA = 0; nA<AnHeXmlMngr.m_cAreeList.Count; nA++)
                {
                    cLibretto.Add(AnHeXmlMngr.m_cAreeList[nA]);
                }
            }

            if(AnHeXmlMngr.m_cLineeList.Count > 0)
            {
                for(int nL = 0; nL<AnHeXmlMngr.m_cLineeList.Count; nL++)
                {
                    cLibretto.Add(AnHeXmlMngr.m_cLineeList[nL]);
                }
            }

            foreach (TSStation cSt in AnHeXmlMngr.m_cStationCelList)
            {
                cLibretto.Add(cSt);
            }

            foreach (TSPoint cP in AnHeXmlMngr.m_cPointsCoordList)
            {
                cLibretto.Add(cP);
            }


			return TSErrorCode.OK;
		}

        /// <summary>
        /// Same flow and output order as ExtraxtDataHEXML, but the text goes through
        /// ImportFileFromText1_9 of the same static manager.
        /// </summary>
        public TSErrorCode ExtraxtDataHEXML1_9(string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
            cLibretto = new List<TSObject>();

            AnHeXmlMngr.ImportFileFromText1_9(csDataIn, bCancelRTCMPoints);

            if(AnHeXmlMngr.m_cGPSPoints.Count > 0)
            {
                TSGPSPoint cStaz = AnHeXmlMngr.m_cGPSPoints[0];
                cStaz.PointsList = new List<TSGPSPoint>();
                for(int nP = 1; nP < AnHeXmlMngr.m_cGPSPoints.Count; nP++)
                {
                    cStaz.PointsList.Add(AnHeXmlMngr.m_cGPSPoints[nP]);
                }
                cLibretto.Add(cStaz);
            }

            if(AnHeXmlMngr.m_cAreeList.Count > 0)
            {
                for(int nA = 0; nA < AnHeXmlMngr.m_cAreeList.Count; nA++)
                {
                    cLibretto.Add(AnHeXmlMngr.m_cAreeList[nA]);
                }
            }

            if(AnHeXmlMngr.m_cLineeList.Count > 0)
            {
                for(int nL = 0; nL < AnHeXmlMngr.m_cLineeList.Count; nL++)
                {
                    cLibretto.Add(AnHeXmlMngr.m_cLineeList[nL]);
                }
            }

            foreach (TSStation cSt in AnHeXmlMngr.m_cStationCelList)
            {
                cLibretto.Add(cSt);
            }

            foreach (TSPoint cP in AnHeXmlMngr.m_cPointsCoordList)
            {
                cLibretto.Add(cP);
            }


            return TSErrorCode.OK;
        }

		/// <summary>
		/// Same flattening as the HE XML importers, applied to AnLandXmlMngr after
		/// ImportFileFromText, with bCancelRTCMPoints passed through unchanged.
		/// </summary>
		public TSErrorCode ExtraxtDataLandXML(string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
		{
            cLibretto = new List<TSObject>();

            AnLandXmlMngr.ImportFileFromText(csDataIn, bCancelRTCMPoints);

            if(AnLandXmlMngr.m_cGPSPoints.Count > 0)
            {
                TSGPSPoint cStaz = AnLandXmlMngr.m_cGPSPoints[0];
                cStaz.PointsList = new List<TSGPSPoint>();
                for(int nP = 1; nP < AnLandXmlMngr.m_cGPSPoints.Count; nP++)
                {
                    cStaz.PointsList.Add(AnLandXmlMngr.m_cGPSPoints[nP]);
                }
                cLibretto.Add(cStaz);
            }

            if(AnLandXmlMngr.m_cAreeList.Count > 0)
            {
                for(int nA = 0; nA < AnLandXmlMngr.m_cAreeList.Count; nA++)
                {
                    cLibretto.Add(AnLandXmlMngr.m_cAreeList[nA]);
                }
            }

            if(AnLandXmlMngr.m_cLineeList.Count > 0)
            {
                for(int nL = 0; nL < AnLandXmlMngr.m_cLineeList.Count; nL++)
                {
                    cLibretto.Add(AnLandXmlMngr.m_cLineeList[nL]);
                }
            }

            foreach (TSStation cSt in AnLandXmlMngr.m_cStationCelList)
            {
                cLibretto.Add(cSt);
            }

            foreach (TSPoint cP in AnLandXmlMngr.m_cPointsCoordList)
            {
                cLibretto.Add(cP);
            }


			return TSErrorCode.OK;
		}

        /// <summary>
        /// Appends the manager's coordinate points to the list passed in without replacing or
        /// clearing it, so cCoordinate must already exist and earlier contents stay in front.
        /// </summary>
        public TSErrorCode ExtraxtDataLandxmlCoord(string csDataIn, ref List<TSPoint> cCoordinate)
        {

            AnLandXmlMngr.ImportFileCoordFromText(csDataIn);

            foreach(TSPoint cP in AnLandXmlMngr.m_cPointsCoordList)
            {
                TSPoint cTSPoint = new TSPoint();
                cTSPoint = cP;
                // cTSPoint was reassigned to cP, so the manager's own object is what gets added.
                cCoordinate.Add(cTSPoint);
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Reads only the GPS points of a LandXML file through ImportGpsFileFromText. The first
        /// becomes the container and the rest its PointsList. Text with no GPS points yields an
        /// empty list and still returns OK.
        /// </summary>
        public TSErrorCode ExtraxtDataGpsLandXML(string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
		{
            cLibretto = new List<TSObject>();

            AnLandXmlMngr.ImportGpsFileFromText(csDataIn, bCancelRTCMPoints);

            if (AnLandXmlMngr.m_cGPSPoints.Count > 0)
            {
                TSGPSPoint cStaz = AnLandXmlMngr.m_cGPSPoints[0];
                cStaz.PointsList = new List<TSGPSPoint>();
                for (int nP = 1; nP < AnLandXmlMngr.m_cGPSPoints.Count; nP++)
                {
                    cStaz.PointsList.Add(AnLandXmlMngr.m_cGPSPoints[nP]);
                }
                cLibretto.Add(cStaz);
            }

            return TSErrorCode.OK;
		}

        /// <summary>
        /// Parses comma-separated lines laid out as [GPS],name,comment,latitude,longitude,altitude;
        /// e.g. "[GPS],P1,base,45.1,9.2,120.5" gives a point P1 with comment base. Lines with fewer
        /// than six fields or another first field are skipped, and a repeated name keeps only its
        /// first line. Antenna height is 0, so Altitude is the file value.
        /// </summary>
        private TSErrorCode ExtraxtDataLeicaGpsTxt(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            List<TSGPSPoint> cGpsPointList = new List<TSGPSPoint>();

            string[] csArrLine = csDataIn.Split(new string[]{"\r\n"}, StringSplitOptions.None);
            for (int nIndex = 0; nIndex < csArrLine.Length; nIndex++)
            {
                string csLine = csArrLine[nIndex];
                // A bare line feed inside a line is deleted rather than treated as a break, so
                // text using only LF endings becomes one long line and is judged by its first six
                // fields.
                csLine = csLine.Replace("\n", "");

                if (string.IsNullOrEmpty(csLine))
                    continue;

                string[] csTok = csLine.Split(new char[] { ',' });
                if (csTok.Length < 6)
                    continue;

                if (csTok[0] != "[GPS]")
                    continue;

                string csNomePuntoGps = csTok[1];
                if (ExistPoint(cGpsPointList, csNomePuntoGps))
                    continue;

                string csComentoPuntoGps = csTok[2];
                string csLatitudePuntoGps = csTok[3];
                string csLongitutePuntoGps = csTok[4];
                string csAltitudePuntoGps = csTok[5];

                TSGPSPoint cPointGPS = new TSGPSPoint();
                cPointGPS.Nome = csNomePuntoGps;
                cPointGPS.HAntenna = 0;
                cPointGPS.Latitude = TSUtil.ConvertToDouble(csLatitudePuntoGps);
                cPointGPS.Longitude = TSUtil.ConvertToDouble(csLongitutePuntoGps);
                cPointGPS.Altitude = TSUtil.ConvertToDouble(csAltitudePuntoGps);
                cPointGPS.Commento = csComentoPuntoGps;

                cGpsPointList.Add(cPointGPS);
            }

            // The first point is removed from the list before the rest is attached, so it is not
            // also listed as its own child.
            if (cGpsPointList.Count > 0)
            {
                TSGPSPoint cStaz = cGpsPointList[0];
                cGpsPointList.RemoveAt(0);
                cStaz.PointsList = cGpsPointList;
                cLibretto.Add(cStaz);
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; callers run it once per parsed line, so the
        /// total cost grows with the square of the point count.
        /// </summary>
        private bool ExistPoint(List<TSGPSPoint> cPointsGps, string csName)
        {
            foreach(TSGPSPoint cGpsPt in cPointsGps)
            {
                if (cGpsPt.Nome == csName)
                    return true;
            }

            return false;
        }


        /// <summary>
        /// Parses pipe-separated lines: field 0 name, fields 1 to 3 Cartesian X, Y, Z, field 7 a
        /// text kept as the comment with every '-' removed, field 8 an optional antenna height.
        /// Lines with fewer than eight fields are skipped, and repeated names are not filtered.
        /// bIsAltZero forces the antenna height to 0, which is the only difference between
        /// LEICAGPS1200NOH and LEICAGPS1200.
        /// </summary>
        public TSErrorCode ExtraxtDataLeicaGps1200(string csDataIn, ref List<TSObject> cLibretto, bool bIsAltZero = false)
        {
            cLibretto = new List<TSObject>();

            List<TSGPSPoint> cGpsPointList = new List<TSGPSPoint>();

            string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            for (int nIndex = 0; nIndex < csArrLine.Length; nIndex++)
            {
                string csLine = csArrLine[nIndex];
                csLine = csLine.Replace("\n", "");

                if (string.IsNullOrEmpty(csLine))
                    continue;

                csLine = csLine.TrimStart();
                csLine = csLine.TrimEnd();

                string[] csToks = csLine.Split(new char[] { '|' });

                if (csToks.Length < 8)
                    continue;

                string csNomePuntoGps       = csToks[0];
                string csXPuntoGps          = csToks[1];
                string csYPuntoGps          = csToks[2];
                string csZPuntoGps          = csToks[3];
                string csAltezzaAntenna     = csToks[7];
                csAltezzaAntenna            = csAltezzaAntenna.Replace("-", "");

                double dAltezzaAntenna = 0;
                // The antenna height is read only when allowed and when field 8 exists; a value of
                // 99999 is replaced by 0.
                if (bIsAltZero == false && csToks.Length >= 9)
                {
                    dAltezzaAntenna = TSUtil.ConvertToDouble(csToks[8]);
                    if (dAltezzaAntenna == 99999)
                        dAltezzaAntenna = 0;
                }

                double dX = TSUtil.ConvertToDouble(csXPuntoGps);
                double dY = TSUtil.ConvertToDouble(csYPuntoGps);
                double dZ = TSUtil.ConvertToDouble(csZPuntoGps);

                double dLat = 0, dLong = 0, dAlt = 0;
                // The converter fills longitude before latitude in its out parameters, so the
                // argument order here must be kept.
                TSConvertAngle.ConvertCartesianeToWGS84Browing(dX, dY, dZ, out dLong, out dLat, out dAlt);

                TSGPSPoint cPointGPS = new TSGPSPoint();
                cPointGPS.Nome = csNomePuntoGps;
                cPointGPS.HAntenna = dAltezzaAntenna;
                cPointGPS.Latitude = dLat;
                cPointGPS.Longitude = dLong;
                // Altitude includes the antenna height: a converted height of 100.0 with field 8
                // equal to 1.5 gives 101.5, and HAntenna keeps 1.5.
                cPointGPS.Altitude = dAlt + cPointGPS.HAntenna;
                cPointGPS.Commento = csAltezzaAntenna;

                cGpsPointList.Add(cPointGPS);
            }

            if (cGpsPointList.Count > 0)
            {
                TSGPSPoint cStaz = cGpsPointList[0];
                cGpsPointList.RemoveAt(0);
                cStaz.PointsList = cGpsPointList;
                cLibretto.Add(cStaz);
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Handles mixed RAW files in two passes over the same text. ExtraxtPointsGPS first adds
        /// the GPS container, if any, and then OC, LS and SS records add stations with coordinate
        /// points after it. Lines are upper-cased, so names and comments come out in capitals. Each
        /// value field carries a two-character prefix removed with Substring(2, ...), e.g. "AB123"
        /// gives "123".
        /// </summary>
        private TSErrorCode ExtractFromRAWMisto(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            //estraggo punti gps
            ExtraxtPointsGPS(csDataIn, ref cLibretto);

            TSStation cSt = null;
            TSPoint cPt = null;
            double dAltezzaStrumento = 0;
            string csCodice = "";

            string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            for (int nIndex = 0; nIndex < csArrLine.Length; nIndex++)
            {
                string csLine = csArrLine[nIndex];

                if (string.IsNullOrEmpty(csLine))
                    continue;

                csLine = csLine.ToUpper();
                string[] csToks = csLine.Split(new char[] { ',' });
                // OC and LS read at most fields 1 and 2, while SS reads up to field 5 and, when
                // present, field 6.
                if (csToks.Length < 3)
                    continue;

                if (csToks[0] == "OC")
                {
                    // An OC record opens a new station; the following LS and SS records apply to
                    // it until the next OC.
                    cSt = new TSStation();
                    cSt.Nome = csToks[1].Substring(2, csToks[1].Length - 2);
                    cLibretto.Add(cSt);
                }
                else if (csToks[0] == "LS")
                {
                    // Field 1 sets the height of the current station if there is one; field 2 is
                    // kept in dAltezzaStrumento and is passed to every following SS point.
                    string csStrVal = csToks[1].Substring(2, csToks[1].Length - 2);
                    if (cSt != null)
                        cSt.HStrumento = TSUtil.ConvertToDouble(csStrVal);

                    dAltezzaStrumento = TSUtil.ConvertToDouble(csToks[2].Substring(2, csToks[2].Length - 2));
                }
                else if (csToks[0] == "SS")
                {
                    // SS builds a point from the code, X, Y and height fields; a point read before
                    // any OC record is built and then dropped, since no station exists to hold it.
                    csCodice = csToks[2].Substring(2, csToks[2].Length - 2);
                    double dX = TSUtil.ConvertToDouble(csToks[3].Substring(2, csToks[3].Length - 2));
                    double dY = TSUtil.ConvertToDouble(csToks[4].Substring(2, csToks[4].Length - 2));
                    double dQ = TSUtil.ConvertToDouble(csToks[5].Substring(2, csToks[5].Length - 2));
                    cPt = new TSPoint(csCodice, "", dAltezzaStrumento, dX, dY, dQ);
                    // The optional seventh field becomes the comment, with every "--" removed.
                    if (csToks.Length >= 7)
                        cPt.Commento = csToks[6].Replace("--", "");

                    if (cSt != null)
                    {
                        cSt.ListaPunti.Add(cPt);
                    }
                }

            }


            return TSErrorCode.OK;
        }

        /// <summary>
        /// Only GPS records are extracted for this format: ExtraxtPointsGPS runs on a fresh list.
        /// </summary>
        public TSErrorCode ExtraxtDataPrexisioRAW(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            //estraggo punti gps
            ExtraxtPointsGPS(csDataIn, ref cLibretto);

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Runs a record-by-record state machine over comma-separated RAW lines. The first field
        /// names the record kind, and the TAGvalue fields after it update either cCurGpsPoint, the
        /// selected point, or running values (dLat, dLong, dAlt, dHMisure, csNome, csCodice) that
        /// survive between records. PNT creates points; GPS, GS and GPD/GPO select or create them;
        /// EP and AH stage values for the next GS; QTY and COV fill quality data. cLibretto is
        /// appended to, not reset.
        /// </summary>
        public TSErrorCode ExtraxtPointsGPS(string csDataIn, ref List<TSObject> cLibretto)
        {
            List<TSGPSPoint> cGpsPointList = new List<TSGPSPoint>();

            double dHMisure = 0;
            double dLat = 0;
            double dLong = 0;
            double dAlt = 0;
            string csNome = "";
            string csCodice = "";

            string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);

            // Records that target the current point before any point exists write into this
            // detached object, which is never added to the list.
            TSGPSPoint cCurGpsPoint = new TSGPSPoint();
            for (int nIndex = 0; nIndex < csArrLine.Length; nIndex++)
            {
                string csLine = csArrLine[nIndex];
                csLine = csLine.Replace("\n", "");

                if (string.IsNullOrEmpty(csLine))
                    continue;

                csLine = csLine.TrimStart();
                csLine = csLine.TrimEnd();

                // Values are read with StartsWith and then Replace, and Replace deletes every
                // occurrence of the tag, not just the leading one, so "NMANM1" yields the name
                // "A1".
                string[] csToks = csLine.Split(new char[] { ',' });

                // PNT always appends a new point, even when the name already exists, and a tag
                // missing from the record leaves the running value from an earlier record in
                // place.
                if (csToks[0] == "PNT")
                {
                    foreach (string csTok in csToks)
                    {

                        if (csTok.StartsWith("NM"))
                        {
                            csNome = csTok.Replace("NM", "");
                            continue;
                        }

                        if (csTok.StartsWith("LT"))
                        {
                            dLat = TSUtil.ConvertToDouble(csTok.Replace("LT", ""));
                            continue;
                        }

                        if (csTok.StartsWith("LN"))
                        {
                            dLong = TSUtil.ConvertToDouble(csTok.Replace("LN", ""));
                            continue;
                        }

                        if (csTok.StartsWith("HT"))
                        {
                            dAlt = TSUtil.ConvertToDouble(csTok.Replace("HT", ""));
                            continue;
                        }

                        if (csTok.StartsWith("NT"))
                        {
                            csCodice = csTok.Replace("NT", "");
                            continue;
                        }
                    }
                    // PNT positions go through TSConvertAngle.GetGradi before being stored; the
                    // values that GS applies below are stored without this step.
                    dLat = TSConvertAngle.GetGradi(dLat);
                    dLong = TSConvertAngle.GetGradi(dLong);

                    cCurGpsPoint = new TSGPSPoint(csNome, csCodice, dLat, dLong, dAlt);

                    cGpsPointList.Add(cCurGpsPoint);
                }
                else if (csToks[0] == "GPS")
                {
                    // PT selects the point with that name, or builds a new one from the current
                    // point with the TSGPSPoint copy constructor, renames it, appends it and makes
                    // it current.
                    foreach (string csTok in csToks)
                    {
                        if (csTok.StartsWith("PT"))
                        {
                            csNome = csTok.Replace("PT", "");
                            int nIndexGps = -1;

                            TSGPSPoint cGpsPoint = FindPointGps(cGpsPointList, csNome, out nIndexGps);

                            if (cGpsPoint != null)
                            {
                                cCurGpsPoint = cGpsPoint;
                            }
                            else
                            {
                                TSGPSPoint cNewGpsPoint = new TSGPSPoint(cCurGpsPoint);
                                cNewGpsPoint.Nome = csNome;
                                cGpsPointList.Add(cNewGpsPoint);
                                cCurGpsPoint = cNewGpsPoint;
                            }

                            continue;
                        }

                        if (csTok.StartsWith("LT"))
                        {
                            dLat = TSUtil.ConvertToDouble(csTok.Replace("LT", ""));
                            cCurGpsPoint.Latitude = TSConvertAngle.GetGradi(dLat);
                            continue;
                        }

                        if (csTok.StartsWith("LN"))
                        {
                            dLong = TSUtil.ConvertToDouble(csTok.Replace("LN", ""));
                            cCurGpsPoint.Longitude = TSConvertAngle.GetGradi(dLong);
                            continue;
                        }

                        if (csTok.StartsWith("HT"))
                        {
                            // HT adds the antenna height the point has at that moment, and AH adds
                            // its new height on top of the altitude; for a point with HAntenna 0,
                            // HT100 followed by AH2 gives HAntenna 2 and Altitude 102.
                            cCurGpsPoint.Altitude = TSUtil.ConvertToDouble(csTok.Replace("HT", "")) + cCurGpsPoint.HAntenna;
                            continue;
                        }

                        if (csTok.StartsWith("NT"))
                        {
                            // NT in a GPS record changes only the running code, not the current
                            // point.
                            string csNote = csTok.Replace("NT", "");
                            if (!string.IsNullOrEmpty(csNote))
                            {
                                csCodice = csNote;
                            }
                            continue;
                        }
                        if (csTok.StartsWith("AH"))
                        {
                            cCurGpsPoint.HAntenna = TSUtil.ConvertToDouble(csTok.Replace("AH", ""));
                            cCurGpsPoint.Altitude += cCurGpsPoint.HAntenna;
                            continue;
                        }
                    }

                }
                else if (csToks[0] == "EP")
                {
                    // EP only stages values for the next GS record: RH goes to dHMisure, the tag
                    // LA (not LT) to dLat, then LN, HT and a non-empty NT. No point changes here.
                    foreach (string csTok in csToks)
                    {
                        if (csTok.StartsWith("RH"))
                        {
                            dHMisure = TSUtil.ConvertToDouble(csTok.Replace("RH", ""));
                            continue;
                        }

                        if (csTok.StartsWith("LA"))
                        {
                            dLat = TSUtil.ConvertToDouble(csTok.Replace("LA", ""));
                            continue;
                        }

                        if (csTok.StartsWith("LN"))
                        {
                            dLong = TSUtil.ConvertToDouble(csTok.Replace("LN", ""));
                            continue;
                        }

                        if (csTok.StartsWith("HT"))
                        {
                            dAlt = TSUtil.ConvertToDouble(csTok.Replace("HT", ""));
                            continue;
                        }

                        if (csTok.StartsWith("NT"))
                        {
                            string csNote = csTok.Replace("NT", "");
                            if (!string.IsNullOrEmpty(csNote))
                            {
                                csCodice = csNote;
                            }
                            continue;
                        }
                    }
                }
                else if (csToks[0] == "GS")
                {
                    // PN selects the named point or appends a new empty one, then overwrites its
                    // name and position with the staged EP values and adds dHMisure to the
                    // altitude; e.g. staged RH1.8 and HT250 give HAntenna 1.8 and Altitude 251.8.
                    foreach (string csTok in csToks)
                    {
                        if (csTok.StartsWith("PN"))
                        {
                            csNome = csTok.Replace("PN", "");
                            int nIndexGps = -1;
                            TSGPSPoint cGps = FindPointGps(cGpsPointList, csNome, out nIndexGps);

                            if (cGps != null)
                            {
                                cCurGpsPoint = cGps;
                            }
                            else
                            {
                                cCurGpsPoint = new TSGPSPoint();
                                cGpsPointList.Add(cCurGpsPoint);
                            }
                            cCurGpsPoint.Nome = csNome;
                            cCurGpsPoint.Latitude = dLat;
                            cCurGpsPoint.Longitude = dLong;
                            cCurGpsPoint.Altitude = dAlt;
                            cCurGpsPoint.HAntenna = dHMisure;
                            cCurGpsPoint.Altitude += dHMisure;
                            continue;
                        }
                        // A "--" token sets the current point's comment only when text remains
                        // after the dashes are removed.
                        if (csTok.StartsWith("--"))
                        {
                            csCodice = csTok.Replace("--", "");
                            if (!string.IsNullOrEmpty(csCodice))
                            {
                                cCurGpsPoint.Commento = csCodice;
                            }
                            continue;
                        }
                    }
                }
                else if (csToks[0] == "QTY")
                {
                    // QTY stores a non-zero PDOP or GDOP in ValueDOP, with IsPDOP marking which
                    // one; if both are present, the later token wins. FQ is copied into Tipologia
                    // as text.
                    foreach (string csTok in csToks)
                    {
                        if (csTok.StartsWith("PD"))
                        {
                            double dPDop = TSUtil.ConvertToDouble(csTok.Replace("PD", ""));
                            if (dPDop != 0)
                            {
                                cCurGpsPoint.ValueDOP = dPDop;
                                cCurGpsPoint.IsPDOP = true;
                            }
                            continue;
                        }

                        if (csTok.StartsWith("GD"))
                        {
                            double dGDop = TSUtil.ConvertToDouble(csTok.Replace("GD", ""));
                            if (dGDop != 0)
                            {
                                cCurGpsPoint.ValueDOP = dGDop;
                                cCurGpsPoint.IsPDOP = false;
                            }
                            continue;
                        }

                        if (csTok.StartsWith("FQ"))
                        {
                            cCurGpsPoint.Tipologia = csTok.Replace("FQ", "");
                            continue;
                        }
                    }
                }
                else if (csToks[0] == "COV")
                {
                    // COV copies covariance components into the current point; tags absent from
                    // the record leave the earlier values unchanged.
                    foreach (string csTok in csToks)
                    {
                        if (csTok.StartsWith("XX"))
                        {
                            cCurGpsPoint.CovarianceXX = TSUtil.ConvertToDouble(csTok.Replace("XX", ""));
                            continue;
                        }

                        if (csTok.StartsWith("XY"))
                        {
                            cCurGpsPoint.CovarianceXY = TSUtil.ConvertToDouble(csTok.Replace("XY", ""));
                            continue;
                        }

                        if (csTok.StartsWith("XZ"))
                        {
                            cCurGpsPoint.CovarianceXZ = TSUtil.ConvertToDouble(csTok.Replace("XZ", ""));
                            continue;
                        }

                        if (csTok.StartsWith("YY"))
                        {
                            cCurGpsPoint.CovarianceYY = TSUtil.ConvertToDouble(csTok.Replace("YY", ""));
                            continue;
                        }

                        if (csTok.StartsWith("YZ"))
                        {
                            cCurGpsPoint.CovarianceYZ = TSUtil.ConvertToDouble(csTok.Replace("YZ", ""));
                            continue;
                        }

                        if (csTok.StartsWith("ZZ"))
                        {
                            cCurGpsPoint.CovarianceZZ = TSUtil.ConvertToDouble(csTok.Replace("ZZ", ""));
                            continue;
                        }
                    }
                }
                else if ((csToks[0] == "GPD") || (csToks[0] == "GPO"))
                {
                    // PT selects the named point, or appends a new TSGPSPoint() without giving it
                    // that name; NT with text then sets the current point's comment.
                    foreach (string csTok in csToks)
                    {
                        if (csTok.StartsWith("PT"))
                        {
                            int nIndexGps = -1;
                            csNome = csTok.Replace("PT", "");

                            TSGPSPoint cGps = FindPointGps(cGpsPointList, csNome, out nIndexGps);

                            if (cGps != null)
                            {
                                cCurGpsPoint = cGps;
                            }
                            else
                            {
                                cCurGpsPoint = new TSGPSPoint();
                                cGpsPointList.Add(cCurGpsPoint);
                            }
                            continue;
                        }

                        if (csTok.StartsWith("NT"))
                        {
                            csCodice = csTok.Replace("NT", "");
                            if (!string.IsNullOrEmpty(csCodice))
                            {
                                cCurGpsPoint.Commento = csCodice;
                            }
                            continue;
                        }
                    }
                }
                else if (csToks[0] == "AH")
                {
                    // MA stages the height in dHMisure; the next GS record applies it, not the
                    // current point.
                    foreach (string csTok in csToks)
                    {
                        if (csTok.StartsWith("MA"))
                        {
                            dHMisure = TSUtil.ConvertToDouble(csTok.Replace("MA", ""));
                            continue;
                        }
                    }
                }
                else
                    continue;

            }

            // The container's antenna height is taken back out of its altitude and then set to 0,
            // e.g. Altitude 251.8 with HAntenna 1.8 becomes 250.0; the remaining points become its
            // PointsList.
            if (cGpsPointList.Count > 0)
            {
                TSGPSPoint cStaz = cGpsPointList[0];
                
                cStaz.Altitude = cStaz.Altitude - cStaz.HAntenna;
                cStaz.HAntenna = 0;
                cGpsPointList.RemoveAt(0);
                cStaz.PointsList = cGpsPointList;
                cLibretto.Add(cStaz);
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Reads fixed-column GSI lines into stations with polar measurements, appending to the
        /// caller's list without resetting it. Every non-empty line must reach column 17, since
        /// characters 14 and 16 to 17 are read before the line type is known. Numeric fields are 8
        /// characters scaled by division, e.g. "00001500" / 1000 gives 1.5.
        /// </summary>
        public TSErrorCode ExtraxtDataLeicaWLD(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            double dAltezzaStrumento = 0;
            TSStation cSt = null;

            foreach (string csLine in csArrLine)
            {
                if (string.IsNullOrEmpty(csLine))
                    continue;

                string csId1 = csLine.Substring(14, 1);
                string csId2 = csLine.Substring(16, 2);

                // Station header: the line starts with 41, character 14 is '1' and characters 16
                // to 17 are 42. The code comes from columns 23 to 30. The number and the height
                // are the 8 characters that start 7 after the first "44" and after the first "43"
                // found anywhere in the line.
                if ((csLine.StartsWith("41") == true) && (csId1 == "1") && (csId2 == "42"))
                {
                    string csCodStaz = QT_GSI2(csLine.Substring(23, 8));

                    int nPos = csLine.IndexOf("44");
                    string csNrStaz = csLine.Substring(nPos + 7, 8);
                    string csNumeroStazione = QT_GSI2(csNrStaz);
                    nPos = csLine.IndexOf("43");

                    dAltezzaStrumento = TSUtil.ConvertToDouble(csLine.Substring(nPos + 7, 8)) / 1000;
                    
                    cSt = new TSStation(csCodStaz, csNumeroStazione);
                    cSt.HStrumento = dAltezzaStrumento;
                    cLibretto.Add(cSt);
                    continue;
                }
                else if ((csLine.StartsWith("41") == true) && (csId1 == "4") && (csId2 == "42"))
                {
                    // A 41 line with '4' at 14 only updates the stored height and creates no
                    // station.
                    dAltezzaStrumento = TSUtil.ConvertToDouble(csLine.Substring(23, 8))/1000;
                    continue;
                }
                else if (csLine.StartsWith("11") == true)
                {
                    // Measurement line: point code from columns 7 to 14, then three 8-character
                    // values at 23, 39 and 55. The first two are divided by 100000 and the third
                    // by 1000, so "12345678" in the first field gives 123.45678.
                    string csCodPunto = QT_GSI2(csLine.Substring(7, 8));
                    string csStrDistInc = csLine.Substring(23, 8);
                    string csStrAng = csLine.Substring(39, 8);
                    string csStrAngZen = csLine.Substring(55, 8);
                    double dDistInc = TSUtil.ConvertToDouble(csStrDistInc)/100000;
                    double dAng = TSUtil.ConvertToDouble(csStrAng)/100000;
                    double dAngZen = TSUtil.ConvertToDouble(csStrAngZen)/1000;

                    // The value after the first "87" replaces dAltezzaStrumento and becomes this
                    // point's height.
                    int nPos = csLine.IndexOf("87");
                    dAltezzaStrumento = TSUtil.ConvertToDouble(csLine.Substring(nPos + 7, 8))/1000;

                    // Measurements read before the first station header are dropped.
                    if (cSt != null)
                    {
                        TSPoint cP = new TSPoint(csCodPunto, "", dAltezzaStrumento, dDistInc, dAng, dAngZen);

                        cSt.ListaPunti.Add(cP);
                    }
                }
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Parser for another WLD layout. A station header is a 41 line with "43" at columns 32 to
        /// 33 and "200" at columns 12 to 14; its name is at columns 39 to 46 and its height at 23
        /// to 30. Other 41 lines with 42 at 16 to 17 set the height used by the following
        /// measurements, which here is not read from word 87.
        /// </summary>
        public TSErrorCode ExtraxtDataLeica1100WLD(string csDataIn, ref List<TSObject> cLibretto)
        {
            string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            double dAltezzaStrumento = 0;
            TSStation cSt = null;

            foreach (string csLine in csArrLine)
            {
                if (string.IsNullOrEmpty(csLine))
                    continue;

                string csId1 = csLine.Substring(14, 1);
                string csId2 = csLine.Substring(16, 2);
                string Is82Par = "";
                string WIString = csLine.Substring(12, 3);
                // Columns 32 to 33 are read only when the line has at least 35 characters; shorter
                // lines leave Is82Par empty, so they never match a station header.
                if (csLine.Length >= 35)
                {
                    Is82Par = csLine.Substring(32, 2);
                }

                if ((csLine.StartsWith("41") == true) && (Is82Par == "43") && (WIString == "200"))
                {
                    cSt = new TSStation(QT_GSI2(csLine.Substring(39, 8)), "");
                    double dHStazione = TSUtil.ConvertToDouble(csLine.Substring(23, 8))/1000;
                    cSt.HStrumento = dHStazione;
                    cLibretto.Add(cSt);
                    continue;
                }
                else if ((csLine.StartsWith("41") == true) && (csId2 == "42"))
                {
                    dAltezzaStrumento = TSUtil.ConvertToDouble(csLine.Substring(23, 8))/1000;
                    continue;
                }
                else if (csLine.StartsWith("11") == true)
                {
                    string csCodPunto = QT_GSI2(csLine.Substring(7, 8));
                    string csStrDistInc = csLine.Substring(23, 8);
                    string csStrAng = csLine.Substring(39, 8);
                    string csStrAngZen = csLine.Substring(55, 8);
                    double dDistInc = TSUtil.ConvertToDouble(csStrDistInc)/100000;
                    double dAng = TSUtil.ConvertToDouble(csStrAng)/100000;
                    double dAngZen = TSUtil.ConvertToDouble(csStrAngZen)/1000;

                    if (cSt != null)
                    {
                        TSPoint cP = new TSPoint(csCodPunto, "", dAltezzaStrumento, dDistInc, dAng, dAngZen);

                        cSt.ListaPunti.Add(cP);
                    }
                }
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Strips leading '0' characters only: "00012A00" gives "12A00", and "00000000" gives an
        /// empty string. Signs, spaces and inner zeros are kept.
        /// </summary>
        private string QT_GSI2(string csLinea)
        {
            string csTmp = csLinea;
            int nCur = 0;
            for (int nCount = 0; nCount < csLinea.Length; nCount++)
            {
                if (csLinea[nCount] != '0')
                    break;

                nCur++;
            }

            csTmp = csLinea.Substring(nCur, csLinea.Length - nCur);

            return csTmp;
        }

        /// <summary>
        /// Dispatch point for full imports: each TSDataFormat maps to one parser, tested in this
        /// order. A format with no match, GSI_COORD included, returns TYPENOTFOUND and leaves
        /// cLibretto as it was.
        /// </summary>
        public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
        {
			if(cDataFormat == TSDataFormat.LANDXML)
				return ExtraxtDataLandXML(csDataIn, ref cLibretto, bCancelRTCMPoints); 
            
            
            if(cDataFormat == TSDataFormat.LAND_XML_GPS) 
				return ExtraxtDataGpsLandXML(csDataIn, ref cLibretto, bCancelRTCMPoints); 
            
            // The HE XML parsers receive false instead of bCancelRTCMPoints.
            if (cDataFormat == TSDataFormat.HEXML)
                return ExtraxtDataHEXML(csDataIn, ref cLibretto, false);

            if (cDataFormat == TSDataFormat.HEXML1_9)
                return ExtraxtDataHEXML1_9(csDataIn, ref cLibretto, false);

            if (cDataFormat == TSDataFormat.LEICAGPS1200)
                return ExtraxtDataLeicaGps1200(csDataIn, ref cLibretto, false);   

            if (cDataFormat == TSDataFormat.LEICAGPS1200NOH)
                return ExtraxtDataLeicaGps1200(csDataIn, ref cLibretto, true);   
            
            if (cDataFormat == TSDataFormat.LEICAGPSTXT)
                return ExtraxtDataLeicaGpsTxt(csDataIn, ref cLibretto);      
            
            if (cDataFormat == TSDataFormat.PREXISO_RAW)
                return ExtraxtDataPrexisioRAW(csDataIn, ref cLibretto); 
            
            // The WLD, 1100 WLD and CST parsers append to cLibretto rather than replacing it, so
            // the caller must pass an existing list, and its old contents stay.
            if (cDataFormat == TSDataFormat.LEICA_WLD)
                return ExtraxtDataLeicaWLD(csDataIn, ref cLibretto); 
            
            if (cDataFormat == TSDataFormat.RAWMISTO)
                return ExtractFromRAWMisto(csDataIn, ref cLibretto);

            if (cDataFormat == TSDataFormat.LEICA_1100WLD)
                return ExtraxtDataLeica1100WLD(csDataIn, ref cLibretto);

            if (cDataFormat == TSDataFormat.LEICAGPSCST)
                return ExtraxtDataLeicaGpsCST(csDataIn, ref cLibretto);

            if (cDataFormat == TSDataFormat.LEICA_ZSOLUTION)
                return ExtraxtDataZSolution(csDataIn, ref cLibretto);

            // The Plus variant divides angle and distance words by 10000 instead of 1000, so a raw
            // 12345 gives 1.2345 instead of 12.345.
            if (cDataFormat == TSDataFormat.GSI_TS06 || cDataFormat == TSDataFormat.GSI_TS06_PLUS)
                return ExtraxtDataLeicaTS06(csDataIn, ref cLibretto, cDataFormat == TSDataFormat.GSI_TS06_PLUS ? 10000 : 1000);


            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Parses GSI lines into stations and points. A line without word 11 is either skipped or,
        /// if it has word 41, keeps that value in csHiv for the next measurement. A line with word
        /// 11 but no word 21 is a station header named by word 11; one with word 21 is a
        /// measurement on the current station. Stations left without points are removed at the end.
        /// Any exception shows a message box and returns ERROR.
        /// </summary>
        public TSErrorCode ExtraxtDataLeicaTS06(string csDataIn, ref List<TSObject> cLibretto, int nDec = 1000)
        {
            cLibretto = new List<TSObject>();
            
            try
            {
                string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
                string csLinea = string.Empty;
                string csNomeSt = "";
                string csCodice = "";
                string csCodSt = "";
                string csHiv = "";
                string csHsr = "";
                string csID = "";
                string csID2 = "";
                double dHsr = 0;
                double dDeltaHz = 0;
                double dDeltaV = 0;
                double dDistInc = 0;
                double dHPrisma = 0;
                double dHStrumento = 0;
                bool bSt = false;

                TSStation cStazAtt = null;

                // If no CRLF was found, the text is split again on LF alone.
                if (csArrLine.Length <= 1)
                    csArrLine = csDataIn.Split(new string[] { "\n" }, StringSplitOptions.None);


                for (int nIndex = 0; nIndex < csArrLine.Length; nIndex++)
                {
                    csLinea = csArrLine[nIndex];
                    csLinea = csLinea.Replace("\n", "");

                    if (string.IsNullOrEmpty(csLinea))
                        continue;
                    // Once any line starts with '*', the flag stays set for the rest of the text,
                    // and GSI_Parse2 then keeps 16 trailing characters of each word instead of 17,
                    // dropping the sign character.
                    if (csLinea[0] == '*')
                        bSt = true;  

                    csLinea = csLinea.Replace("*", "");
                    csLinea = csLinea.Replace("\r\n", "");

                    // The first call loads word 11 into csHsr. When word 11 is absent, word 41 is
                    // tried, and if it is present its value is kept in csHiv as the fallback ID
                    // for the next measurement line.
                    if (GSI_Parse2(csLinea, "11", bSt, ref csHsr, ref dHsr, nDec) == false)
                    {
                        if (GSI_Parse2(csLinea, "41", bSt, ref csHsr, ref dHsr, nDec) == true)
                        {
                            GSI_Parse2(csLinea, "41", bSt, ref csHiv, ref dHsr, nDec);
                        }
                        continue;
                    }
                    // bRet records whether word 21 exists; below it decides between a station
                    // header and a measurement.
                    bool bRet = GSI_Parse2(csLinea, "21", bSt, ref csCodSt, ref dDeltaHz, nDec);
                    // A line holding word 81 but no word 21 is skipped together with the line
                    // after it, through nIndex++ plus the loop's own increment.
                    if (GSI_Parse2(csLinea, "81", bSt, ref csCodSt, ref dHsr, nDec) == true)
                    {
                        if (bRet == false)
                        {
                            nIndex++;
                            continue;
                        }
                    }

                    csID = "";
                    // csID comes from word 71 with dashes removed; when it is blank, the pending
                    // word 41 value is used instead.
                    GSI_Parse2(csLinea, "71", bSt, ref csID, ref dHsr, nDec);
                    csID = csID.Replace("-", "");
                    if (String.IsNullOrWhiteSpace(csID) == true)
                    {
                        if (string.IsNullOrWhiteSpace(csHiv) == false)
                        {
                            csID = csHiv;
                        }
                    }

                    if (bRet == false)
                    {
                        // Station header: the name is word 11 trimmed, and the instrument height
                        // is word 88 divided by 10000. A name already seen reuses that station, so
                        // measurements from a repeated setup are merged into it.
                        csNomeSt = csHsr.Trim();
                        csNomeSt.TrimEnd();

                        bRet = GSI_Parse2(csLinea, "88", bSt, ref csCodSt, ref dHStrumento, 10000);

                        TSStation cSt = FindStazione(cLibretto, csNomeSt);
                        if (cSt == null)
                        {
                            cStazAtt = new TSStation(csNomeSt, csCodice);
                            cStazAtt.HStrumento = dHStrumento;
                            cLibretto.Add(cStazAtt);
                        }
                        else
                        {
                            cStazAtt = cSt;
                        }

                    }
                    else
                    {

                        if (bRet == true)
                        {
                            csID2 = csHsr;
                            csID2.TrimEnd();

                            if (cStazAtt == null)
                            {
                                // A measurement before any header gets a default station named
                                // "100".
                                cStazAtt = new TSStation("100", csCodice);
                                cStazAtt.HStrumento = dHStrumento;
                                cLibretto.Add(cStazAtt);
                            }

                            // una parola che manca vale 0, non quella del punto prima
                            dDeltaV = 0; dDistInc = 0; dHPrisma = 0;
                            GSI_Parse2(csLinea, "22", bSt, ref csCodSt, ref dDeltaV, nDec);
                            GSI_Parse2(csLinea, "31", bSt, ref csCodSt, ref dDistInc, nDec);
                            // Words 87 and 88 always use 10000, while 22 and 31 follow nDec.
                            // dHStrumento is not reset per line, so a measurement without word 88
                            // keeps the last height read and writes it back to the station.
                            GSI_Parse2(csLinea, "87", bSt, ref csCodSt, ref dHPrisma, 10000);
                            GSI_Parse2(csLinea, "88", bSt, ref csCodSt, ref dHStrumento, 10000);
							
							cStazAtt.HStrumento = dHStrumento;

                            TSPoint cP = new TSPoint(csID2, csID, dHPrisma, dDeltaHz, dDeltaV, dDistInc);
                            cStazAtt.ListaPunti.Add(cP);

                        }

                        // A stored word 41 value applies to one measurement only; station headers
                        // leave it pending.
                        csHiv = "";
                    }
                }

                List<TSObject> cLibOut = new List<TSObject>();

                // Keeps only stations that received at least one point. The foreach casts each
                // element to TSStation, which holds here because only stations were added.
                foreach (TSStation cSt in cLibretto)
                {
                    if (cSt.ListaPunti.Count == 0)
                        continue;

                    cLibOut.Add(cSt);
                }
                cLibretto = cLibOut;

            }

            catch (Exception ex)
            {
                // The error is shown to the user directly, and the caller sees only ERROR;
                // cLibretto then holds whatever was built before the exception, empty stations
                // included.
                MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return TSErrorCode.ERROR;
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Parses semicolon-separated G records: field 1 name, 5 latitude, 6 longitude, 7 the value
        /// passed as antenna height, 8 the comment trimmed with dashes removed. Lines with fewer
        /// than nine fields, another first field or a zero latitude or longitude are skipped. The
        /// first valid point is added to cLibretto and each later one goes into its PointsList. The
        /// list passed in is appended to, not reset.
        /// </summary>
        private TSErrorCode ExtraxtDataLeicaGpsCST(string csDataIn, ref List<TSObject> cLibretto)
        {
            TSGPSPoint cCurGpsPoint = null;

            string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            for (int nIndex = 0; nIndex < csArrLine.Length; nIndex++)
            {
                string csLine = csArrLine[nIndex];

                if (string.IsNullOrEmpty(csLine))
                    continue;

                string[] csTok = csLine.Split(new char[] { ';' });
                if (csTok.Length < 9)
                    continue;

                if (csTok[0] != "G")
                    continue;

                string csNomePuntoGps = csTok[1].Trim();
                string csComentoPuntoGps = csTok[8].TrimEnd().TrimStart().Replace("-", "");
                double dAltezzaAntenna = TSUtil.ConvertToDouble(csTok[7]);

                double dLatitude = TSUtil.ConvertToDouble(csTok[5]);
                double dLongitude = TSUtil.ConvertToDouble(csTok[6]);

				if(dLatitude == 0 || dLongitude == 0)
					continue;

                TSGPSPoint cPointGPS = TSUtil.GetPointGps(csNomePuntoGps, csComentoPuntoGps, 0, dLatitude, dLongitude, dAltezzaAntenna);

                if (cCurGpsPoint == null)
                {
                    cCurGpsPoint = cPointGPS;
                    cLibretto.Add(cCurGpsPoint);
                }
                else
                {
                    cCurGpsPoint.PointsList.Add(cPointGPS);
                }

            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Linear search by exact name; it returns the first match and its position, or null and
        /// -1. The callers shown ignore the position.
        /// </summary>
        private TSGPSPoint FindPointGps(List<TSGPSPoint> cLibretto, string csStazioneName, out int nIndex)
        {
            nIndex = -1;
            int nCount = 0;
            foreach (TSGPSPoint cOur in cLibretto)
            {
                if (cOur.Nome == csStazioneName)
                {
                    nIndex = nCount;
                    return cOur;
                }

                nCount++;
            }
            return null;
        }

        /// <summary>
        /// Returns the pipe-separated field at nPos, or an empty string when the line has too few
        /// fields.
        /// </summary>
        private string GetTok(string csLine, int nPos)
        {
            string[] csToks = csLine.Split(new char[] { '|' });
            if (csToks.Length <= nPos)
                return "";

            return csToks[nPos];
        }

        /// <summary>
        /// Dispatch for coordinate-only imports: GSI_COORD replaces cCoordinate with a new list,
        /// while LANDXML appends to the list passed in.
        /// </summary>
        public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
        {
            if (cDataFormat == TSDataFormat.GSI_COORD)
                return ImportGSICoord(csDataIn, ref cCoordinate);
            if(cDataFormat == TSDataFormat.LANDXML)
                return ExtraxtDataLandxmlCoord(csDataIn, ref cCoordinate);

            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Builds one TSPoint per line that has word 11. The name comes from word 11, three values
        /// from words 81, 82 and 83 divided by 1000 with the sign character kept, and the comment
        /// from word 71 with dashes removed.
        /// </summary>
        private TSErrorCode ImportGSICoord(string csDataIn, ref List<TSPoint> cCoordinate)
        {
            cCoordinate = new List<TSPoint>();

            string[] csArrLine = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string csVal1 = "";
            double dVal1 = 0;
            string csLine1 = "";
            string csLine2 = "";
            double dVal2 = 0;
            double dVal3 = 0;
            double dVal4 = 0;
            bool bSt = false;

            for (int nIndex = 0; nIndex < csArrLine.Length; nIndex++)
            {
                string csLine = csArrLine[nIndex];
                if (string.IsNullOrEmpty(csLine))
                    continue;

                // The comment is cleared for each line, so a line without word 71 gets an empty
                // comment rather than the previous one.
                csLine2 = "";

                if (csLine[0] == '*')
                    bSt = true;  

                csLine = csLine.Replace("*", "");
                csLine = csLine.Replace("\r\n", "");

                // Word 11 is always read in name mode (16 characters, sign dropped), whatever the
                // '*' flag says.
                if (GSI_Parse2(csLine, "11", true, ref csLine1, ref dVal1, 1000) == false)
                {
                    continue;
                }

                // dVal2 to dVal4 are not reset per line, so a line missing word 81, 82 or 83 keeps
                // that value from the previous line.
                GSI_Parse2(csLine, "81", false, ref csVal1, ref dVal2, 1000);
                GSI_Parse2(csLine, "82", false, ref csVal1, ref dVal3, 1000);
                GSI_Parse2(csLine, "83", false, ref csVal1, ref dVal4, 1000);
                GSI_Parse2(csLine, "71", bSt, ref csLine2, ref dVal1, 1000);

                csLine2 = csLine2.Replace("-", "");

                TSPoint cP = new TSPoint(csLine1, dVal2, dVal3, dVal4, csLine2);
                cCoordinate.Add(cP);
            }

            return TSErrorCode.OK;
        }

        /// <summary>
        /// Scans the line's words for one whose first two characters equal csID and returns its
        /// value. bIsName selects how many trailing characters are kept: 16 drops the sign, and 17
        /// keeps it, e.g. "+0000000001234567" out of "81..10+0000000001234567". QT_GSI2 strips
        /// leading zeros, and numeric IDs are then converted by TSUtil.ConvertToDouble and divided
        /// by nDec. It returns false when the words run out, when a word is shorter than 2
        /// characters, or for an ID missing from its list.
        /// </summary>
        private bool GSI_Parse2(string csLinea, string csID, bool bIsName, ref string csVal, ref double dVal, int nDec = 1000)
        {
            string csTok = "";
            int nCount = 0;
            int nDim = 0;

            if (bIsName == true)
            {
                nDim = 16;
            }
            else
            {
                nDim = 17;
            }

            while (true)
            {
                if (GSI_GetTok(csLinea, nCount, true, ref csTok) == false)
                    return false;

                if (csTok.Length < 2)
                    return false;

                // Word 11 yields text only; dVal is left as it was.
                if (csTok.Substring(0, 2) == csID && csID == "11")
                {
                    csTok = csTok.Substring(csTok.Length - nDim, nDim);
                    csVal = QT_GSI2(csTok);
                    return true;
                }
                if (csTok.Substring(0, 2) == csID && csID == "81")
                {
                    csTok = csTok.Substring(csTok.Length - nDim, nDim);
                    csVal = QT_GSI2(csTok);
                    dVal = TSUtil.ConvertToDouble(csVal) / nDec;
                    return true;
                }
                if (csTok.Substring(0, 2) == csID && csID == "82")
                {
                    csTok = csTok.Substring(csTok.Length - nDim, nDim);
                    csVal = QT_GSI2(csTok);
                    dVal = TSUtil.ConvertToDouble(csVal) / nDec;
                    return true;
                }
                if (csTok.Substring(0, 2) == csID && csID == "83")
                {
                    csTok = csTok.Substring(csTok.Length - nDim, nDim);
                    csVal = QT_GSI2(csTok);
                    dVal = TSUtil.ConvertToDouble(csVal) / nDec;
                    return true;
                }
                if (csTok.Substring(0, 2) == csID && (csID == "88" || csID == "87" || csID == "21" || csID == "22" || csID == "31" || csID == "41"))
                {
                    csTok = csTok.Substring(csTok.Length - nDim, nDim);
                    csVal = QT_GSI2(csTok);
                    dVal = TSUtil.ConvertToDouble(csVal) / nDec;
                    return true;
                }
                // Word 71 also yields text only. A word that is exactly nDim long is read from
                // index 6 and trimmed of spaces.
                if (csTok.Substring(0, 2) == csID && csID == "71")
                {
                    if (csTok.Length < nDim)
                        return false;

                    if (csTok.Length - nDim == 0)
                    {
                        csTok = csTok.Substring(6, nDim - 6);
                        csVal = QT_GSI2(csTok);
                        csVal = csVal.TrimEnd();
                        csVal = csVal.TrimStart();
                        return true;
                    }

                    csTok = csTok.Substring(csTok.Length - nDim, nDim);
                    csVal = QT_GSI2(csTok);
                    return true;
                }

                nCount++;
            }
        }

        /// <summary>
        /// Cuts word nCount out of the line, taking words of 8 + nDim - 1 characters placed every 8
        /// + nDim characters. With bWord24 true, word n is 23 characters starting at n × 24. It
        /// returns false once a word would run past the end, so a 47-character line holds words 0
        /// and 1 only.
        /// </summary>
        private bool GSI_GetTok(string csLinea, int nCount, bool bWord24, ref string csTok)
        {
            int nDim = 8;
            if (bWord24 == true) nDim = 16;

            if (nCount * (8 + nDim) > csLinea.Length)
            {
                return false;
            }

            if ((nCount * (8 + nDim) + (8 + nDim - 1)) > csLinea.Length)
            {
                return false;
            }

            csTok = csLinea.Substring((nCount) * (nDim + 8), 8 + nDim - 1);
            return true;
        }

        public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex, ref string csDataCorr)
        {
            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Exports either to LandXML through the static AnLandXmlMngr or to WLD text; any other
        /// format returns TYPENOTFOUND with an empty csDataOut.
        /// </summary>
        public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
        {
            csDataOut = "";
            
            if (cDataFormat == TSDataFormat.LANDXML)
            {
                // The manager's GPS list is shared static state, so it is cleared before being
                // refilled for this export.
                AnLandXmlMngr.m_cGPSPoints.Clear();
                for (int nT = 0; nT < cCoordinate.Count; nT++)
                {
                    TSObject cObj = cCoordinate[nT];
                    // TSGPSPoint objects are added as they are; any other TSObject is copied into
                    // a new TSGPSPoint carrying only the name, comment and X, Y, Z.
                    AnLandXmlMngr.m_cGPSPoints.Add(cObj as TSGPSPoint ?? new TSGPSPoint() { Nome = cObj.Nome, Commento = cObj.Commento, X = cObj.X, Y = cObj.Y, Z = cObj.Z });
                }

                AnLandXmlMngr.ExportFile(ref csDataOut);

                return TSErrorCode.OK;
            }
            
            if (cDataFormat == TSDataFormat.LEICA_WLD)
            {
                csDataOut = ExportWLD(cCoordinate);
                return TSErrorCode.OK;
            }

            return TSErrorCode.TYPENOTFOUND;
        }

        /// <summary>
        /// Numbers the objects from 1 in list order and concatenates one CRLF-terminated line per
        /// object.
        /// </summary>
        private string ExportWLD(List<TSObject> cCoordinate)
        {
            int nProg = 0;
            string csValOut = "";
            string csVal = "";

            foreach (TSObject cP in cCoordinate)
            {
                nProg++;
                csVal = ExportWLD(cP, nProg);
                csValOut = csValOut + csVal;
            }

            return csValOut;
        }

        /// <summary>
        /// Cuts the text to its first nLen characters and left-pads it with '0' to exactly nLen;
        /// e.g. ("P12", 8) gives "00000P12", and ("123456789", 8) gives "12345678".
        /// </summary>
        string GSI_FIS(string csInfo, int nLen)
        {
            if (nLen < csInfo.Length)
            {
                csInfo = csInfo.Substring(0, nLen);
            }

            string csTok = "";

            for (int nC = 0, nDim = nLen - csInfo.Length; nC < nDim; nC++ )
                csTok = csTok + "0" ;

            csInfo = csTok + csInfo;

            return csInfo;
        }

        /// <summary>
        /// Formats an integer the same way, so (7, 4) gives "0007".
        /// </summary>
        string GSI_FII(int nValue, int nLen)
        {
            string csInfo = nValue.ToString();
             

            return GSI_FIS(csInfo, nLen);
        }

        /// <summary>
        /// Builds one WLD line. A TSPoint gives word 11 with its running number and name, then
        /// words 21, 22, 31, 81, 82, 83 and 87; any other object gives a header with words 41, 42,
        /// 43 and 44. Heights are multiplied by 1000, angles by 100000 and the distance by 1000
        /// before padding, so a height of 1.5 is written as 00001500.
        /// </summary>
        private string ExportWLD(TSObject cP, int nProg)
        {
            int nLenVal = 8;
            string csValOut;
            string csPI;
            string csPH;
            string csPY;
            string csPZ;
            string csNome;
            string csX;
            string csY;
            string csZ;
            string csComment;
            double dAzimuth = 0;
            double dAngZenit = 0;
            double dDistance = 0;
            string csVal3 = string.Empty;

            if (cP is TSStation)
            {
                TSStation cStaz = cP as TSStation;
                // For a station, the height goes into word 43 instead of word 87.
                csVal3 = "43....+" + GSI_FIS((cStaz.HStrumento * 1000).ToString(), nLenVal);
            }

            if (cP is TSPoint)
            {
                TSPoint cPt = cP as TSPoint;

                csVal3 = "87..10+" + GSI_FIS((cPt.HPrisma * 1000).ToString(), nLenVal);

                dAngZenit = cPt.AngZenitale * 100000;
                dAzimuth = cPt.Angolo * 100000;
                dDistance = cPt.DistInclinata * 1000;
            }

            csNome = cP.Nome;
            // Coordinates are rounded to three decimals, formatted with "n3" and stripped of '.'
            // and ',', so 1234.5 gives "1,234.500" and then "1234500" under a culture using those
            // separators; the written value is in thousandths.
            csY = System.Math.Round(cP.Y, 3).ToString("n3");
            csY = csY.Replace(".", "");
            csY = csY.Replace(",", "");

            csX = System.Math.Round(cP.X, 3).ToString("n3");
            csX = csX.Replace(".", "");
            csX = csX.Replace(",", "");

            csZ = System.Math.Round(cP.Z, 3).ToString("n3");
            csZ = csZ.Replace(".", "");
            csZ = csZ.Replace(",", "");

            // Commento must not be null, since ToString is called on it here and again for word
            // 44.
            csComment = cP.Commento.ToString();
            

            // Word 11 is "11", the four-digit running number, '+' and the padded name, e.g. number
            // 1 and name P12 give "110001+00000P12".
            csPI = GSI_FII(nProg, 4);
            csPI = "11" + csPI;
            csPI = csPI + "+";
            csPI = csPI + GSI_FIS(csNome, nLenVal);

            // A negative value keeps its digits and writes '-' as the sign character: -12.3 gives
            // "-12300", the dash becomes '0' to give "012300", and padding gives "00012300" after
            // "81..00-".
            if (TSUtil.ConvertToDouble(csX) >= 0)
            {
                csPH = "81..00+" + GSI_FIS(csX, nLenVal);
            }
            else
            {
                csX = csX.Replace("-", "0");
                csPH = "81..00-" + GSI_FIS(csX, nLenVal);
            }

            if (TSUtil.ConvertToDouble(csY) >= 0)
            {
                csPY = "82..00+" + GSI_FIS(csY, nLenVal);
            }
            else
            {
                csY = csY.Replace("-", "0");
                csPY = "82..00-" + GSI_FIS(csY, nLenVal);
            }

            if (TSUtil.ConvertToDouble(csZ) >= 0)
            {
                csPZ = "83..10+" + GSI_FIS(csZ, nLenVal);
            }
            else
            {
                csZ = csZ.Replace("-", "0");
                csPZ = "83..10-" + GSI_FIS(csZ, nLenVal);
            }

           string csVal1 = "22.102+" + GSI_FIS(dAngZenit.ToString(), nLenVal);
           string csVal2 = "21.102+" + GSI_FIS(dAzimuth.ToString(), nLenVal);
           string csVal4 = "31..00+" + GSI_FIS(dDistance.ToString(), nLenVal);

           // The header's word 41 is a fixed text, and words 42 and 44 carry the padded name and
           // comment.
           string csVal5 = "41....+00000001";

           string csVal6 = "42....+" + GSI_FIS(csNome, nLenVal);

           string csVal7 = "44....+" + GSI_FIS(cP.Commento.ToString(), nLenVal);

            if (cP is TSPoint)
            {
                csValOut = csPI + " " + csVal2 + " " + csVal1 + " " + csVal4 +  " " + csPH + " " + csPY + " " + csPZ + " " + csVal3 + "\r\n";
            }
            else
            {
                csValOut = csVal5 + " " + csVal6 + " " + csVal3 + " " + csVal7 + "\r\n";
            }

            return csValOut;
        }

        /// <summary>
        /// Returns the first station with that exact name, or null. The foreach casts every element
        /// to TSStation, so the list must hold only stations.
        /// </summary>
        private TSStation FindStazione(List<TSObject> cLibretto, string csStazioneName)
        {
            foreach (TSStation cOur in cLibretto)
            {
                if (cOur.Nome == csStazioneName)
                {
                    return cOur;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the first sheet of the binary .xls file named by SetFileName with ExcelDataReader;
        /// csDataIn is not used. Row 0 is skipped, and only rows whose column 20 reads "RTK FIX"
        /// are kept. Column 1 gives the name, 2 the comment, 4 and 5 latitude and longitude as DMS
        /// text, and 8 the altitude. A repeated name keeps its first row, and the first kept point
        /// becomes the container of the rest.
        /// </summary>
        public TSErrorCode ExtraxtDataZSolution(string csDataIn, ref List<TSObject> cLibretto)
        {
            cLibretto = new List<TSObject>();

            List<TSGPSPoint> cGpsPointList = new List<TSGPSPoint>();

            TSGPSPoint cGpsPoint = null;
            TSGPSPoint cCurGpsPoint = null;

            try
            {

                using (var stream = File.Open(m_csFileName, FileMode.Open, FileAccess.Read))
                {
                    using (var reader = ExcelReaderFactory.CreateBinaryReader(stream))
                    {
                        var cDataSet = reader.AsDataSet();


                        DataTable cDataTable = cDataSet.Tables[0];

                        for (int nR = 1; nR < cDataTable.Rows.Count; nR++)
                        {
                            // filtro i dati validi
                            if ((string)cDataTable.Rows[nR][20] != "RTK FIX")
                                continue;

                            // recupero i punti gps
                            string csCodice = (string)cDataTable.Rows[nR][1];
                            // The direct (string) casts throw on a cell holding a number or
                            // DBNull, and that ends in the catch below with ERROR.
                            string csComento = (string)cDataTable.Rows[nR][2];
                            double dLat = TSConvertAngle.DmsToDeg((string)cDataTable.Rows[nR][4]);
                            double dLong = TSConvertAngle.DmsToDeg((string)cDataTable.Rows[nR][5]);
                            double dAlt = TSUtil.ConvertToDouble((string)cDataTable.Rows[nR][8]);

                            cGpsPoint = new TSGPSPoint();
                            cGpsPoint.Nome = csCodice;
                            cGpsPoint.Latitude = dLat;
                            cGpsPoint.Longitude = dLong;
                            cGpsPoint.Altitude = dAlt;
                            cGpsPoint.Commento = csComento;

                            if (ExistPoint(cGpsPointList, csCodice) == false)
                            {
                                cGpsPointList.Add(cGpsPoint);
                            }
                        }
                    }
                }

                // The container is built only when at least one row passed the filter; otherwise
                // the result is an empty list with OK.
                if (cCurGpsPoint == null && cGpsPointList.Count > 0)
                {
                    cCurGpsPoint = cGpsPointList[0];
                    cGpsPointList.RemoveAt(0);
                    cCurGpsPoint.PointsList = cGpsPointList;
                    cLibretto.Add(cCurGpsPoint);
                }


            }

            catch (Exception ex)
            {
                // A missing file, an unreadable workbook or a bad cell is reported in a message
                // box, and the caller receives ERROR with whatever cLibretto holds.
                MessageBox.Show(ex.Message);
                return TSErrorCode.ERROR;
            }


            return TSErrorCode.OK;
        }
	}
}
