// STAND-IN: sostituto del wrapper .NET di GlobalMapper (libreria esterna non disponibile).
// Contiene solo i membri chiamati da Interfaces (TSConvertAngle) e passa la proiezione al
// pacchetto NuGet ProjNET. L'attributo PROJATTR_COORD_BIAS porta il fuso scelto dal chiamante
// (fuso UTM 1..60, oppure fuso Gauss-Boaga 1 = Ovest, 2 = Est).
using System;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace GlobalMapperDLLWrapper
{
    public enum PROJSYS { PROJSYS_NONE = 0, PROJSYS_TM_ITALY_ROME_40_UTM_1 = 1, PROJSYS_UTM_FIRST = 100 }
    public enum DATUM { DATUM_WGS84 = 0, DATUM_MONTE_MARIO_1940 = 1 }
    public enum UNIT { UNIT_DEGREE = 0, UNIT_METER = 1 }
    public enum PROJATTR { PROJATTR_NONE = 0, PROJATTR_COORD_BIAS = 1 }

    public struct GM_ProjAttrValue_t
    {
        public PROJATTR mAttr;
        public double mValue;
    }

    public struct GM_Projection_t
    {
        public PROJSYS ProjSys;
        public DATUM Datum;
        public UNIT Unit;
        public int NumAttrs;
        public GM_ProjAttrValue_t Attr1;
    }

    public static class GlobalMapperDLL
    {
        /// <summary>Proietta il punto (aXIn, aYIn) dal sistema aFrom al sistema aTo.</summary>
        public static int GM_ProjectPoint(double aXIn, double aYIn, ref double aXOut, ref double aYOut,
                                          ref GM_Projection_t aFrom, ref GM_Projection_t aTo)
        {
            CoordinateTransformationFactory cFactory = new CoordinateTransformationFactory();
            ICoordinateTransformation cTrans = cFactory.CreateFromCoordinateSystems(GetSystem(aFrom), GetSystem(aTo));
            double[] aOut = cTrans.MathTransform.Transform(new double[] { aXIn, aYIn });
            aXOut = aOut[0];
            aYOut = aOut[1];
            return 0;
        }

        private static CoordinateSystem GetSystem(GM_Projection_t cProj)
        {
            // Datum and Unit are never read here, because the system comes from ProjSys and the
            // zone alone, whereas GlobalMapper uses the datum and units given in the projection.
            int nFuso = cProj.NumAttrs > 0 && cProj.Attr1.mAttr == PROJATTR.PROJATTR_COORD_BIAS ? (int)cProj.Attr1.mValue : 0;
            string csWkt;
            if (cProj.ProjSys == PROJSYS.PROJSYS_NONE)
                return GeographicCoordinateSystem.WGS84;
            if (cProj.ProjSys == PROJSYS.PROJSYS_TM_ITALY_ROME_40_UTM_1)
            {
                // Gauss-Boaga: Monte Mario / Italy zone 1 (Ovest) o 2 (Est)
                csWkt = Tm("Monte Mario / Gauss-Boaga fuso " + nFuso,
                    "GEOGCS[\"Monte Mario\",DATUM[\"Monte_Mario\",SPHEROID[\"International 1924\",6378388,297]," +
                    "TOWGS84[-104.1,-49.1,-9.9,0.971,-2.917,0.714,-11.68]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]",
                    nFuso == 2 ? 15 : 9, 0.9996, nFuso == 2 ? 2520000 : 1500000);
            }
            else
            {
                csWkt = Tm("WGS 84 / UTM fuso " + nFuso,
                    "GEOGCS[\"WGS 84\",DATUM[\"WGS_1984\",SPHEROID[\"WGS 84\",6378137,298.257223563]," +
                    "TOWGS84[0,0,0,0,0,0,0]],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]",
                    nFuso * 6 - 183, 0.9996, 500000);
            }
            return new CoordinateSystemFactory().CreateFromWkt(csWkt);
        }

        private static string Tm(string csName, string csGeo, double dMeridiano, double dScala, double dFalseEast)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "PROJCS[\"{0}\",{1},PROJECTION[\"Transverse_Mercator\"],PARAMETER[\"latitude_of_origin\",0]," +
                "PARAMETER[\"central_meridian\",{2}],PARAMETER[\"scale_factor\",{3}],PARAMETER[\"false_easting\",{4}]," +
                "PARAMETER[\"false_northing\",0],UNIT[\"metre\",1]]", csName, csGeo, dMeridiano, dScala, dFalseEast);
        }
    }
}
