/*
 * Converts survey angles and coordinates and defines the shared types that instrument drivers use.
 * TSConvertAngle parses and formats degree-minute-second text. It converts between ECEF cartesian
 * and WGS84 geodetic coordinates, either in-process or by running gdaltransform, and projects
 * points through the GlobalMapper wrapper. TSUtil supplies the en-US number parsing behind the
 * angle parsers, byte/string mapping, and the download of the GDAL component that the Windows
 * conversion path needs. TSObject, TSStation and DatiGps carry measured data. IUserInterface and
 * the enums describe how a driver reads from and writes to a station over a serial port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.IO.Ports;
using System.Windows.Forms;
using System.Net;
using GlobalMapperDLLWrapper;

namespace Interfaces
{
	/// <summary>
	/// Stateless static helpers. Angles are in degrees in the DMS methods and the GDAL path, but in
	/// radians in the in-process cartesian formulas, except ConvertCartesianeToWGS84Browing, which
	/// returns degrees.
	/// </summary>
	public class TSConvertAngle
	{
		/// <summary>
		/// Parses text such as 45°30'30.5", 45 30 30.5 or 45:30:30 into decimal degrees. For
		/// example, "45 30 30.5" is rewritten to "45°30'30.5", which gives 45 + 30/60 + 30.5/3600 =
		/// 45.508472. Returns 0 when no separator is found.
		/// </summary>
		public static double DmsToDeg(string csAngle)
		{
			///Remove vacarattere
			csAngle = csAngle.Replace("\"", "");
			// N and E are removed anywhere in the string before trimming, so a trailing letter as
			// in "45°30'15"N" does not block parsing.
			csAngle = csAngle.Replace("N", "");
			csAngle = csAngle.Replace("E", "");

			///Trim string
			csAngle = csAngle.TrimStart();
			csAngle = csAngle.TrimEnd();

			// Runs only when no degree marker of either kind is present: the first space becomes °
			// and the next space becomes '.
			if (csAngle.Contains("°") == false && csAngle.Contains("�") == false && csAngle.Contains(" ") == true)
			{
				int nPos = csAngle.IndexOfAny((new char[] { ' ' }));
				if (nPos > 0)
				{
					csAngle = csAngle.Substring(0, nPos) + "°" + csAngle.Substring(nPos + 1);

				}
				nPos = csAngle.IndexOfAny((new char[] { ' ' }));
				if (nPos > 0)
				{
					csAngle = csAngle.Substring(0, nPos) + "'" + csAngle.Substring(nPos + 1);

				}

			}

			///Split in base al formato
			string[] arAngle = csAngle.Split(new char[] { '°' });
			if (arAngle.Length <= 1)
			{
				if (csAngle.Contains("�") == true)
				{
					arAngle = csAngle.Split(new char[] { '�' });
				}
				else
				{
					if (csAngle.Contains(":") == true)
						arAngle = csAngle.Split(new char[] { ':' });
				}
			}

			///Se non ci sono separatori ritorna 0
			if (arAngle.Length <= 1) return 0;

			string csGradi = string.Empty;
			csGradi = arAngle[0];

			///Secondi e minuti
			string[] arAngle1 = arAngle[1].Split(new char[] { '\'' });
			string csMinuti = string.Empty;
			// Minutes are the text before a '. Without a ', the whole second part is taken as
			// minutes.
			if (arAngle1.Length > 0)
				csMinuti = arAngle1[0];

			string csSecondi = "";
			// Seconds come from after the ' when there is one, otherwise from a third field of the
			// first split, as in "45:30:30".
			if (arAngle1.Length > 1)
			{
				csSecondi = arAngle1[1].Replace("\"", "");
			}
			else if (arAngle.Length == 3) ///Piena
			{
				csSecondi = arAngle[2].Replace("\"", "");
			}

			// Each part goes through ConvertToDouble, so an empty or unparseable part counts as 0
			// instead of throwing.
			double dGradi = TSUtil.ConvertToDouble(csGradi);
			double dMinuti = TSUtil.ConvertToDouble(csMinuti);
			double dSecondi = TSUtil.ConvertToDouble(csSecondi);

			///il numero dei gradi deriva da somma dei gradi il numero dei minuti diviso 60 ed il numero dei secondi diviso 3600
			double dVal = Math.Abs(dGradi) + (Math.Abs(dMinuti) / 60) + (Math.Abs(dSecondi) / 3600);
			// Magnitudes are summed and the sign is applied afterwards, so "-0°30'" gives -0.5
			// even though the degree part parses to 0. A minus on the degree text, or negative
			// minutes or seconds, makes the whole result negative.
			if (csGradi.Trim().StartsWith("-") || dMinuti < 0 || dSecondi < 0) dVal = -dVal;

			return dVal;
		}

		/// <summary>
		/// Formats decimal degrees as D°M'S.SS" by truncating whole degrees and then whole minutes
		/// of the absolute value: 45.5 gives "45°30'0.00"". The sign is taken from the input, so
		/// -0.25 gives "-0°15'0.00"". N0 and N2 use the current culture's number format.
		/// </summary>
		public static string DegToDms(double dAngle)
		{
			double dVal = Math.Abs(dAngle);
			double dGradi = (int)dVal;
			dVal = (dVal - dGradi) * 60;
			double dMinuti = (int)dVal;
			dVal = (dVal - dMinuti) * 60;
			double dSecondi = dVal;

			return (dAngle < 0 ? "-" : "") + dGradi.ToString("N0") + "°" + dMinuti.ToString("N0") + "'" + dSecondi.ToString("N2") + "\"";

		}

		public static bool IsDeg(string csAngle)
		{
			///Se non c'e niente
			if (string.IsNullOrEmpty(csAngle) == true) return false;

			/// Split
			string csGradi = string.Empty;
			string csMinuti = string.Empty;
			string csSecondi = string.Empty;

			string[] arAngle;
			if (csAngle.Contains("�") == true)
			{
				arAngle = csAngle.Split(new char[] { '�' });
			}
			else if (csAngle.Contains(":") == true)
				arAngle = csAngle.Split(new char[] { ':' });
			else
				arAngle = csAngle.Split(new char[] { '°' });


			if (arAngle.Length > 0)
				csGradi = arAngle[0];
			if (arAngle.Length > 1)
			{
				string[] arAngle1 = arAngle[1].Split(new char[] { '\'' });
				if (arAngle1.Length > 0)
					csMinuti = arAngle1[0];
				if (arAngle1.Length > 1)
				{
					string[] arAngle2 = arAngle1[1].Split(new char[] { '"' });
					if (arAngle2.Length > 0)
						csSecondi = arAngle2[0];
				}
				else if (arAngle.Length == 3)
				{
					csSecondi = arAngle[2];
				}
			}

			///Controlla che le parti siano numeriche
			if (!TSUtil.IsNumeric(csGradi)) return false;
			if (!TSUtil.IsNumeric(csMinuti)) return false;

			// N and E are stripped only from the seconds, where a trailing letter ends up after
			// the splits.
			csSecondi = csSecondi.Replace("N", "").Replace("E", "");
			if (!TSUtil.IsNumeric(csSecondi)) return false;

			return true;
		}

		/// <summary>
		/// Radians to degrees, the same formula as TSUtil.GetGradi.
		/// </summary>
		public static double GetGradi(double dRad)
		{

			return dRad * 180 / Math.PI;
		}

		public static double GetRadianti(double dGradi)
		{

			return dGradi * Math.PI / 180;
		}

		///DA CARTESIANE a LONG - LAT - ALT
		public static void ConvertCartesianeToWGS84(double dX, double dY, double dZ, out double dLong, out double dLat, out double dAlt)
		{
			// Converts ECEF X/Y/Z in metres to longitude and latitude in radians and ellipsoidal
			// height in metres with a closed-form, non-iterative formula: a parametric latitude
			// from the axis ratio feeds one corrected latitude.
			double dRadiusx = 6378137; //semiasse maggiore elissoide
			double dRadiusy = 6356752.314; //semiasse minore elissoide

			// dEcc1 is the first eccentricity squared (over the major axis) and dEcc2 the second
			// (over the minor axis); neither is square-rooted.
			double dEcc1 = (Math.Pow(dRadiusx, 2) - Math.Pow(dRadiusy, 2)) / Math.Pow(dRadiusx, 2);
			double dEcc2 = (Math.Pow(dRadiusx, 2) - Math.Pow(dRadiusy, 2)) / Math.Pow(dRadiusy, 2);

			double dDX = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));

			double dAppo_1 = Math.Atan((dZ * dRadiusx) / (dDX * dRadiusy));
			double dAppo_2 = Math.Atan((dZ + (dEcc2 * dRadiusy) * Math.Pow(Math.Sin(dAppo_1), 3)) / (dDX - (dEcc1 * dRadiusx) * Math.Pow(Math.Cos(dAppo_1), 3)));
			dLat = dAppo_2;

			double dAppo_3 = Math.Atan2(dY, dX);
			dLong = dAppo_3;

			double dAppo_4 = dRadiusx / Math.Sqrt(1 - dEcc1 * Math.Pow(Math.Sin(dLat), 2));
			// Height is p / cos(lat) minus the prime-vertical radius N. For X = 6378137 and Y = Z
			// = 0 this gives latitude 0, longitude 0 and height 0.
			dAlt = ((dDX / Math.Cos(dAppo_2)) - dAppo_4);

		}

		/// <summary>
		/// Same conversion, but the parametric latitude also uses the distance from the centre.
		/// Height is computed as p·cos(lat) + Z·sin(lat) − a²/N, which avoids dividing by cos(lat),
		/// and both angles are converted to degrees before returning.
		/// </summary>
		public static void ConvertCartesianeToWGS84Browing(double dX, double dY, double dZ, out double dLong, out double dLat, out double dAlt)
		{
			double a = 6378137; //semiasse maggiore elissoide
			double b = 6356752.3142; //semiasse minore elissoide
			double e = (Math.Pow(a, 2) - Math.Pow(b, 2)) / Math.Pow(a, 2);

			dLong = Math.Atan2(dY, dX);

			// dgt1 equals the second eccentricity squared, e·(a/b)², while e here is the first
			// eccentricity squared.
			double dgt1 = e * Math.Pow(a / b, 2);
			double dgt2 = Math.Sqrt(dX * dX + dY * dY);
			double dgt = Math.Sqrt(dgt2 * dgt2 + dZ * dZ);
			double dOmega = Math.Atan((b * dZ * (1 + dgt1 * b / dgt)) / (a * dgt2));
			dLat = Math.Atan((dZ + dgt1 * b * Math.Pow(Math.Sin(dOmega), 3)) / (dgt2 - e * a * Math.Pow(Math.Cos(dOmega), 3)));

			double N = a / Math.Sqrt(1 - e * Math.Pow(Math.Sin(dLat), 2));
			dAlt = dgt2 * Math.Cos(dLat) + dZ * Math.Sin(dLat) - a * a / N;
			///Converte da radianti a gradi
			dLat = GetGradi(dLat);
			dLong = GetGradi(dLong);
		}

		///DA LONG - LAT - ALT a CARTESIANE
		public static void ConvertWGS84ToCartesiane(double dLong, double dLat, double dAlt, out double dX, out double dY, out double dZ)
		{
			// Inverse of the in-process conversion: longitude and latitude must be in radians and
			// height in metres. Z uses N·(1−e²) + h instead of N + h, and latitude = longitude =
			// height = 0 gives X = 6378137 with Y = Z = 0.
			double dRadiusx = 6378137; //semiasse maggiore elissoide
			double dRadiusy = 6356752.314; //semiasse minore elissoide
			double dEcc = (Math.Pow(dRadiusx, 2) - Math.Pow(dRadiusy, 2)) / Math.Pow(dRadiusx, 2);

			double dRadiusW = dRadiusx / Math.Sqrt(1 - dEcc * Math.Pow(Math.Sin(dLat), 2));
			///Valori di X Y Z
			dX = (dRadiusW + dAlt) * Math.Cos(dLat) * Math.Cos(dLong);
			dY = (dRadiusW + dAlt) * Math.Cos(dLat) * Math.Sin(dLong);
			dZ = ((dRadiusW * (1 - dEcc) + dAlt) * Math.Sin(dLat));
		}

		/// <summary>
		/// Converts WGS84 longitude and latitude in degrees plus height to ECEF metres by running
		/// GDAL's gdaltransform from EPSG:4326 to EPSG:4978. Returns false when the tool cannot run
		/// or gives no usable output.
		/// </summary>
		public static bool ConvertWGS84ToCartesianeGDAL(double dLong, double dLat, double dAlt, out double dX, out double dY, out double dZ)
		{
			// Outputs are zeroed first so every early false return leaves defined values.
			dX = 0;
			dY = 0;
			dZ = 0;

			try
			{
				// On Unix the tool is expected on the PATH and is fed through stdin. This branch
				// always returns, so the Windows batch path below is never reached on Unix.
				if (Environment.OSVersion.Platform == PlatformID.Unix)
				{
					///gdaltransform del pacchetto gdal-bin, senza file batch ne' componente da scaricare
					ProcessStartInfo cInfo = new ProcessStartInfo("gdaltransform", "-s_srs EPSG:4326 -t_srs EPSG:4978") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
					using (Process cProc = Process.Start(cInfo))
					{
						// Invariant culture keeps '.' as the decimal separator whatever the user's
						// locale.
						cProc.StandardInput.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2}", dLong, dLat, dAlt));
						// Closing stdin tells gdaltransform the input has ended so it can exit.
						// Reading all output before WaitForExit keeps the child from blocking on a
						// full output pipe.
						cProc.StandardInput.Close();
						string[] arXYZ = cProc.StandardOutput.ReadToEnd().Split(new char[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries);
						cProc.WaitForExit();
						// Succeeds only if at least three whitespace-separated tokens parse; any
						// tokens after the third are ignored.
						return arXYZ.Length >= 3 && double.TryParse(arXYZ[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dX)
							&& double.TryParse(arXYZ[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dY)
							&& double.TryParse(arXYZ[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out dZ);
					}
				}

				string csDir = @"C:\Melbelix Group\Converter";
				// When the component folder is missing, the user is asked (in Italian) whether to
				// download it. Declining, or a failed install, returns false.
				if (Directory.Exists(csDir) == false)
				{
					DialogResult ret = System.Windows.Forms.MessageBox.Show("E' necessario scaricare un componente aggiuntivo di Totalstation, proseguire?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (ret == DialogResult.No)
						return false;
					else
					{
						if (TSUtil.InstallGDALPatch() == false)
						{
							System.Windows.Forms.MessageBox.Show("Si è verificato un errore nell' installazione della patch.", "Total Station");
							return false;
						}
					}
				}

				// CreateDirectory does nothing when the folder already exists.
				Directory.CreateDirectory(csDir);
				using StreamWriter sw = new StreamWriter(csDir + "\\gdaltransform.bat");				
				

				// The batch sets PROJ_LIB inside setlocal/endlocal, so the projection data path
				// applies only to this run.
				sw.WriteLine("setlocal");
				sw.WriteLine("set PROJ_LIB={0}\\gdal\\proj9\\share", csDir);

				string csExe = string.Format("{0}\\gdal\\gdaltransform.exe", csDir);
				string csResultFile = Path.Combine(csDir, "gdal\\transform_result.txt");

				// The old result file is removed first, so output left by an earlier point cannot
				// be read as this run's result. File.Delete does not throw when the file is
				// absent.
				File.Delete(csResultFile);

				// The point is echoed into gdaltransform and its output is redirected into the
				// result file. Invariant formatting keeps dots in the numbers.
				string csCmd = string.Format(System.Globalization.CultureInfo.InvariantCulture, "echo {0} {1} {2}|\"{3}\" -s_srs EPSG:4326 -t_srs EPSG:4978 > \"{4}\"", dLong, dLat,dAlt,csExe,csResultFile);
				sw.WriteLine(csCmd);
				sw.WriteLine("endlocal");

				// The writer is flushed and closed before the batch runs so the file is complete
				// on disk; the using declaration alone would dispose it only at method exit.
				sw.Flush();
				sw.Close();
				// Blocks until the batch ends so the result file is read only after it has been
				// written.
				TSConvertAngle.LaunchProcessWait(csDir + "\\gdaltransform.bat", "", true);

				if (File.Exists(csResultFile))
				{
					// Each line with at least three space-separated fields overwrites dX, dY and
					// dZ, so the last line wins. Any shorter line, such as an empty one, returns
					// false. A field that is not a number throws into the catch below.
					foreach (string csLine in File.ReadAllLines(csResultFile))
					{
						string[] ar1 = csLine.Split(new char[] { ' ' });
						if (ar1.Length < 3)
							return false;
						dX = double.Parse(ar1[0], System.Globalization.CultureInfo.InvariantCulture);
						dY = double.Parse(ar1[1], System.Globalization.CultureInfo.InvariantCulture);
						dZ = double.Parse(ar1[2], System.Globalization.CultureInfo.InvariantCulture);
					}
				}
				else
				{
					return false;
				}	

				return true;
			}
			catch (Exception)
			{
				// Any exception, whether from process start, file I/O or parsing, becomes false.
				return false;
			}

		}

		/// <summary>
		/// Starts the executable str with csCmd as arguments, without a shell or console window,
		/// and blocks until it exits when bWait is true. Exceptions are passed on to the caller.
		/// </summary>
		public static void LaunchProcessWait(string str, string csCmd, bool bWait = true)
		{
			try
			{
				using System.Diagnostics.Process p = new System.Diagnostics.Process();
				p.StartInfo.FileName = str;
				p.StartInfo.Arguments = csCmd;
				p.StartInfo.CreateNoWindow = true;
				p.StartInfo.UseShellExecute = false;
				p.Start();
				if (bWait)
					p.WaitForExit();
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}


		/// Proiezioni WGS84 in gradi (src) e UTM del fuso in metri (dst)
		private static void ProiezioniUTM(int nFuso, out GM_Projection_t src, out GM_Projection_t dst)
		{
			// Both projections use the WGS84 datum and only dst is projected, so callers choose
			// the direction by the order in which they pass src and dst to GM_ProjectPoint.
			src = new GM_Projection_t();
			src.ProjSys = (PROJSYS)PROJSYS.PROJSYS_NONE;
			src.Datum = (DATUM)DATUM.DATUM_WGS84;
			src.Unit = (UNIT)UNIT.UNIT_DEGREE;

			dst = new GM_Projection_t();
			dst.ProjSys = (PROJSYS)(PROJSYS.PROJSYS_UTM_FIRST + 60); // Central Meridian = 11
			dst.Datum = (DATUM)DATUM.DATUM_WGS84;
			dst.Unit = (UNIT)UNIT.UNIT_METER;
			// The zone value nFuso becomes the value of the single COORD_BIAS attribute. NumAttrs
			// tells the library how many attribute slots are filled.
			dst.Attr1.mAttr = (PROJATTR)PROJATTR.PROJATTR_COORD_BIAS; // include false easting
			dst.Attr1.mValue = Convert.ToDouble(nFuso); ;
			dst.NumAttrs = 1; // set the number of attributes used
		}

		/// <summary>
		/// Projects UTM X/Y in metres to geographic X/Y in degrees by passing dst before src. The
		/// outputs are zeroed first because they are then passed by ref.
		/// </summary>
		public static void ConvertUTMToWGS84(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
		{
			aXOut = 0;
			aYOut = 0;

			GM_Projection_t src, dst;
			ProiezioniUTM(nFuso, out src, out dst);

			GlobalMapperDLLWrapper.GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, ref aXOut, ref aYOut, ref dst, ref src);

		}

		


		/// <summary>
		/// Mirror of ConvertUTMToWGS84: the same projection pair is passed as src then dst, so
		/// geographic degrees become UTM metres.
		/// </summary>
		public static void ConvertWGS84ToUTM(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
		{
			aXOut = 0;
			aYOut = 0;

			GM_Projection_t src, dst;
			ProiezioniUTM(nFuso, out src, out dst);

			GlobalMapperDLLWrapper.GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, ref aXOut, ref aYOut, ref src, ref dst);
		}

		/// <summary>
		/// Projects from the Monte Mario 1940 transverse-mercator grid in metres to WGS84 degrees.
		/// As in ConvertUTMToWGS84, the projected side is passed first, and nFuso becomes the
		/// COORD_BIAS value.
		/// </summary>
		public static void ConvertGaussBoagaToWGS84(double aXIn, double aYIn, int nFuso, out double aXOut, out double aYOut)
		{
			
			aXOut = 0;
			aYOut = 0;

			GM_Projection_t src = new GM_Projection_t();
			src.ProjSys = (PROJSYS)PROJSYS.PROJSYS_NONE;
			src.Datum = (DATUM)DATUM.DATUM_WGS84;
			src.Unit = (UNIT)UNIT.UNIT_DEGREE;

			GM_Projection_t dst = new GM_Projection_t();
			dst.ProjSys = (PROJSYS)PROJSYS.PROJSYS_TM_ITALY_ROME_40_UTM_1; 
			dst.Datum = (DATUM)DATUM.DATUM_MONTE_MARIO_1940;
			dst.Unit = (UNIT)UNIT.UNIT_METER;
			dst.Attr1.mAttr = (PROJATTR)PROJATTR.PROJATTR_COORD_BIAS; // include false easting
			dst.Attr1.mValue = Convert.ToDouble(nFuso);; //define 50' for the spanning

			dst.NumAttrs = 1; // set the number of attributes used

			GlobalMapperDLLWrapper.GlobalMapperDLL.GM_ProjectPoint(aXIn, aYIn, ref aXOut, ref aYOut, ref dst, ref src);

		}


		/// <summary>
		/// Same formula as ConvertCartesianeToWGS84, but returns only latitude and longitude, in
		/// radians, through ref. When dX is 0 it returns at once, and the ref values keep whatever
		/// the caller passed in.
		/// </summary>
		public static void Geo2Car(double dX, double dY, double dZ, ref double dLat, ref double dLong)
		{
			if (dX == 0) return;

			double dRadiusx = 6378137; //semiasse maggiore elissoide
			double dRadiusy = 6356752.3142; //semiasse minore elissoide

			double dEcc1 = (Math.Pow(dRadiusx, 2) - Math.Pow(dRadiusy, 2)) / Math.Pow(dRadiusx, 2);
			double dEcc2 = (Math.Pow(dRadiusx, 2) - Math.Pow(dRadiusy, 2)) / Math.Pow(dRadiusy, 2);

			double dDX = Math.Sqrt(Math.Pow(dX, 2) + Math.Pow(dY, 2));

			double dAppo_1 = Math.Atan((dZ * dRadiusx) / (dDX * dRadiusy));
			double dAppo_2 = Math.Atan((dZ + (dEcc2 * dRadiusy) * Math.Pow(Math.Sin(dAppo_1), 3)) / (dDX - (dEcc1 * dRadiusx) * Math.Pow(Math.Cos(dAppo_1), 3)));
			dLat = dAppo_2;

			double dAppo_3 = Math.Atan2(dY, dX);
			dLong = dAppo_3;

			double dAppo_4 = dRadiusx / Math.Sqrt(1 - dEcc1 * Math.Pow(Math.Sin(dLat), 2));
			double dAlt = ((dDX / Math.Cos(dAppo_2)) - dAppo_4);
		}

		public static bool Car2Geo(string csAngle, ref double dAng)
		{
			///Split
			string[] arAngle = csAngle.Split(new char[] { '°' });
			string csGradi = string.Empty;
			if (arAngle.Length > 1)
			{
				csGradi = arAngle[0];
			}
			else return false;

			string[] arAngle1 = arAngle[1].Split(new char[] { '\'' });
			string csMinuti = string.Empty;
			if (arAngle1.Length > 1)
			{
				csMinuti = arAngle1[0];
			}
			else return false;


			string[] arAngle2 = arAngle1[1].Split(new char[] { '"' });
			string csSecondi = string.Empty;

			if (arAngle2.Length > 0)
			{
				csSecondi = arAngle2[0];
			}
			else return false;

			double dGradi = Convert.ToDouble(csGradi);
			double dMinuti = Convert.ToDouble(csMinuti);
			dAng = Convert.ToDouble(csSecondi);

			///il numero dei gradi deriva da somma dei gradi il numero dei minuti diviso 60 ed il numero dei secondi diviso 3600
			dAng = dGradi + (dMinuti / 60) + (dAng / 3600);
			dAng = (dAng / 180) * Math.PI; //per convertire in radianti
			return true;
		}

		/// <summary>
		/// Converts a packed D.MMSS value to decimal degrees. For 45.3030 the parts are 45 degrees,
		/// 30 minutes and .30, read as 30 seconds, so the minutes are 30 + 0.30/0.6 = 30.5 and the
		/// result is 45 + 30.5/60 = 45.508333. Integer casts truncate toward zero, so a negative
		/// input keeps its sign in every part.
		/// </summary>
		public static double Sess2Deg(double dAngle)
		{
			int dAngleInt = (int)dAngle;
			int gradi = (int)dAngle;
			double resto = (double)(dAngle - gradi) * 100;
			int minuti = (int)resto;
			double resto1 = (resto - minuti) / 0.6;
			double minuti1 = (minuti + resto1) / 60;
			dAngle = dAngleInt + minuti1;
			return dAngle;

		}
	}

	/// <summary>
	/// Base record for survey items, holding name, comment, code, role and timestamp strings plus a
	/// numeric Id and X/Y/Z offsets. There is no validation, and Id stays 0 until GenerateId is
	/// called.
	/// </summary>
	public class TSObject
	{
		private string m_csNome = "";
		private string m_csCommento = "";
		private string m_csCodice;
		private string m_csRole;
		private string m_csTimeStamp;
		private long m_nId = 0;
		private string m_csPathImage = "";

		public string Nome { get { return m_csNome; } set { m_csNome = value; } }
		public string Commento { get { return m_csCommento; } set { m_csCommento = value; } }
		public string Codice { get { return m_csCodice; } set { m_csCodice = value; } }
		public string Role { get { return m_csRole; } set { m_csRole = value; } }
		public string TimeStamp { get { return m_csTimeStamp; } set { m_csTimeStamp = value; } }
		public long Id { get { return m_nId; } set { m_nId = value; } }

		//offset piano dell' istrumento
		private double m_dX = 0;
		private double m_dY = 0;
		private double m_dZ = 0;

		public double X { get { return m_dX; } set { m_dX = value; } }
		public double Y { get { return m_dY; } set { m_dY = value; } }
		public double Z { get { return m_dZ; } set { m_dZ = value; } }
		public string PathImage { get { return m_csPathImage; } set { m_csPathImage = value; } }

		/// <summary>
		/// Takes the first 8 bytes of a new GUID as a 64-bit Id, so the Id can be negative and is
		/// random rather than sequential; uniqueness is only probabilistic.
		/// </summary>
		public void GenerateId()
		{
			byte[] aUUIDInBytes = Guid.NewGuid().ToByteArray();
			m_nId = BitConverter.ToInt64(aUUIDInBytes, 0);
		}

	}

	/// <summary>
	/// Plain holder for a GPS fix; the fields have no unit or range checks.
	/// </summary>
	public class DatiGps
	{
		public double Latitude;
		public double Longitude;
		public double Altitude;

	}

	/// <summary>
	/// A station holding its instrument height, measured points and GPS fix. ListaPunti and DatiGps
	/// start as new empty objects, but their setters accept any value, including null.
	/// </summary>
	public class TSStation : TSObject
	{
		private List<TSPoint> m_cListaPunti = new List<TSPoint>();
		private double m_dHStrumento = new double();
		public double HStrumento { get { return m_dHStrumento; } set { m_dHStrumento = value; } }
		public List<TSPoint> ListaPunti { get { return m_cListaPunti; } set { m_cListaPunti = value; } }
		DatiGps m_dDatiGps = new DatiGps();
		public DatiGps DatiGps { get { return m_dDatiGps; } set { m_dDatiGps = value; } }

		/// <summary>
		/// Each constructor sets only the fields it is given, and the parameterless base
		/// constructor runs in all three, whether or not base() is written.
		/// </summary>
		public TSStation(string csNome, string csComm)
			: base()
		{
			Nome = csNome;
			Commento = csComm;
		}

		public TSStation(string csNome, double dHStrum, string csComm)
		{
			Nome = csNome;
			HStrumento = dHStrum;
			Commento = csComm;
		}

		public TSStation()
		{
		}

	}

	/// <summary>
	/// Static helpers. The numeric helpers turn commas into dots and then parse with en-US rules,
	/// so "12,5" and "12.5" both read as 12.5; unparseable text gives 0 from the converters and
	/// false from IsNumeric.
	/// </summary>
	public class TSUtil
	{
		///Converte un buffer di byte in una stringa
		public static string ConvertBytesToString(byte[] cBuf)
		{
			// Maps each byte to the char with the same code (0–255), one to one, with no text
			// encoding step.
			char[] cReturn = new char[cBuf.Length];
			for (int i = 0; i < cBuf.Length; i++)
				cReturn[i] = (char)cBuf[i];

			return new string(cReturn);
		}

		///Converte una stringa in un buffer di byte
		public static byte[] ConvertStringToBytes(string cBuf)
		{
			// Keeps only the low 8 bits of each char, so characters above 255 lose information:
			// U+20AC becomes 0xAC, while '°' (U+00B0) survives as 0xB0.
			byte[] cReturn = new byte[cBuf.Length];
			for (int i = 0; i < cBuf.Length; i++)
				cReturn[i] = (byte)cBuf[i];

			return cReturn;
		}

		/// <summary>
		/// Because commas are replaced before parsing, text with a comma as thousands separator,
		/// such as "1,234.5", becomes "1.234.5" and yields 0. NumberStyles.Any also accepts
		/// surrounding spaces, a sign, an exponent and a currency symbol.
		/// </summary>
		public static double ConvertToDouble(string csExpression)
		{
			System.Globalization.CultureInfo myCI = new System.Globalization.CultureInfo("en-US");
			System.Globalization.NumberFormatInfo myNFI = myCI.NumberFormat;
			csExpression = csExpression.Replace(',', '.');
			double dReturn = 0.0;

			// The TryParse result is not checked; on failure the out value is 0, and that is what
			// the method returns.
			double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, myNFI, out dReturn);

			return dReturn;

		}

		/// <summary>
		/// Like ConvertToDouble, but every 'E' and 'N' is removed before parsing, so coordinate
		/// text such as "4512345.67N" parses.
		/// </summary>
		public static double ConvertToDoubleEx(string csExpression)
		{
			System.Globalization.CultureInfo myCI = new System.Globalization.CultureInfo("en-US");
			System.Globalization.NumberFormatInfo myNFI = myCI.NumberFormat;
			csExpression = csExpression.Replace(',', '.');
			csExpression = csExpression.Replace("E", string.Empty);
			csExpression = csExpression.Replace("N", string.Empty);
			double dReturn = 0.0;

			double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, myNFI, out dReturn);

			return dReturn;

		}

		/// <summary>
		/// Converte un angolo da radianti a gradi
		/// </summary>
		public static double GetGradi(double dRad)
		{
			return dRad * 180 / Math.PI;
		}

		/// <summary>
		/// Converte un angolo da gradi a radianti
		/// </summary>
		public static double GetRadianti(double dGradi)
		{
			return dGradi * Math.PI / 180;
		}

		///Controlla se e' un numero
		public static bool IsNumeric(string csExpression)
		{
			// Uses the same comma-to-dot step and en-US rules as ConvertToDouble, so it is true
			// exactly when that method would parse the text rather than fall back to 0. Empty text
			// is not numeric.
			System.Globalization.CultureInfo myCI = new System.Globalization.CultureInfo("en-US");
			System.Globalization.NumberFormatInfo myNFI = myCI.NumberFormat;
			csExpression = csExpression.Replace(',', '.');
			double dValue = 0;
			return double.TryParse(Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, myNFI, out dValue);
		}

		/// <summary>
		/// Trim degli 0 iniziali ad una stringa
		/// </summary>
		public static string TrimLeadingZero(string csLinea)
		{
			// Counts leading '0' characters and returns the rest, so "00120" gives "120" and "000"
			// gives an empty string. Only '0' is skipped, not spaces or signs.
			string csReturn = csLinea;
			int nPos = 0;

			for (int i = 0; i < csReturn.Length; i++)
			{
				if (csReturn[i] != '0')
					break;

				nPos++;

			}

			int nLen = csReturn.Length - nPos;

			csReturn = csReturn.Substring(csReturn.Length - nLen, nLen);

			return csReturn;
		}

		///Restituisci un punto gps
		public static TSGPSPoint GetPointGps(string csName, string csComm, double dHStrum, double dLat, double dLong, double dEl)
		{
			// Builds a GPS point by converting latitude, longitude and elevation to ECEF X/Y/Z
			// through the GDAL path. It returns null when that conversion fails, and on Windows
			// the conversion may first prompt the user to install a component.
			double dLatR = dLat / 180;
			double dLongR = dLong / 180;

			double dX, dY, dZ;
			// ConvertWGS84ToCartesianeGDAL takes longitude first, then latitude, then elevation.
			if (TSConvertAngle.ConvertWGS84ToCartesianeGDAL(dLong, dLat, dEl, out dX, out dY, out dZ) == false)
				return null;

			TSGPSPoint cGps = new TSGPSPoint()
			{
				Nome = csName,
				X = dX,
				Y = dY,
				Z = dZ,
				HAntenna = dHStrum,
				Latitude = dLat,
				Longitude = dLong,
				Altitude = dEl,
				Commento = csComm
			};

			return cGps;
		}

		/// <summary>
		/// Downloads an installer executable, writes it to a temporary path with .exe appended,
		/// runs it and waits for it to exit. Returns true once it has exited, whatever its exit
		/// code, and false on any exception; the cursor is restored in finally.
		/// </summary>
		public static bool InstallGDALPatch()
		{
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				{
					Uri uri1 = new Uri(@"http://downloads.example/Download/Melbelix/TotalStationPatch.exe");
					WebClient client1 = new WebClient();
					Byte[] filebytes1 = client1.DownloadData(uri1);
					string csTempBase = Path.GetTempFileName();
					string csTempFile = csTempBase + ".exe";
					try
					{
						File.WriteAllBytes(csTempFile, filebytes1);
						using Process cProcess = Process.Start(new ProcessStartInfo()
						{
							FileName = csTempFile
						});
						///con questo aspetto che l'installazione finisca
						cProcess.WaitForExit();
					
					}
					finally
					{
						///con questo elimino il file temporaneo
						File.Delete(csTempFile);
						// GetTempFileName creates an empty file at the base path, so that file is
						// deleted as well as the .exe copy.
						File.Delete(csTempBase);
					}
				}
				return true;

			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}
	}

	/// <summary>
	/// Contract each instrument driver implements: results come back as TSErrorCode, and the ref
	/// int nStato parameters let an implementation keep protocol state in the caller between
	/// repeated calls.
	/// </summary>
	public interface IUserInterface
	{
		void SetFileName(string csFile);

		///Restituisce il nome
		string GetName();

		///Restituisce l'elenco delle marche
		List<IStrumento> GetMarche();

		///Restituisce l'elenco degli strumenti
		List<IStrumento> GetStrumenti();

		///Avvia la lettura dei lavori dalla station
		TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato);

		///Legge lavori da stazione
		TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineIn, out string csValue);

		///prima ogni cosa devo inviare un comando per ottenere i dati dalla station (Rotazione punti)
		///questo comando lo faccio una volta sola
		///poi mi metto in ascolto sulla porta per ricvevere i dati
		///leggo le linee fino alla fine
		///Restituisce il comando da inviare alla Station
		TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo);

		///Legge le linee una per una
		TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr);

		///Processa i dati presenti eliminando o meno i punti gps
		TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints);

		/// <summary>
		/// Same shape as ExtractDataByDataType, but fills a list of TSPoint instead of TSObject.
		/// </summary>
		TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate);

		/// <summary>
		/// m_nIdex and csDataCorr are passed by ref, so an implementation can update a caller-held
		/// position and text across successive calls.
		/// </summary>
		TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex, ref string csDataCorr);

		TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut);
	}

	/// <summary>
	/// Numeric values are explicit, so reordering members does not change stored numbers. Some
	/// numbers in the range, such as 14 and 27, are unused.
	/// </summary>
	public enum TSCommunicationType
	{
		DEFAULT = 0,
		PENTAXR425 = 1,
		GEOMAXGSI = 2,
		TRIMBLEDC = 3,
		NIKON750 = 4,
		LEICA_TCR_705 = 5,
		TOPCON_ACKNAK = 6,
		TOPCON_GPT_1000_2000 = 7,
		TOPCON_GPT_6000_8000 = 8,
		APPLE = 9,
		GPS = 10,
		LEICA_TC_307 = 11,
		LEICA_LW300 = 12,
		GEODIMETER600 = 13,
		NIKON500_REGISTRA = 15,
		TOPCON_GPT_3000 = 16,
		NIKONRAW = 17,
		NIKONDTM720 = 18,
		SOKKIA_SET5_PSION = 19,
		SOKKIA_SDR = 20,
		NIKON_NIVO_5C = 21,
		TOPCON_GPT_3100 = 22,
		CHC = 23,
		NIKONDTM330GEO = 24,
		NIKON720GEO = 25,
		SOUTH = 26,
		DETRONIX = 28,
		FOIF = 29,
		MELBELIX_RTK = 30,
		MELBELIX_CMMTR = 31,
		LAMPO_2 = 32,
		LAMPO_3 = 33,
		NET_INTERNET = 34,
	}

	public enum TSDataFormat
	{
		/// <summary>
		/// USERFORMAT is -1, outside the 0-based range of the built-in formats, and the codes are
		/// explicit so they stay stable.
		/// </summary>
		USERFORMAT = -1,
		DC1 = 0,
		AUX = 1,
		GSI = 2,
		DC = 3,
		NIKONDTM_REG = 4,
		NIKONRAW = 5,
		RIL = 6,
		LEICA_TCR_705 = 7,
		SOKKIA_SDR = 8,
		TOPCON_GPT = 9,
		TOPCON_GPT_1000_2000 = 10,
		TOPCON_GPT_6000_8000 = 11,
		LANDXML = 12,
		APPLE = 13,
		LEICA_TC_307 = 14,
		PENTAX_ODB = 15,
		LEICAGPS1200 = 16,
		STONEX_RW5 = 17,
		PREXISO_RAW = 18,
		DCGPS = 19,
		SOKKIA_POWERSET600 = 20,
		PENTAX_RWB = 21,
		TOPCON_MEMOTOP_MM2 = 22,
		SOKKIA_GPS_SDR = 23,
		UTENTE_GPS_VIRGOLA = 24,
		ZEISS_ELTA = 25,
		KEYTOP_CSVGPS = 26,
		KEYTOP_GTS335R = 27,
		SOKKIA_SDR_3000 = 28,
		NIKON500REG = 29,
		LEICA_WLD = 30,
		LEICAGPSTXT = 31,
		RAWMISTO = 32,
		PROMARK3_GPS = 33,
		SOKKIA_GPS_TXT = 34,
		SOKKIA_SET5_PSION = 35,
		TOPCON_MEMOTOP_MM2_COORD = 36,
		LEICA_1100WLD = 37,
		NIKONRAWCOORD = 38,
		NIKONDTM720_CTS = 39,
		TOPCON_GPT_TXT = 40,
		NIKONDTM720 = 41,
		PROMARK_GNSSGEO = 42,
		SOKKIA_SDR_SET2X = 43,
		ZEISS_ELTA50R = 44,
		LEICAGPS1200NOH = 45,
		GSI2 = 46,
		KEYTOP_TXT = 47,
		ARE = 48,
		SOUTH_COORDINATE = 49,
		DCGPSNOH = 50,
		PENTAX_PCS515 = 51,
		JOBCOORD = 52,
		FORMATO_UNV = 53,
		GSI_COORD = 54,
		STONEX_GSI = 55,
		SOKKIA_MM3 = 56,
		ZTS320 = 57,
		RS232 = 58,
		SOKKIA_SDR_600 = 59,
		TRIMBLE_GPSM5 = 60,
		TRIMBLE_GPSM5_COORD = 61,
		GPSKIT_PGPGPS = 62,
		LEICAGPSCST = 63,
		KEYTOP_TXTGPS = 64,
		TOPCON_GTS_221 = 65,
		KOLIDA_KTS442RLC = 66,
		SOKKIA_SET_5X_SDR = 67,
		SOUTH_NTS_CEL = 68,
		GSI_TS06 = 69,
		GPSKIT_PGPGPS_TXT = 70,
		TOPCON_GPT_3700 = 71,
		STONEX_RW5_CART = 72,
		GPSKIT_PGPGPS_NO_HANT = 73,
		NIKON_PRE = 74,
		STONEX_RW5_NO_H = 75,
		TRIMBLE_GPS_RIL = 76,
		GEOMAX_30_PRO_CEL = 77,
		HEXML = 78,
		SOKKIA_SET3C = 79,
		NIKON_NIVO_5C = 80,
		GPSHITARGET = 81,
		TOPCON_GPT_3100 = 82,
		LAND_XML_GPS = 83,
		KEYTOP_GPS = 84,
		PENTAX_DC16 = 85,
		TOPCON_GPT_3005 = 86,
		KOLIDA_KTS445 = 87,
		GSI_TS06_PLUS = 88,
		GPSKIT_PGPGPS_COORD = 89,
		SOKKIA_SET5E_PSION = 90,
		CHC_I80 = 91,
		NIKONDTM330GEO = 92,
		GEOMAX_XPAD = 93,
		LEICA_ZSOLUTION = 94,
		NIKON720GEO = 95,
		STONEX_GSI_COORD = 96,
		DATRONIX_D1 = 97,
		FOIF_OTS538 = 98,
		GEOMAX_XPAD_RAW = 99,
		HEXML1_9 = 100,
		MELBELIX_RTK = 101,
		FORMATO_PREGEO = 102,
		MELBELIX_CMMTR = 103,
		PENTAX_V325N = 104,
		GENERICA = 105,
		CHC_NMEA_RAZOR = 106,
		HITARGET_Z320 = 107,
		TOPCON_GPT_COORD = 108,
	}

	public enum TSErrorCode
	{
		/// <summary>
		/// OK is 0, the enum's default value, so an uninitialized TSErrorCode reads as OK.
		/// </summary>
		OK = 0,
		TYPENOTFOUND = 1,
		NODATA = 2,
		SENDCOMMAND = 3,
		STOP = 4,
		NONE = 5,
		PROT = 6,
		ERROR = 7,
		READ_CONTINUE = 8,
		CANCEL = 9,
		PROTOCOLLO = 10,
		MULTILINE = 11,
	}
}
