/*
 * Wraps one native drawing, identified by an integer handle, behind instance methods that pass
 * that handle to exported functions of a native library through P/Invoke. Geometry goes in through
 * the Add methods and display goes through Draw and the zoom methods. Contents are read back by
 * enumerating layers or entities into lists the caller supplies, as wrapper objects built from the
 * handles the library returns. The class keeps only the handle, so every wrapper it creates refers
 * to native objects rather than holding copies of their data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace QuariTor
{
	public class AnCad
	{
		/// <summary>
		/// Native handle passed as the first argument of every instance call; in this class it is
		/// set only by the constructor.
		/// </summary>
		protected int m_hHandle;

		/// <summary>
		/// Every import here uses Cdecl, UTF-16 string marshalling and exact entry-point names, so
		/// the library's exports must match these names and signatures exactly.
		/// </summary>
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadDraw", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int iDraw(int hCad, IntPtr hDC);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadAddLine", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern void iAddLine(int hHandle, double dX1, double dY1, double dZ1, double dX2, double dY2, double dZ2);
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadAddPolyline", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int iAddPolyline(int hHandle);
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadAddCircle", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern void iAddCircle(int hHandle, double dX1, double dY1, double dZ1, double dRadius);
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadAddText", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern void iAddText(int hHandle, string csText, double dX1, double dY1, double dZ1, double dHeight);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadZoomTo", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern void iZoomTo(int hHandle, double dX, double dY);

		/// <summary>
		/// Fills the two doubles through out parameters; GetXY discards the integer result.
		/// </summary>
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadGetXY", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int iCadGetXY(int hHandle, int nX, int nY, out double dX, out double dY);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadLayerItemsGetAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int LayerItemsGetAt(int hHandle, int hIndex);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadLayerItemsCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int LayerItemsCount(int hHandle);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadDeleteContents", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int iCadDeleteContents(int hHandle);

		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadItemsCount", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int CadItemsCount(int hHandle, int nEntType, string csLayer);

		/// <summary>
		/// Unlike the other item imports, this one takes only an index and no drawing handle, and
		/// it reports the entity's type through nType alongside the returned entity handle.
		/// </summary>
		[DllImport("melbelixjobs.dll", CharSet = CharSet.Unicode, EntryPoint = "anCadItemsGetAt", ExactSpelling = true, CallingConvention = CallingConvention.Cdecl)]
		public static extern int iCadItemsGetAt(int nIndex, out int nType);

		#region PROPRIETA'
		public int Handle
		{
			get
			{
				return m_hHandle;
			}
		}
		#endregion

		#region COSTRUTTORI DISTRUTTORI

		/// <summary>
		/// The handle is stored as given, including zero; nothing is created or validated here.
		/// </summary>
		public AnCad(int hHandle)
		{
			m_hHandle = hHandle;
		}
		~AnCad()
		{

		}

		#endregion

		#region METODI


		public void Clear()
		{
			iCadDeleteContents(m_hHandle);
		}
		/// <summary>
		/// Rebuilds cList from scratch: it is emptied first, then one AnLayer is appended for each
		/// index from 0 to the native layer count minus one, so a count of zero leaves the list
		/// empty.
		/// </summary>
		public void GetLayers(List<AnLayer> cList)
		{
			cList.Clear();
			int nLayCount = LayerItemsCount(m_hHandle);

			for (int i = 0; i < nLayCount; i++)
			{
				int nLayHandle = LayerItemsGetAt(m_hHandle, i);
				AnLayer layer = new AnLayer(nLayHandle);
				cList.Add(layer);
			}
		}

		#region DISEGNO
		/// <summary>
		/// Passes the device-context pointer straight through and discards the integer result of
		/// iDraw.
		/// </summary>
		public void Draw(IntPtr hDC)
		{
			iDraw(m_hHandle, hDC);
		}

		public void GetXY(int nX, int nY, out double dX, out double dY)
		{
			iCadGetXY(m_hHandle, nX, nY, out dX, out dY);
		}
		public void ZoomTo(double dX, double dY)
		{
            iZoomTo(m_hHandle, dX, dY);
		}
        public void ZoomTo(AnPoint2d cPoint)
        {
            iZoomTo(m_hHandle, cPoint.X, cPoint.Y);
        }
		/// <summary>
		/// Zoom-to-extent and relative zoom go through static calls on the Melbelix class rather
		/// than through this class's own imports, still keyed by this drawing's handle.
		/// </summary>
		public void ZoomExtent()
		{
			Melbelix.CadZoomExtent(m_hHandle);
		}
		public void Zoom(double dVal)
		{
			Melbelix.iCadZoom(m_hHandle, dVal);
		}

		#endregion

        internal void AddLine(AnPoint3d cP1, AnPoint3d cP2)
        {
            iAddLine(m_hHandle, cP1.X, cP1.Y, cP1.Z, cP2.X, cP2.Y, cP2.Z);
        }
		/// <summary>
		/// Creates the native polyline and wraps its handle before calling
		/// Melbelix.VertexBufferInit, so that call always follows the polyline's creation.
		/// </summary>
		internal AnEntPolyline AddPolyline()
		{
			AnEntPolyline poly = new AnEntPolyline(iAddPolyline(m_hHandle));
			Melbelix.VertexBufferInit();
			return poly;
		}
		/// <summary>
		/// Raw-coordinate overload: the six values reach the import in the order x1, y1, z1, x2,
		/// y2, z2.
		/// </summary>
		internal void AddLine(double p, double p_2, double p_3, double p_4, double p_5, double p_6)
		{
			iAddLine(m_hHandle, p, p_2, p_3, p_4, p_5, p_6);
		}
		internal void AddCircle(double p, double p_2, double p_3, double dRadius)
		{
			iAddCircle(m_hHandle, p, p_2, p_3, dRadius);
		}
        internal void AddCircle(AnPoint3d cP, double dRadius)
        {
            iAddCircle(m_hHandle, cP.X, cP.Y, cP.Z, dRadius);
        }
		internal void AddText(string csText, double p, double p_2, double p_3, double dHeight)
		{
			iAddText(m_hHandle, csText, p, p_2, p_3, dHeight);
			
		}
		/// <summary>
		/// Clears cEntities, asks the library how many entities match nEntType on csLayer, then
		/// fetches each one by index. Only entities whose reported type is ENT_POLYL are wrapped
		/// and added, so the list can end up shorter than the count.
		/// </summary>
		public void GetItems(int nEntType, string csLayer, List<AnEntObj> cEntities)
		{
			cEntities.Clear();
			int nCount = CadItemsCount(m_hHandle, nEntType, csLayer);
			for (int i = 0; i < nCount; i++)
			{
				int hEnt = 0;
				// nEntType doubles as the out slot, so after the first item it holds the type just
				// fetched rather than the filter passed in.
				hEnt = iCadItemsGetAt(i, out nEntType);
				if (nEntType == (int)ENT_TYPES.ENT_POLYL)
				{
					AnEntPolyline ent = new AnEntPolyline(hEnt);
					cEntities.Add(ent);
				}
			}
		}

		#endregion
	}
}
