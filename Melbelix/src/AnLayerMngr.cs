using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Interop.Common;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Melbelix
{
#if !_SDH_
#if _EMBFILE_
#else
	public class AnLayerMngr
	{
		/// <summary>
		/// Get identifier list for Block with specify attribute
		/// </summary>
		/// <param name="csLayer">Layer Name, string</param>
		/// <param name="csBlockdata">Block Type, string</param>
		/// <param name="cObjIdList">output list of Id, ArrayList</param>
		/// <returns>return true if operation execute correctly</returns>
		public bool GetBlocksFromLayer(string csLayer, string csBlockdata, out ArrayList cObjIdList)
		{
			cObjIdList = new ArrayList();

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDb	= Program.AnDocument.ActiveDatabase;
				using (Transaction oTrans	= oDb.TransactionManager.StartTransaction())
				{
					BlockTableRecord oSpace	= oTrans.GetObject(oDb.CurrentSpaceId, OpenMode.ForRead) as BlockTableRecord;

					foreach (ObjectId oId in oSpace)
						try
						{
							string csRead;
							if ( Program.AnDocument.Database.GetXData(oId, "MELBELIX_P", csBlockdata, out csRead) )
							{
								var oBlock = oTrans.GetObject(oId, OpenMode.ForRead) as BlockReference;
								if ( oBlock.Layer == csLayer )
									cObjIdList.Add(oBlock.ObjectId);

								oBlock.Dispose();
							}
						}
						catch (System.Exception e)
						{
							Editor oED = Program.AnDocument.ActiveEditor;
							oED.WriteMessage("Unexpected Error: " + e.ToString());
						}
				}
			}
			return true;
		}




		public LayerTableRecord GetCurrentLayer()
		{
			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
            {
				ObjectId oId = Program.AnDocument.ActiveDatabase.Clayer;
				DBObject oObject;
				AnPromptMng.GetEntityById(oId, out oObject);
				var oLayer = oObject as LayerTableRecord;

				return oLayer;

            }
		}

		public bool IsCurrentLayerLocked()
		{
			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
            {
				LayerTableRecord oLayer = GetCurrentLayer();
				return oLayer.IsLocked;
			}
		}

		public bool IsLayerLocked(string csName)
		{
			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
            using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
            {
				AnLayer Layer;
				
				var bReturn = GetLayerFromName(csName, out Layer);
				if ( !bReturn )return false;
				
				return Layer.IsLocked;
			}
		}

		public void DeleteEntities(string csLayer, string csEntType)
		{

			ObjectId[]	arrayId;
			GetEntIdArrayFromLayer(csLayer, csEntType, out arrayId);

			foreach (ObjectId oId in arrayId)
				AnPromptMng.DeleteEntity(oId);
		}



		public bool GetEntIdArrayFromLayer(string csLayer, string csEntType, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];

			Autodesk.AutoCAD.EditorInput.Editor acEditor = Program.AnDocument.ActiveEditor;

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				try
				{
					TypedValue[] acEntType = new TypedValue[2];
					acEntType[0] = new TypedValue((int)DxfCode.Start, csEntType);
					acEntType[1] = new TypedValue((int)DxfCode.LayerName, csLayer);

					var oFilter				= new SelectionFilter(acEntType);
					var selection			= acEditor.SelectAll(oFilter);
					var oSelectionSet		= selection.Value;

					if ( oSelectionSet == null )
					{
						return false;
					}

					objIdArray = oSelectionSet.GetObjectIds();
					return true;

				}
				catch (System.Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.ToString());
					acEditor.WriteMessage("Unexpected Error: " + e.ToString());
					return false;
				}
			}
		}

		public bool GetBlockIdArrayFromLayer(string csLayer, string csBlockName, out ObjectId[] objIdArray)
		{
			objIdArray = new ObjectId[0];

			Autodesk.AutoCAD.EditorInput.Editor acEditor = Program.AnDocument.ActiveEditor;

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				try
				{
					TypedValue[] acEntType = new TypedValue[2];
					acEntType[0] = new TypedValue((int)DxfCode.BlockName, csBlockName);
					acEntType[1] = new TypedValue((int)DxfCode.LayerName, csLayer);

					var oFilter				= new SelectionFilter(acEntType);
					var selection			= acEditor.SelectAll(oFilter);
					var oSelectionSet		= selection.Value;

					if ( oSelectionSet == null )
					{
						return false;
					}

					objIdArray = oSelectionSet.GetObjectIds();
					return true;

				}
				catch (System.Exception e)
				{
					System.Windows.Forms.MessageBox.Show(e.ToString());
					acEditor.WriteMessage("Unexpected Error: " + e.ToString());
					return false;
				}
			}
		}

		public int GetBlocksNumberFromLayer(string csLayer, string csBlockName)
		{
			ObjectId[]	arrayId;
			if ( GetBlockIdArrayFromLayer(csLayer, csBlockName, out arrayId) )
				return arrayId.Length;
			else
				return 0;
		}



		public bool Exist(string csLayer)
		{
			if ( string.IsNullOrEmpty(csLayer) )return false;
			if ( Program.AnDocument.DocumentDestroyed )return false;

			Debug.Assert(!string.IsNullOrEmpty(csLayer));

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB	= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oTrans = oDB.TransactionManager.StartTransaction())
				{
					try
					{
						//Open the Layer table
						LayerTable oLayerTable = oTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

						//find if the layer, if so return true
						if(oLayerTable.Has(csLayer))
						{
							return true;
						}

						return false;
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}
		}

		public bool Create(string csLayer, bool bModify, Autodesk.AutoCAD.Colors.Color cLayerColor, bool bIsHidden, out ObjectId cLayerId)
		{
			Debug.Assert(!string.IsNullOrEmpty(csLayer));
			cLayerId				= ObjectId.Null;

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB		= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//if we already have a layer by that name, return true
					if (cLayerTable.Has(csLayer))
					{
						foreach (ObjectId cId in cLayerTable)
						{
							LayerTableRecord cLayerTableRecord = (LayerTableRecord)oDBTrans.GetObject(cId, OpenMode.ForWrite);
							if (string.Equals(cLayerTableRecord.Name, csLayer, StringComparison.OrdinalIgnoreCase))
							{
								try
								{
									cLayerId	= cLayerTableRecord.ObjectId;
									if ( !bModify )return true;

									if ( cLayerTableRecord.IsOff != bIsHidden )
										cLayerTableRecord.IsOff		= bIsHidden;

									if ( cLayerColor != null && cLayerTableRecord.Color.ColorIndex == 7 )
										cLayerTableRecord.Color		= cLayerColor;

									if ( cLayerTableRecord.IsLocked )
										cLayerTableRecord.IsLocked = false;
									if ( cLayerTableRecord.IsFrozen )
										cLayerTableRecord.IsFrozen = false;
									
								} catch{}
								break;
							}
						}

						oDBTrans.Commit();
						return true;
					}

					//create a new layer
					try
					{
						LayerTableRecord cLayerTableRecord	= new LayerTableRecord();
						cLayerTableRecord.Name				= csLayer;
						cLayerTableRecord.IsOff				= bIsHidden;
						cLayerTableRecord.IsLocked			= false;

						if ( cLayerColor != null )
							cLayerTableRecord.Color				= cLayerColor;

						//make it writable, add it to the table, add it to the trans, commit it, and return true
						cLayerTable.UpgradeOpen();

						cLayerTable.Add(cLayerTableRecord);
						cLayerId				= cLayerTableRecord.ObjectId;
						
						oDBTrans.AddNewlyCreatedDBObject(cLayerTableRecord, true);

						oDBTrans.Commit();
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Modify Layers and Attributes
		/// </summary>
		/// <param name="csLayer">Layer Name, string</param>
		/// <param name="cLayerColor">Layer Color</param>
		/// <returns>return true if exeute correctly</returns>
		public bool Modify(string csLayer, bool bIsFrozen, bool bIsLocked, Autodesk.AutoCAD.Colors.Color cLayerColor, bool bIsHidden)
		{

			Debug.Assert(!string.IsNullOrEmpty(csLayer));

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB					= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable		= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//search for the unique Layer
					if(cLayerTable.Has(csLayer))
					{
						foreach (ObjectId cId in cLayerTable)
						{
							LayerTableRecord cLayerTableRecord = (LayerTableRecord)oDBTrans.GetObject(cId, OpenMode.ForWrite);
							if (string.Equals(cLayerTableRecord.Name, csLayer, StringComparison.OrdinalIgnoreCase))
							{
								try
								{
									if ( cLayerTableRecord.IsOff != bIsHidden )
										cLayerTableRecord.IsOff		= bIsHidden;

									if ( cLayerColor != null )
										cLayerTableRecord.Color		= cLayerColor;

									if ( cLayerTableRecord.IsLocked != bIsLocked )
										cLayerTableRecord.IsLocked	= bIsLocked;

									if ( cLayerTableRecord.IsFrozen != bIsFrozen )
										cLayerTableRecord.IsFrozen	= bIsFrozen;
								} catch { return false; }
								break;
							}
						}

						oDBTrans.Commit();
						return true;
					}

					return false;
				}
			}
		}

		public bool Create(string csLayer, out ObjectId cLayerId)
		{
			Debug.Assert(!string.IsNullOrEmpty(csLayer));
			cLayerId				= ObjectId.Null;

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB		= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//if we already have a layer by that name, return true
					if (cLayerTable.Has(csLayer))
					{
						foreach (ObjectId cId in cLayerTable)
						{
							LayerTableRecord cLayerTableRecord = (LayerTableRecord)oDBTrans.GetObject(cId, OpenMode.ForWrite);
							if (string.Equals(cLayerTableRecord.Name, csLayer, StringComparison.OrdinalIgnoreCase))
							{
								cLayerId				= cLayerTableRecord.ObjectId;
								cLayerTableRecord.IsLocked				= false;
								break;
							}
						}

						oDBTrans.Commit();
						return true;
					}

					//create a new layer
					try
					{
						LayerTableRecord cLayerTableRecord	= new LayerTableRecord();
						cLayerTableRecord.Name				= csLayer;
						cLayerTableRecord.IsLocked				= false;

						//make it writable, add it to the table, add it to the trans, commit it, and return true
						cLayerTable.UpgradeOpen();

						cLayerTable.Add(cLayerTableRecord);
						cLayerId				= cLayerTableRecord.ObjectId;
						
						oDBTrans.AddNewlyCreatedDBObject(cLayerTableRecord, true);

						oDBTrans.Commit();
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor		= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}

			return true;
		}

		public bool Clear(string csLayer)
		{
			if ( string.IsNullOrEmpty(csLayer) )return false;
			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				string csLayerEntry;
				csLayer			= csLayer.ToUpper();

				Database oDB		= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//if there is no layer by that name, return false
					if (!cLayerTable.Has(csLayer))
					{
						return false;
					}

					try
					{
						//open the current space and iterate it
						var cBlockSpace		= oDBTrans.GetObject(oDB.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId cEntId in cBlockSpace)
						{
							if ( !cEntId.IsValid || cEntId.IsErased )
								continue;

							try
							{
								var cEntity			= oDBTrans.GetObject(cEntId, OpenMode.ForRead) as Entity;
								csLayerEntry		= cEntity.Layer.ToUpper();
								if (csLayerEntry == csLayer)
								{
									cEntity.UpgradeOpen();
									cEntity.Erase();
									cEntity.Dispose();
								}
							}
							catch (System.Exception e2)
							{
								Editor cEditor	= Program.AnDocument.ActiveEditor;
								cEditor.WriteMessage("Unexpected Error: " + e2.ToString());
							}
						}

						oDBTrans.Commit();
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}

			return true;
		}



		public bool Clear(string csLayer, ObjectId cIdEsclude)
		{
			if ( string.IsNullOrEmpty(csLayer) )return false;
			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				string csLayerEntry;
				csLayer			= csLayer.ToUpper();

				Database oDB		= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//if there is no layer by that name, return false
					if (!cLayerTable.Has(csLayer))
					{
						return false;
					}

					try
					{
						//open the current space and iterate it
						var cBlockSpace		= oDBTrans.GetObject(oDB.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId cEntId in cBlockSpace)
						{
							if (cEntId == cIdEsclude)
							{
								continue;
							}
							else
							{
								var cEntity			= oDBTrans.GetObject(cEntId, OpenMode.ForRead) as Entity;
								csLayerEntry			= cEntity.Layer.ToUpper();
								if (csLayerEntry == csLayer)
								{
									cEntity.UpgradeOpen();
									cEntity.Erase();
									cEntity.Dispose();
								}
							}
						}

						oDBTrans.Commit();
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}

				return true;
			}
		}

		public bool Clear(string csLayer, ArrayList cIdEscludeList)
		{
			if ( string.IsNullOrEmpty(csLayer) )return false;
			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				string csLayerEntry;
				csLayer			= csLayer.ToUpper();

				Database oDB		= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//if there is no layer by that name, return false
					if (!cLayerTable.Has(csLayer))
					{
						return false;
					}

					try
					{
						//open the current space and iterate it
						var cBlockSpace		= oDBTrans.GetObject(oDB.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId cEntId in cBlockSpace)
						{
							bool bEsclude	= false;
							foreach (ObjectId cId in cIdEscludeList)
							{
								if (cEntId == cId)
								{
									bEsclude	= true;
									break;
								}
							}
							if ( bEsclude )continue;

							var cEntity			= oDBTrans.GetObject(cEntId, OpenMode.ForRead) as Entity;
							csLayerEntry			= cEntity.Layer.ToUpper();
							if (csLayerEntry == csLayer)
							{
								cEntity.UpgradeOpen();
								cEntity.Erase();
								cEntity.Dispose();
							}
						}

						oDBTrans.Commit();
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}

			return true;
		}

		public bool Clear(string csLayer, Type cObjectType)
		{
			if ( Program.AnDocument.DocumentDestroyed )return false;
			if ( string.IsNullOrEmpty(csLayer) )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				string csLayerEntry;
				csLayer			= csLayer.ToUpper();

				Database oDB		= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//if there is no layer by that name, return false
					if (!cLayerTable.Has(csLayer))
						return false;

					try
					{
						//open the current space and iterate it
						var cBlockSpace		= oDBTrans.GetObject(oDB.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;

						foreach (ObjectId cEntId in cBlockSpace)
						{
							var cEntity			= oDBTrans.GetObject(cEntId, OpenMode.ForRead) as Entity;
							if (cEntity.GetType() == cObjectType)
							{
								csLayerEntry		= cEntity.Layer.ToUpper();
								if (csLayerEntry == csLayer)
								{
									cEntity.UpgradeOpen();
									cEntity.Erase();
								}
							}
						}

						oDBTrans.Commit();
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}

			return true;
		}

		public bool Clear(string csLayer, string csEntType, ObjectId objIdEsclude)
		{
			if ( Program.AnDocument.DocumentDestroyed )return false;

			Editor oED	= Program.AnDocument.ActiveEditor;
			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				var oDB	= Program.AnDocument.ActiveDatabase;

				using (Transaction trans = oDB.TransactionManager.StartTransaction())
				{
					try
					{
						//========================================
						//FILTERING SELECTION
						//========================================
						//instantiate filter list with 2 values
						TypedValue[] acEntType = new TypedValue[2];
						//add the criteria to the list - entity type
						acEntType[0] = new TypedValue((int)DxfCode.Start, csEntType);
						//add the criteria to the list - layer name
						acEntType[1] = new TypedValue((int)DxfCode.LayerName, csLayer);
						//define the filter using the list
						var oFilter			= new SelectionFilter(acEntType);
						var selection		= oED.SelectAll(oFilter);
						var oSelectionSet	= selection.Value;

						if ( oSelectionSet == null )
						{
							trans.Dispose();
							return false;
						}

						//Get a reference to each object and erase it
						ObjectId[] arrayId	= oSelectionSet.GetObjectIds();
						foreach (ObjectId oId in arrayId)
						{
							if (oId == objIdEsclude)
							{
								continue;
							}
							else
							{
								var oEntity	= trans.GetObject(oId, OpenMode.ForWrite) as Entity;
								string csEntity	= oEntity.Layer;
								if (string.Equals(csEntity, csLayer, StringComparison.OrdinalIgnoreCase))
								{
									oEntity.UpgradeOpen();
									oEntity.Erase();
									oEntity.Dispose();
								}
							}
						}

						//force the commit of the changes on the drawing
						trans.Commit();

						return true;
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}
		}

		public bool Clear(string csLayer, string csEntType, ArrayList objIdEscludeList)
		{
			if ( Program.AnDocument.DocumentDestroyed )return false;

			Editor oED			= Program.AnDocument.ActiveEditor;
			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				var oDB			= Program.AnDocument.ActiveDatabase;

				using (Transaction trans	= oDB.TransactionManager.StartTransaction())
				{
					try
					{
						//========================================
						//FILTERING SELECTION
						//========================================
						//instantiate filter list with 2 values
						TypedValue[] acEntType	= new TypedValue[2];
						//add the criteria to the list - entity type
						acEntType[0]			= new TypedValue((int)DxfCode.Start, csEntType);
						//add the criteria to the list - layer name
						acEntType[1]			= new TypedValue((int)DxfCode.LayerName, csLayer);
						//define the filter using the list
						var oFilter				= new SelectionFilter(acEntType);
						var selection			= oED.SelectAll(oFilter);
						var oSelectionSet		= selection.Value;

						if ( oSelectionSet == null )
						{
							return false;
						}

						//Get a reference to each object and erase it
						ObjectId[] arrayId	= oSelectionSet.GetObjectIds();
						foreach (ObjectId oId in arrayId)
						{
							bool bEsclude	= false;
							foreach (ObjectId objId in objIdEscludeList)
							{
								if (oId == objId)
								{
									bEsclude	= true;
									break;
								}
							}
							if ( bEsclude )continue;

							var oEntity	= trans.GetObject(oId, OpenMode.ForWrite) as Entity;
							string csEntity	= oEntity.Layer;
							if (string.Equals(csEntity, csLayer, StringComparison.OrdinalIgnoreCase))
							{
								oEntity.UpgradeOpen();
								oEntity.Erase();
								oEntity.Dispose();
							}
						}

						//force the commit of the changes on the drawing
						trans.Commit();

						return true;
					}
					catch (System.Exception e)
					{
						System.Windows.Forms.MessageBox.Show(e.ToString());
						Editor cEditor	= Program.AnDocument.ActiveEditor;
						cEditor.WriteMessage("Unexpected Error: " + e.ToString());
						return false;
					}
				}
			}
		}

		public bool GetLayerObjectId(string csLayer, out ObjectId cId)
		{
			cId			= ObjectId.Null;

			if ( Program.AnDocument.DocumentDestroyed )return false;

			if ( string.IsNullOrEmpty(csLayer) )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc = Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB	= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans	= oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					//find the layer, if missing return false
					if (!cLayerTable.Has(csLayer))
					{
						return false;
					}

					foreach (ObjectId objId in cLayerTable)
					{
						LayerTableRecord cLayerTableRecord = (LayerTableRecord)oDBTrans.GetObject(objId, OpenMode.ForRead);
						if (csLayer == cLayerTableRecord.Name)
						{
							cId	= cLayerTableRecord.ObjectId;
							return true;
						}
					}

					oDBTrans.Commit();
					return false;
				}
			}
		}

		public bool GetLayerFromObjectId(ObjectId cLayerId, out AnLayer cLayer)
		{
			cLayer	= new AnLayer(cLayerId);

			if ( Program.AnDocument.DocumentDestroyed )return false;
			if ( !cLayerId.IsValid || cLayerId.IsErased )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc	= Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				DBObject oObject;
				AnPromptMng.GetEntityById(cLayerId, out oObject);
				var oLayer			= oObject as LayerTableRecord;

				if ( oObject != null )
				{
					cLayer.Name			= oLayer.Name;
					cLayer.ColorIndex	= oLayer.Color.ColorIndex;
					cLayer.IsHidden		= oLayer.IsHidden;
					cLayer.IsLocked		= oLayer.IsLocked;
					cLayer.IsFrozen		= oLayer.IsFrozen;

					return true;
				}
			}

			return false;
		}

		public bool GetLayers(out List<AnLayer> cLayersList)
		{
			cLayersList	= new List<AnLayer>();

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc	= Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB	= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					foreach (ObjectId objId in cLayerTable)
					{
						LayerTableRecord cLayerTableRecord = (LayerTableRecord)oDBTrans.GetObject(objId, OpenMode.ForRead);
						AnLayer cLayer	= new AnLayer(cLayerTableRecord.Name, cLayerTableRecord.ObjectId);
						cLayer.ColorIndex	= cLayerTableRecord.Color.ColorIndex;
						cLayer.IsHidden		= cLayerTableRecord.IsHidden;
						cLayer.IsLocked		= cLayerTableRecord.IsLocked;
						cLayer.IsFrozen		= cLayerTableRecord.IsFrozen;

						cLayersList.Add(cLayer);
					}

					oDBTrans.Commit();
					return true;
				}
			}
		}

		public bool GetLayerFromName(string csLayerName, out AnLayer cLayerOut)
		{
			cLayerOut		= null;

			if ( Program.AnDocument.DocumentDestroyed )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc	= Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB	= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					foreach (ObjectId cId in cLayerTable)
					{
						LayerTableRecord cLayerTableRecord = (LayerTableRecord)oDBTrans.GetObject(cId, OpenMode.ForRead);
						if (cLayerTableRecord.Name == csLayerName)
						{
							cLayerOut			= new AnLayer(cLayerTableRecord.Name, cLayerTableRecord.ObjectId);
							cLayerOut.ColorIndex		= cLayerTableRecord.Color.ColorIndex;
							cLayerOut.IsHidden		= cLayerTableRecord.IsHidden;
							cLayerOut.IsLocked		= cLayerTableRecord.IsLocked;
							cLayerOut.IsFrozen		= cLayerTableRecord.IsFrozen;

							oDBTrans.Commit();
							return true;
						}
					}

					oDBTrans.Commit();
					return false;
				}
			}
		}

		public bool SetLayerUnLocked(string csLayerName)
		{
			if ( Program.AnDocument.DocumentDestroyed )return false;
			if ( GetCurrentLayer().Name == csLayerName )return false;

			Autodesk.AutoCAD.ApplicationServices.Document oDoc	= Program.AnDocument.ActiveDocument;
			using (Autodesk.AutoCAD.ApplicationServices.DocumentLock oDocLock = oDoc.LockDocument())
			{
				Database oDB	= Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

				using (Transaction oDBTrans = oDB.TransactionManager.StartTransaction())
				{

					//dim a layer to be a LayerTable
					LayerTable cLayerTable	= oDBTrans.GetObject(oDB.LayerTableId, OpenMode.ForRead, false) as LayerTable;

					foreach (ObjectId cId in cLayerTable)
					{
						LayerTableRecord cLayerTableRecord = (LayerTableRecord)oDBTrans.GetObject(cId, OpenMode.ForRead);
						if (cLayerTableRecord.Name == csLayerName)
						{
							cLayerTableRecord.UpgradeOpen();
							cLayerTableRecord.IsLocked = false;

							oDBTrans.Commit();
							return true;
						}
					}

					oDBTrans.Commit();
					return false;
				}
			}
		}

		public bool GetLayersId(out ObjectId[] cLayersArray)
		{
			cLayersArray		= new ObjectId[0];


			List<AnLayer> cLayers;
			if ( !GetLayers(out cLayers) )return false;

			cLayersArray		= new ObjectId[cLayers.Count];
			for (int i = 0; i < cLayers.Count; i++)
				 cLayersArray[i]	= cLayers[i].ObjectId;

			return true;
		}

		public string GetNewLayerName(string csPrefix, string csName)
		{
			string csReturn = "";
			string csTempName = "";

			//create layername
			csTempName	= csPrefix + csName.ToUpper();

			//add number because layer exists
			int n		= 0;
			if (Exist(csTempName))
			{
				while (true)
				{
					n++;
					csReturn	= csTempName + "("+ n.ToString() +")";
					if (!Exist(csReturn))
					{
						csTempName	= csReturn;
						break;
					}
				}
			}
			return csTempName;
		}

		public void GetLayersByEntities(string csType, string csPrompt, out List<string>csLayers)
		{
			ObjectId[]	arrayId;
			AnPromptMng.SelectEntities(csType, csPrompt, out arrayId);

			csLayers	= new List<string>();
			foreach (ObjectId id in arrayId)
			{
				DBObject obj;
				AnPromptMng.GetEntityById(id, out obj);
				var ent	= obj as Entity;
				if ( !csLayers.Contains(ent.Layer) )
					csLayers.Add(ent.Layer);
			}
		}
  }
#endif
#endif
}
