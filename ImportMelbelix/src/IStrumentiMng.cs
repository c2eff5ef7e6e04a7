/*
 * Registers a single GPS instrument type and imports its JSON project export into a field book of
 * GPS points; every serial-port read, export and coordinate method here returns TYPENOTFOUND.
 * ExtractDataByDataType sends the one matching format to ImportFromMelbelixRtk. That method parses
 * the text, adds the first reference station as a base point when one exists, and hands the entity
 * tree to ImportFromMelbelixRtkRecursive. The recursive walk descends into nested entity groups
 * and layers and turns each point entity into a GPS point under the current base.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;
using Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ImportMelbelix
{
  public class IStrumentiMng : Interfaces.IUserInterface
  {
    #region IUserInterface Members

    public void SetFileName(string csFile)
    {
    }

    public string GetName()
    {
      return "Strumenti Melbelix";
    }

    

    public List<IStrumento> GetMarche()
    {
      List<IStrumento> cMarche = new List<IStrumento>();
      IStrumento cStrum1 = new IStrumento("Melbelix", "Melbelix");
      cMarche.Add(cStrum1);
      return cMarche;
    }

    public List<IStrumento> GetStrumenti()
    {
      List<IStrumento> cStrumenti = new List<IStrumento>();
      IStrumento cStrum;
      cStrum = new IStrumento("Melbelix", "Melbelix", "Gps ProTrack", ".anls", TSDataFormat.MELBELIX_RTK, TSCommunicationType.MELBELIX_RTK, false, false,false);
      cStrumenti.Add(cStrum);
      return cStrumenti;
    }


    public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType,SerialPort cSerialPort, ref int nStato)
    {
      return TSErrorCode.TYPENOTFOUND;
    }

    public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue)
    {
      csValue = String.Empty;
      return TSErrorCode.TYPENOTFOUND;
    }
    
    public TSErrorCode StartReadDataFromStation(TSCommunicationType cType,SerialPort cSerialPort, ref int nStato, String csIdLavoro, String csProtocollo)
    {
      return TSErrorCode.TYPENOTFOUND;
    }
    
    public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out String csLineOut, ref String csDataCorr)
    {
      csLineOut = String.Empty;
      return TSErrorCode.TYPENOTFOUND;
    }
    
    public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
    {
      switch (cDataFormat)
      {
        case TSDataFormat.MELBELIX_RTK:
          return ImportFromMelbelixRtk(csDataIn, ref cLibretto);
        default:
          break;
      }
      return TSErrorCode.TYPENOTFOUND;
    }

    /// <summary>
    /// Walks one JSON entity array, recursing into "Entities" groups and into layers that have
    /// children, and turns each "point" entity into a GPS point. The base is passed by value:
    /// within one call, points attach to the base that call received, or else the first point found
    /// becomes the base, is added to cLibretto and collects the later points of that same call.
    /// Exceptions are rethrown to ImportFromMelbelixRtk, which reports them.
    /// </summary>
    TSErrorCode ImportFromMelbelixRtkRecursive(TSGPSPoint cBase, JArray jEntities, ref List<TSObject> cLibretto)
    {
      double dPoleHeight;
      string csPointName;
      string csCode;
      try
      {
        dPoleHeight = 0;
        foreach (dynamic entity in jEntities)
        {
          if (entity.EntityName == "Entities")
          {
            ImportFromMelbelixRtkRecursive(cBase, entity.Entities, ref cLibretto);
          }
          else if (entity.EntityName == "layer")
          {
            if (entity.Entities != null)
            {
              ImportFromMelbelixRtkRecursive(cBase, entity.Entities, ref cLibretto);
            }
          }
          else if (entity.EntityName == "point")
          {
            // Reset for every point so that a pole height taken from an earlier point's extended
            // data is not reused.
            dPoleHeight = 0;

            csPointName = entity.Name;
            csPointName = csPointName.Replace("\n", "");
            csPointName = csPointName.Replace("\r", "");

            String csReferenceId = "";
            double dX = entity.X;
            double dY = entity.Y;
            double dZ = entity.Z;
            // Description is preferred as the point code and Code is the fallback when Description
            // is empty; a null result becomes an empty string before line breaks are removed.
            csCode = entity.Description;
            if (String.IsNullOrEmpty(csCode))
            {
              csCode = entity.Code;
            }
            csCode = (csCode ?? String.Empty).Replace("\n", "");
            csCode = csCode.Replace("\r", "");

            var xData = entity.XData;
            // The extended data string holds a GNSS_DATA section, and poleHeight and
            // referenceStationId are looked up inside that section, not in the whole string.
            if (xData != null && xData.Value != null && !String.IsNullOrEmpty(xData.Value))
            {
              String csGpsData;
              XData.Get(entity.XData.Value, "GNSS_DATA", out csGpsData);
              if (!String.IsNullOrEmpty(csGpsData))
              {
                String csPoleHeight;
                XData.Get(csGpsData, "poleHeight", out csPoleHeight);
                if (!String.IsNullOrEmpty(csPoleHeight))
                {
                  // Parsed with the invariant culture, so "1.85" means 1.85 whatever the machine's
                  // locale.
                  dPoleHeight = Convert.ToDouble(csPoleHeight, System.Globalization.CultureInfo.InvariantCulture);
                }
                XData.Get(csGpsData, "referenceStationId", out csReferenceId);
              }
            }
            TSGPSPoint cPoint = TSUtil.GetPointGps(csPointName, csCode, dPoleHeight, dX, dY, dZ);
            if (cBase == null)
            {
              cBase = cPoint;
              cLibretto.Add(cBase);
            }
            else
            {
              cBase.PointsList.Add(cPoint);
            }
          }
          else if (entity.EntityName == "polyline")
          {

          }
        }
      }
      catch (Exception ex)
      {
        throw ex;
      }
      return TSErrorCode.OK;
    }

    /// <summary>
    /// Replaces cLibretto with a new list, so anything the caller passed in is dropped. Any
    /// exception from parsing or from the recursive walk is shown in a message box and turns into
    /// ERROR; success returns OK.
    /// </summary>
    TSErrorCode ImportFromMelbelixRtk(string csDataIn, ref List<TSObject> cLibretto)
    {
      cLibretto = new List<TSObject>();
      JArray jEntities;
      try
      {
        dynamic project = JToken.Parse(csDataIn);
        var projectObject = project.Project;        
        TSGPSPoint cBase = null;
        string csXData = projectObject.XData;
        JArray jRefStations = projectObject.ReferenceStations;

        if(jRefStations != null)
        {
          int nIndex = 1;
          foreach (dynamic refStation in jRefStations)
          {
            double dLon = refStation.Lon;
            double dLan = refStation.Lat;
            double dAlt = refStation.Alt;
            string csCode = refStation.ReferenceStationId;
            // Only the first reference station becomes a base: on the first pass cBase is null,
            // and afterwards cBase is set and nIndex is above 1, so later stations are skipped.
            // Its name is the station id and its code is "Base1", and latitude is passed before
            // longitude.
            if (cBase == null || nIndex <= 1)
            {
              cBase = TSUtil.GetPointGps(csCode, "Base" + nIndex, 0, dLan, dLon, dAlt);
              cLibretto.Add(cBase);
            }
            nIndex++;
          }
        }

        jEntities = projectObject.Entities;
        
        // Points in the entity tree hang under this base when a reference station was read;
        // otherwise the first point found becomes the base.
        ImportFromMelbelixRtkRecursive(cBase, jEntities, ref cLibretto);
        return TSErrorCode.OK;
      }
      catch (Exception e)
      {
        MessageBox.Show(e.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      return TSErrorCode.ERROR;
    }





    public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
    {
      return TSErrorCode.TYPENOTFOUND;
    }

    public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex, ref string csDataCorr)
    {
      return TSErrorCode.TYPENOTFOUND;
    }

    public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
    {
      csDataOut = string.Empty;
      return TSErrorCode.TYPENOTFOUND;
    }




    #endregion
  }
}
