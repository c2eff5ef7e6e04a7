/*
 * Draws survey records into the drawing through TSPromptMng, putting each kind of element on its
 * own layer whose name comes from Settings.Default. Stations, points and fiducials are each drawn
 * as a point marker, a circle, a name label and an elevation label, with sizes read from static
 * Program members. Triangles become 3D faces. Create, clear and draw calls all read layer names
 * from the same settings, so they act on the same set of layers.
 */
using QuariTor;
using Interfaces.Properties;

namespace Interfaces
{
	internal class TSDrawMng
	{
		/// <summary>
		/// Creates every layer used below, each with its color index from settings; the out handle
		/// each call returns is discarded.
		/// </summary>
		public static void LayersLibrettoCreate()
		{
			TSPromptMng.Create(Settings.Default.LayerStazioni, Settings.Default.LayerStazioniColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerCerchiStazioni, Settings.Default.LayerCerchiStazioniColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerTestiStazioni, Settings.Default.LayerTestiStazioniColorIndex, out long _);

			TSPromptMng.Create(Settings.Default.LayerPunti, Settings.Default.LayerPuntiColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerCerchiPunti, Settings.Default.LayerCerchiPuntiColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerTestiPunti, Settings.Default.LayerTestiPuntiColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerPianoQuotato, Settings.Default.LayerPianoQuotatoColorIndex, out long _);

			// The comments layer gets a fixed color index of 7 instead of a value from settings.
			TSPromptMng.Create(Settings.Default.LayerCommenti, 7, out long _);

			TSPromptMng.Create(Settings.Default.LayerPoligonali, Settings.Default.LayerPoligonaliColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerCollFiduciali, Settings.Default.LayerCollFiducialiColorIndex, out long _);

			TSPromptMng.Create(Settings.Default.LayerRILReteRilievo, Settings.Default.LayerReteRilievoColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerPoligoni, Settings.Default.LayerPoligoniColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerPoligoniTratt, Settings.Default.LayerPoligoniTrattColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerRILFiduciali, Settings.Default.LayerRILFiducialiColorIndex, out long _);
			TSPromptMng.Create(Settings.Default.LayerRILTriangoliPF, Settings.Default.LayerRILTriangoliPFColorIndex, out long _);
		}

		/// <summary>
		/// Empties the same layers that LayersLibrettoCreate makes, so a new drawing pass starts
		/// without leftover entities.
		/// </summary>
		public static void LayersLibrettoClear()
		{
			TSPromptMng.Clear(Settings.Default.LayerStazioni);
			TSPromptMng.Clear(Settings.Default.LayerCerchiStazioni);
			TSPromptMng.Clear(Settings.Default.LayerTestiStazioni);

			TSPromptMng.Clear(Settings.Default.LayerPunti);
			TSPromptMng.Clear(Settings.Default.LayerCerchiPunti);
			TSPromptMng.Clear(Settings.Default.LayerTestiPunti);
			TSPromptMng.Clear(Settings.Default.LayerPianoQuotato);

			TSPromptMng.Clear(Settings.Default.LayerCommenti);

			TSPromptMng.Clear(Settings.Default.LayerRILReteRilievo);
			TSPromptMng.Clear(Settings.Default.LayerPoligonali);
			TSPromptMng.Clear(Settings.Default.LayerCollFiduciali);
			TSPromptMng.Clear(Settings.Default.LayerPoligoni);
			TSPromptMng.Clear(Settings.Default.LayerPoligoniTratt);
			TSPromptMng.Clear(Settings.Default.LayerRILFiduciali);
			TSPromptMng.Clear(Settings.Default.LayerRILTriangoliPF);
		}


		/// <summary>
		/// Labels sit to the right of the circle: the name at (x+r, y+r) and the elevation at (x+r,
		/// y−r). For example, with r = 1 and a station at (100, 200), the name goes at (101, 201)
		/// and the elevation at (101, 199).
		/// </summary>
		public static void DrawStazione(string csName, string csComm, double dX, double dY, double dZ)
		{
			TSPromptMng.AddPoint(dX, dY, dZ, Settings.Default.LayerStazioni, out long _);
			TSPromptMng.AddCircle(dX, dY, dZ, Program.RadiusCerchiStazioni, Settings.Default.LayerCerchiStazioni, out long _);
			TSPromptMng.AddText(csName, dX + Program.RadiusCerchiStazioni, dY + Program.RadiusCerchiStazioni, dZ, Program.HeightTestiStazioni, Settings.Default.LayerTestiStazioni, out long _);
			// "f3" prints the elevation with three decimals, so 12.3456 becomes 12.346, using the
			// current culture's decimal separator.
			TSPromptMng.AddText(dZ.ToString("f3"), dX + Program.RadiusCerchiStazioni, dY - Program.RadiusCerchiStazioni, dZ, Program.HeightTestiQuote, Settings.Default.LayerPianoQuotato, out long _); 
		}


		/// <summary>
		/// Same layout as DrawStazione, using the point radius, text height and layers instead.
		/// </summary>
		public static void DrawPoint(string csName, string csComm, double dX, double dY, double dZ)
		{
			// Any exception from the drawing calls is swallowed here, so a failed point is skipped
			// without a report. DrawStazione and DrawFiduciale have no such guard and let failures
			// reach the caller.
			try
			{
				TSPromptMng.AddPoint(dX, dY, dZ, Settings.Default.LayerPunti, out long _);
				TSPromptMng.AddCircle(dX, dY, dZ, Program.RadiusCerchiPunti, Settings.Default.LayerCerchiPunti, out long _);
				TSPromptMng.AddText(csName, dX + Program.RadiusCerchiPunti, dY + Program.RadiusCerchiPunti, dZ, Program.HeightTestiPunti, Settings.Default.LayerTestiPunti, out long _);
				TSPromptMng.AddText(dZ.ToString("f3"), dX + Program.RadiusCerchiPunti, dY - Program.RadiusCerchiPunti, dZ, Program.HeightTestiQuote, Settings.Default.LayerPianoQuotato, out long _);
				// The comment is drawn only when present, one more radius lower at (x+r, y−2r).
				if (!string.IsNullOrEmpty(csComm))
					TSPromptMng.AddText(csComm, dX + Program.RadiusCerchiPunti, dY - Program.RadiusCerchiPunti * 2, dZ, Program.HeightTestiQuote, Settings.Default.LayerCommenti, out long _);
			}
			catch
			{ }
		}


		/// <summary>
		/// All of the fiducial's graphics go on one layer except the elevation and comment, which
		/// go on the shared elevation and comments layers.
		/// </summary>
		public static void DrawFiduciale(string csName, string csComm, double dX, double dY, double dZ)
		{
			TSPromptMng.AddPoint(dX, dY, dZ, Settings.Default.LayerRILFiduciali, out long _);
			TSPromptMng.AddCircle(dX, dY, dZ, Program.RadiusCerchiPF, Settings.Default.LayerRILFiduciali, out long _);
			TSPromptMng.AddText(csName, dX + Program.RadiusCerchiPF, dY + Program.RadiusCerchiPF, dZ, Program.HeightTestiPF, Settings.Default.LayerRILFiduciali, out long _);
			TSPromptMng.AddText(dZ.ToString("f3"), dX + Program.RadiusCerchiPF, dY - Program.RadiusCerchiPF, dZ, Program.HeightTestiQuote, Settings.Default.LayerPianoQuotato, out long _);
			TSPromptMng.AddText(csComm, dX + Program.RadiusCerchiPF, dY - Program.RadiusCerchiPF * 2, dZ, Program.HeightTestiQuote, Settings.Default.LayerCommenti, out long _);
		}


		/// <summary>
		/// Reads the list as consecutive triples of vertices and draws one 3D face per triple on
		/// the fiducial-triangles layer.
		/// </summary>
		public static void DrawTriangoliFiduciali(System.Collections.Generic.List<AnPoint3d> cTriangles)
		{
			string csLayerRILTriangoliPF = Settings.Default.LayerRILTriangoliPF;
			int i = cTriangles.Count;
            // The two increments together advance i1 by three, so each pass starts at the next
            // triple: indices 0–2, then 3–5, and so on.
            for ( int i1 = 0; i1 < i; i1 += 2, i1 += 1 )
            {
	            AnPoint3d cPoint1 = cTriangles[i1 + 0];
	            AnPoint3d cPoint2 = cTriangles[i1 + 1];
	            AnPoint3d cPoint3 = cTriangles[i1 + 2];
	            // Each vertex is copied into an X, Y, Z array, which is the form AddFace takes.
	            double[] p1 = new double[ 3 ] { cPoint1.X, cPoint1.Y, cPoint1.Z };
	            double[] p2 = new double[ 3 ] { cPoint2.X, cPoint2.Y, cPoint2.Z };
	            double[] p3 = new double[ 3 ] { cPoint3.X, cPoint3.Y, cPoint3.Z };
	            TSPromptMng.AddFace(p1, p2, p3, csLayerRILTriangoliPF, out long _);
            }
        }
	}
}
