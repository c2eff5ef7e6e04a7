/*
 * Moves survey data between a serial-port instrument and the application's
 * TSStation/TSPoint/TSObject types, in both directions. Reading works as a polled handshake: a
 * Start method sends the first command and sets nStato, and the caller then calls the matching
 * Read method over and over. Each call drains the port, interprets the text and answers with "?
 * \r\n" or the next command, while the caller keeps nStato between calls. ExtractDataByDataType
 * turns received GSI text into stations and observations through GSI_GetTok and GSI_Parse2, which
 * cut fixed-width words. ExportGSI builds the reverse text from coordinates, and
 * ExportDataToStation streams it to the instrument one line at a time.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO.Ports;
using System.Windows.Forms;
using Interfaces;

namespace ImportGeomax
{
	/// <summary>
	/// Has no members of its own; all the behaviour lives in the nested IUserInterface
	/// implementation.
	/// </summary>
	public class DataParserMng
	{
		public class IStrumentiMng : IUserInterface
		{
			private string m_csFileName = "";

			public void SetFileName(string csFile)
			{
				m_csFileName = csFile;
			}

			public string GetName()
			{
				return "Strumenti GeoMax";
			}

			/// <summary>
			/// The single brand key returned here equals the second argument of the instrument
			/// entry built in GetStrumenti.
			/// </summary>
			public List<IStrumento> GetMarche()
			{
				List<IStrumento> cMarche = new List<IStrumento>();
				IStrumento cMarca = new IStrumento("GEOMAX", "Geomax");
				cMarche.Add(cMarca);
				return cMarche;

			}
			public List<IStrumento> GetStrumenti()
			{
				List<IStrumento> cList = new List<IStrumento>();
							  
				// The data format and communication type set here are the only values the other
				// methods accept; any other value returns TYPENOTFOUND.
				IStrumento cStrumento = new IStrumento("GSIGEOMAX", "GEOMAX", "Geomax - GSI", ".gsi", TSDataFormat.GSI, TSCommunicationType.GEOMAXGSI, true);
				cList.Add(cStrumento);

				return cList;
			}

			#region Manage Station

			/// <summary>
			/// Starts the job-list handshake: nStato goes to 0 so that ReadLavoriFromStation begins
			/// in its protocol phase, and then the "a" command is sent. Port errors are shown in a
			/// message box and come back as ERROR rather than as exceptions.
			/// </summary>
			public TSErrorCode StartReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato)
			{
				if (cType != TSCommunicationType.GEOMAXGSI)
					return TSErrorCode.TYPENOTFOUND;

				try
				{
					nStato = 0;
					string csDataOut = "a\r\n";
					byte[] cBuf = ConvertStringToBytes(csDataOut);
					cSerialPort.Write(cBuf, 0, cBuf.Length);
					return TSErrorCode.OK;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return TSErrorCode.ERROR;
				}
			}

			/// <summary>
			/// Selects the transfer format with FORM/SET and then asks for the observations of job
			/// csIdLavoro. nStato is set to 2 for the caller; ReadDataFromStation does not consult
			/// it.
			/// </summary>
			public TSErrorCode StartReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, string csIdLavoro, string csProtocollo)
			{
				if (cType != TSCommunicationType.GEOMAXGSI)
					return TSErrorCode.TYPENOTFOUND;

				try
				{
					string csDataOut = "FORM/SET/" + csProtocollo + "\r\n";
					byte[] cBuf = ConvertStringToBytes(csDataOut);
					cSerialPort.Write(cBuf, 0, cBuf.Length);

					nStato = 2;
					csDataOut = "JOB/RCV/OBSERV/" + csIdLavoro + "\r\n";
					cBuf = ConvertStringToBytes(csDataOut);
					cSerialPort.Write(cBuf, 0, cBuf.Length);
					return TSErrorCode.OK;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return TSErrorCode.ERROR;
				}
			}

			/// <summary>
			/// Polled after StartReadDataFromStation; whatever bytes are waiting come back as one
			/// chunk in csLineOut. Only a chunk that starts with '*' is kept as data. Any other
			/// chunk is returned empty but is still acknowledged, so the instrument sends the next
			/// one.
			/// </summary>
			public TSErrorCode ReadDataFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, out string csLineOut, ref string csDataCorr)
			{
				csLineOut = "";
				if (cType != TSCommunicationType.GEOMAXGSI)
					return TSErrorCode.TYPENOTFOUND;

				try
				{
					// Reads only what is buffered now. With nothing waiting the count is 0 and
					// NODATA tells the caller to poll again; this check is what makes csLineOut[0]
					// below safe.
					int nNumBytes = cSerialPort.BytesToRead;
					byte[] cBuffer = new byte[nNumBytes];
					int nBytes = cSerialPort.Read(cBuffer, 0, nNumBytes);
					if (nBytes == 0)
						return TSErrorCode.NODATA;

					csLineOut = ConvertBytesToString(cBuffer);

					// *0000WI11+00000014 81..24+00000084 83..24+00000982 87.+0000000179 88.+0000002144 22.+0000011572 21.+0000002809 31..+0000006871
					// **BTX1
					// invece del primo * ci puď essere: 0,1,0A,0C o 1A che ha un codice carattere 
					char chCode = csLineOut[0];

					if (chCode!='*')
						csLineOut = "";
					
					// Removes every occurrence of control character 0x16 followed by CRLF from the
					// kept chunk.
					string csEndData = (char)0x16 + "\r\n";
					csLineOut = csLineOut.Replace(csEndData, "");

					// A chunk starting with 0x1A ends the transfer: STOP is returned and no
					// acknowledgement is sent.
					if (chCode == 0x1A)
					{
						csLineOut = "";
						return TSErrorCode.STOP;
					}

					SendData(cSerialPort, "? \r\n");

					return TSErrorCode.OK;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return TSErrorCode.ERROR;
				}
			}

			/// <summary>
			/// Polled after StartReadLavoriFromStation. In state 0 it looks for the protocol line;
			/// after the first end marker it switches to state 10 and returns one job per call.
			/// Each handled line is answered with "? \r\n" so that the instrument sends the next
			/// line.
			/// </summary>
			public TSErrorCode ReadLavoriFromStation(TSCommunicationType cType, SerialPort cSerialPort, ref int nStato, ref string csLineOut, out string csValue)
			{

				csLineOut = "";
				csValue = "";
				if (cType != TSCommunicationType.GEOMAXGSI)
					return TSErrorCode.TYPENOTFOUND;

				try
				{
					int nNumBytes = cSerialPort.BytesToRead;
					byte[] cBuffer = new byte[nNumBytes];
					int nBytes = cSerialPort.Read(cBuffer, 0, nNumBytes);
					if (nBytes == 0)
						return TSErrorCode.NODATA;

					csLineOut = ConvertBytesToString(cBuffer);

					// A chunk counts as an end marker when it is exactly 0x1A plus CRLF, or a bare
					// CRLF.
					string csEndData = (char)0x1A + "\r\n";
					string csEndData1 = "\r\n";
					if (csLineOut == csEndData || csLineOut == csEndData1)
					{
						// In state 0 the first end marker closes the protocol phase and requests
						// the job list. In any other state it ends the listing.
						if (nStato == 0)
						{
							nStato = 10;
							SendData(cSerialPort, "JOB/CONF/LIST\r\n");
							return TSErrorCode.SENDCOMMAND;
						}
						else
						{	
							SendData(cSerialPort, "? \r\n");
							return TSErrorCode.STOP;
						}

					}

					// A bare "?" reply is answered by requesting the format list. SENDCOMMAND
					// tells the caller that a command went out and nothing was parsed.
					if (csLineOut == "?\r\n")
					{
						SendData(cSerialPort, "FORM/CONF/LIST\r\n");
						return TSErrorCode.SENDCOMMAND;
					}

					if (string.IsNullOrEmpty(csLineOut))
					{
						SendData(cSerialPort, "? \r\n");
						return TSErrorCode.NODATA; 
					}

					// Fields are comma-separated: 0 is the code, 1 the value and 3 the
					// description. In state 10, "5,JOB1,x,Rilievo" gives csValue "JOB1" and
					// csLineOut "5 [Rilievo]". In state 0, any code containing "300" (also "1300")
					// returns field 1 as PROTOCOLLO.
					string csLine = csLineOut.Replace("\r\n", "");
					string[] cToks = csLine.Split(',');
					if (cToks.Length >= 1)
					{
						string csDesc = "";
						string csValue2 = "";
						string csCode = cToks[0];
						if (!string.IsNullOrEmpty(csCode))
						{
							if (cToks.Length > 1)
								csValue2 = cToks[1];

							if (cToks.Length > 3)
								csDesc = cToks[3];

							if (nStato == 0 && csCode.Contains("300"))
							{
								csLineOut = csValue2;

								SendData(cSerialPort, "? \r\n");
								return TSErrorCode.PROTOCOLLO;
							}

							if (nStato == 10)
							{
								csValue = csValue2;
								csLineOut = csCode + " [" + csDesc + "]";

								SendData(cSerialPort, "? \r\n");

								return TSErrorCode.OK;
							}
						}
					}

					// A line with an empty code, or one that fits neither state, is acknowledged
					// and reported as NODATA.
					SendData(cSerialPort, "? \r\n");
					return TSErrorCode.NODATA;
				}

				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return TSErrorCode.ERROR;
				}
			}

			#endregion Manage Station

			#region GSI MANAGER

			/// <summary>
			/// Strips leading '0' characters only. "00000014" becomes "14" and "000P1" becomes
			/// "P1"; an all-zero word becomes "", which ConvertToDouble turns into 0.
			/// </summary>
			private string QT_GSI2(string csLinea)
			{
				string cs = csLinea;
				int i0 = 0;

				for (int i = 0; i < csLinea.Length; i++)
				{
					if (csLinea[i] != '0')
						break;

					i0++;
				}

				cs = csLinea.Substring(i0, csLinea.Length - i0);
				return cs;
			}

			/// <summary>
			/// Each word block is 8 + nWordSize characters long including the separating space: 16
			/// for 8-char data, 24 for 16-char data. The token is the block without its last
			/// character; for example, 16-char data with nCount 2 gives Substring(48, 23). A false
			/// result ends the scan in GSI_Parse2.
			/// </summary>
			private bool GSI_GetTok(string csLinea,
						int nCount,
						bool bWord24,
						ref string csTok)
			{
				int nWordSize = 8;

				if (bWord24)
					nWordSize = 16;

				if (nCount * (8 + nWordSize) > csLinea.Length)
					return false;

				if ((nCount * (8 + nWordSize)) + (8 + nWordSize - 1) > csLinea.Length)
					return false;

				csTok = csLinea.Substring(nCount * (nWordSize + 8), 8 + nWordSize - 1);

				return true;
			}

			/// <summary>
			/// Scans the words from the left and stops at the first one whose first two characters
			/// equal csID. If no word matches it returns false and leaves csVal and dVal untouched,
			/// so callers must reset them before the call.
			/// </summary>
			private bool GSI_Parse2(string csLinea,
							string csID,
							bool bWord24,
							ref string csVal,
							ref double dVal)
			{
				string csTok = "";
				int nCount = 0;

				int nWordSize;
				if (bWord24)
					nWordSize = 16;
				else
					nWordSize = 8;

				while (true)
				{
					if (!GSI_GetTok(csLinea, nCount, bWord24, ref csTok))
						return false;
					//
					if (csTok.Length < 2)
						return false;

					// The value is the last nWordSize characters of the token, after the 2-char
					// ID, the 4 info characters and the sign; the sign itself is not part of
					// csVal.
					if (csTok.Substring(0, 2) == csID && csID == "11")
					{
						// Point ID
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "81")
					{
						// Easting
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "71")
					{
						// Comment
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "41")
					{
						// Station ID
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "88")
					{
						// Instrument Height
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						// Lengths and heights are in thousandths: "00001550" gives "1550" and then
						// 1.55.
						dVal = ConvertToDouble(csVal) / 1000.0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "21")
					{
						// Horizontal Angle
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						// Angles are in hundred-thousandths: "10000000" gives 100.0.
						dVal = ConvertToDouble(csVal) / 100000.0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "22")
					{
						// Vertical Angle
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						dVal = ConvertToDouble(csVal) / 100000.0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "31")
					{
						// Slope Distance
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						dVal = ConvertToDouble(csVal) / 1000.0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "87")
					{
						// Target Height
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						dVal = ConvertToDouble(csVal) / 1000.0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "84")
					{
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						dVal = ConvertToDouble(csVal) / 1000.0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "44")
					{
						// Station Height
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						dVal = ConvertToDouble(csVal) / 1000.0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "42")
					{
						// Station ID
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						// Word 42 yields only text; dVal is set to 0 so that the caller still gets
						// a defined number.
						dVal = 0;
						return true;
					}
					else if (csTok.Substring(0, 2) == csID && csID == "41")
					{
						// Station ID
						csTok = csTok.Substring(csTok.Length - nWordSize, nWordSize);
						csVal = QT_GSI2(csTok);
						dVal =  ConvertToDouble(csVal);
						return true;
					}
					
					nCount++;
				}
			}

			#endregion GSI MANAGER

			#region Read Data

			/// <summary>
			/// Only GSI is exported, and always with 16-character words.
			/// </summary>
			public TSErrorCode ExportDataByDataType(TSDataFormat cDataFormat, List<TSObject> cCoordinate, out string csDataOut)
			{
				csDataOut = "";
				if (cDataFormat != TSDataFormat.GSI)
					return TSErrorCode.TYPENOTFOUND;

				csDataOut = ExportGSI(cCoordinate, 16);

				return TSErrorCode.OK;
			}

			/// <summary>
			/// cLibretto is replaced with a new list and filled with stations in the order they
			/// first appear, each holding its observed points. On an exception the error is shown,
			/// ERROR is returned and the list keeps what was built so far.
			/// </summary>
			public TSErrorCode ExtractDataByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSObject> cLibretto, bool bCancelRTCMPoints)
			{
				if (cDataFormat != TSDataFormat.GSI)
					return TSErrorCode.TYPENOTFOUND;

				cLibretto = new List<TSObject>();
				try
				{
					// Convert Text To Strings
					string[] cElementi = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);

					string csLinea = string.Empty;
					string csResult;
					string csID = "";
					string csComment = "";
					string csNomeStazione = "";
					string csNomePunto = ""; ;

					double dHzAngle = 0;
					double dVAngle = 0;
					double dSght = 0;
					double dZenith = 0;
					double dHPrisma = 0;
					double dHStrumento = 0;

					bool bWord24 = false;
					TSStation cStazione = null;

					for (int i = 0; i < cElementi.Length; i++)
					{
						csLinea = cElementi[i];
						// One leading '*' switches to 16-character words, and the mode stays on
						// for all later lines, including lines without '*'.
						if (string.IsNullOrEmpty(csLinea))
							continue;

						// identifico se GSI 8 O GSI 16
						if (csLinea[0] == '*')
							bWord24 = true;

						// Removing '*' lets the word blocks start at position 0, as GSI_GetTok
						// expects.
						csLinea = csLinea.Replace("*", "");
						csLinea = csLinea.Replace("\r\n", "");

						// ID
						if (!GSI_Parse2(csLinea, "11", bWord24, ref csID, ref dHzAngle))
							continue;

						// Angle
						bool bAngle = GSI_Parse2(csLinea, "21", bWord24, ref csComment, ref dHzAngle);

						bool bSght = GSI_Parse2(csLinea, "81", bWord24, ref csComment, ref dSght);

						// A coordinate record (word 81) without a horizontal angle is skipped, and
						// so is the line after it.
						if (bSght && !bAngle)
						{
							i++;
							continue;
						}

						// csResult is reset on every line, so a line without word 71 gives an
						// empty comment.
						csResult = "";
						GSI_Parse2(csLinea, "71", bWord24, ref csResult, ref dSght);
						csResult.Replace("-", "");

						// A line without a horizontal angle is treated as a station record; its
						// point ID becomes the station name.
						if (!bAngle)
						{
							csNomePunto = csID;
							csNomePunto.TrimEnd();

							// If the line has no word 88, dHStrumento keeps its previous value,
							// and it is stored only when a new station is created.
							bAngle = GSI_Parse2(csLinea, "88", bWord24, ref csComment, ref dHStrumento);
							
							// Trovo la stazione e aggiungo il punto
							TSStation cStazioneTmp = FindStazione(cLibretto, csNomePunto);
							if (cStazioneTmp == null)
							{
								cStazione = new TSStation(csNomePunto, csNomeStazione);
								cStazione.HStrumento = dHStrumento;
								cLibretto.Add(cStazione);
							}
							else
								cStazione = cStazioneTmp;

						}
						else
						{
							// Angles
							if (bAngle)
							{
								// Nome del punto rilevato
								csNomePunto = csID;
								csNomePunto.TrimEnd();

								// Se non trovo una stazione me la invento
								if (cStazione == null)
								{
									cStazione = new TSStation("100", csNomeStazione);
									cStazione.HStrumento = dHStrumento;
									cLibretto.Add(cStazione);
								}

								// dati angolari, calcolo angoli e distanze: una parola che manca vale 0, non quella del punto prima
								dVAngle = 0; dSght = 0; dHPrisma = 0;
								GSI_Parse2(csLinea, "22", bWord24, ref csComment, ref dVAngle);
								GSI_Parse2(csLinea, "31", bWord24, ref csComment, ref dSght);
								GSI_Parse2(csLinea, "87", bWord24, ref csComment, ref dHPrisma);
								// If word 88 is missing, the station keeps the instrument height
								// it already had.
								GSI_Parse2(csLinea, "88", bWord24, ref csComment, ref dHStrumento);
								cStazione.HStrumento = dHStrumento;

								// Folds readings above 200 back: 300 becomes 100 and 250 becomes
								// 150.
								if (dVAngle > 200)
									dVAngle = 400 - (dVAngle);

								// The circle is 400 units, so 100 maps to 0 rad (a level sight).
								// Example: dVAngle 90 and dSght 50 give -0.157 rad, dYSght -7.82
								// and dXSght 49.38, so Dislivello is +7.82 and Distanza is 49.38.
								dZenith = ( ( dVAngle - 100.0) / 200.0) * Math.PI;

								double dYSght = dSght * Math.Sin(dZenith);
								double dXSght = dSght * Math.Cos(dZenith);

								TSPoint cPT = new TSPoint();
								{
									cPT.Commento = csResult;
									cPT.Dislivello = -dYSght;
									cPT.HPrisma = dHPrisma;
									cPT.Distanza = dXSght;
									cPT.Angolo = dHzAngle;
									cPT.Nome = csNomePunto;
									cPT.AngZenitale = dVAngle;
									cPT.DistInclinata = dSght;
								}

								cStazione.ListaPunti.Add(cPT);
							}
						}
					}

				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return TSErrorCode.ERROR;
				}

				return TSErrorCode.OK;
			}

			public TSErrorCode ExtractCoordinateByDataType(TSDataFormat cDataFormat, string csDataIn, ref List<TSPoint> cCoordinate)
			{
				// Geomax: nessun formato di sole coordinate
				return TSErrorCode.TYPENOTFOUND;
			}

			#endregion Read Data

			#region Write Data

			/// <summary>
			/// Asks for a job slot, then sends the command sequence, the GSI lines and a closing
			/// 0x1A. Cancelling the dialog returns OK with nothing sent. Exceptions from the port
			/// are not caught here.
			/// </summary>
			public TSErrorCode ExportDataToStation(TSCommunicationType cType, SerialPort cSerialPort, List<TSObject> cCoordinate, string csNomeLav, ref int m_nIdex, ref string csDataCorr)
			{
				if (cType != TSCommunicationType.GEOMAXGSI)
					return TSErrorCode.TYPENOTFOUND;

				using IGParamsDlg cDlgParams = new IGParamsDlg();
				if (cDlgParams.ShowDialog() == DialogResult.Cancel)
					return TSErrorCode.OK;

				// PositionSel is zero-based, so selection 0 targets job slot 1.
				int nPosizioneLav = cDlgParams.PositionSel + 1;
				string csDataIn = ExportGSI(cCoordinate, 16);

				bool bRet = WriteAndWait(cSerialPort, "a");
				if (!bRet)
					return TSErrorCode.ERROR;

				bRet = WriteAndWait(cSerialPort, "c");
				if (!bRet)
					return TSErrorCode.ERROR;

				string csLine = "JOB/ERASE/" + nPosizioneLav.ToString();
				bRet = WriteAndWait(cSerialPort, csLine);
				if (!bRet)
					return TSErrorCode.ERROR;

				csLine = "JOB/SET/" + csNomeLav + "/" + nPosizioneLav.ToString();
				bRet = WriteAndWait(cSerialPort, csLine);
				if (!bRet)
					return TSErrorCode.ERROR;

				bRet = WriteAndWait(cSerialPort, "FORM/SET/0");
				if (!bRet)
					return TSErrorCode.ERROR;


				// Send Coordinate
				csLine = "JOB/SND/COORD/" + nPosizioneLav.ToString();
				bRet = WriteAndWait(cSerialPort, csLine);
				if (!bRet)
					return TSErrorCode.ERROR;

				// ExportGSI ends every line with CRLF, so the split yields a final empty element,
				// which is skipped.
				string[] cRighe = csDataIn.Split(new string[] { "\r\n" }, StringSplitOptions.None);
				foreach (string csRiga in cRighe)
				{
					if (string.IsNullOrEmpty(csRiga))
						continue;

					bRet = WriteAndWait(cSerialPort, csRiga);
					if (!bRet)
						return TSErrorCode.ERROR;
				}

				csLine = '\u001A' + "";
				bRet = WriteAndWait(cSerialPort, csLine);
				if (!bRet)
					return TSErrorCode.ERROR;

				return TSErrorCode.OK;
			}

			/// <summary>
			/// Appends CRLF, writes, and waits a fixed 200 ms; the instrument's reply is never
			/// read.
			/// </summary>
			private bool WriteAndWait(SerialPort cSerialPort, string csData)
			{
				csData += "\r\n";

				byte[] cBuf = ConvertStringToBytes(csData);
				cSerialPort.Write(cBuf, 0, cBuf.Length);

				System.Threading.Thread.Sleep(200);

				return true;
			}

			/// <summary>
			/// Keeps the leftmost nLen characters and left-pads with zeros: ("P1", 16) gives
			/// "00000000000000P1".
			/// </summary>
			private string GSI_FIS(string csInfo, int nLen)
			{
				if (nLen < csInfo.Length)
					csInfo = csInfo.Substring(0, nLen);

				string cs = "";
				int k = nLen - csInfo.Length;
				for (int i = 0; i < k; i++)
					cs += "0";

				csInfo = cs + csInfo;

				return csInfo;
			}

			/// <summary>
			/// Example: (12, 4) gives "0012". Numbers longer than nLen keep their leading digits,
			/// so 12345 gives "1234".
			/// </summary>
			private string GSI_FII(int nValue, int nLen)
			{
				string cs = nValue.ToString();
				return GSI_FIS(cs, nLen);
			}

			/// <summary>
			/// Builds one line per object, numbered from 1, with words 11, 71, 81, 82 and 83, each
			/// ending in CRLF.
			/// </summary>
			private string ExportGSI(List<TSObject> cCoordinate, int nLen)
			{
				string csLine;
				string csLinea = "";
				string csPtID;
				string csID;
				string csX, csY, csZ;
				string csComm;
				string csCoord, csNorth, csEast, csH;

				int k = 0;
				foreach (TSObject cPunto in cCoordinate)
				{
					k++;
					csID = cPunto.Nome;
					// Where '.' is the decimal separator, 12.5 becomes "12.500" and then "12500",
					// which is thousandths as the reader expects.
					csX = Math.Round(cPunto.X, 3).ToString("n3");
					csX = csX.Replace(".", "");

					csY = Math.Round(cPunto.Y, 3).ToString("n3");
					csY = csY.Replace(".", "");

					csZ = Math.Round(cPunto.Z, 3).ToString("n3");
					csZ = csZ.Replace(".", "");

					csComm = cPunto.Commento.ToString();

					csPtID = GSI_FII(k, 4);

					csLine = "11" + csPtID;
					csLine += "+";
					csLine += GSI_FIS(csID, nLen);

					csCoord = "71...." + "+" + GSI_FIS(csComm, nLen);

					// The sign is written separately: "-12500" becomes "012500", padded and
					// written after '-'.
					if (ConvertToDouble(csX) >= 0)
						csNorth = "81..10" + "+" + GSI_FIS(csX, nLen);
					else
					{
						csX = csX.Replace("-", "0");
						csNorth = "81..10" + "-" + GSI_FIS(csX, nLen);
					}

					if (ConvertToDouble(csY) >= 0)
						csEast = "82..10" + "+" + GSI_FIS(csY, nLen);
					else
					{
						csY = csY.Replace("-", "0");
						csEast = "82..10" + "-" + GSI_FIS(csY, nLen);
					}

					if (ConvertToDouble(csZ) >= 0)
						csH = "83..10" + "+" + GSI_FIS(csZ, nLen);
					else
					{
						csZ = csZ.Replace("-", "0");
						csH = "83..10" + "-" + GSI_FIS(csZ, nLen);
					}

					// Only 16-character output gets the '*' prefix that ExtractDataByDataType uses
					// to detect that width.
					if (nLen == 16)
						csLinea += ("*" + csLine + " " + csCoord + " " + csNorth + " " + csEast + " " + csH + "\r\n");
					else
						csLinea += (csLine + " " + csCoord + " " + csNorth + " " + csEast + " " + csH + "\r\n");

				}

				return csLinea;
			}


			#endregion Write Data

			#region Utilities Function

			/// <summary>
			/// Returns the first station whose Nome matches exactly, or null when none matches.
			/// </summary>
			private TSStation FindStazione(List<TSObject> cLibretto, string csStazioneName)
			{

				foreach (TSStation cStazione in cLibretto)
				{
					if (cStazione.Nome == csStazioneName)
						return cStazione;
				}

				return null;
			}

			/// <summary>
			/// Port errors are shown in a message box and not thrown, so the polling methods still
			/// return their own code.
			/// </summary>
			private bool SendData(SerialPort cSerialPort, string csData)
			{
				try
				{
					byte[] cBuf = ConvertStringToBytes(csData);
					cSerialPort.Write(cBuf, 0, cBuf.Length);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				return false;
			}

			/// converte un buffer di byte in stringa
			private string ConvertBytesToString(byte[] cBuf)
			{
				char[] cCh = new char[cBuf.Length];
				for (int i = 0; i < cBuf.Length; i++)
					cCh[i] = (char)cBuf[i];

				string csData = new string(cCh);

				return csData;
			}

			/// <summary>
			/// converte una stringa in byte
			/// </summary>
			public static byte[] ConvertStringToBytes(string cBuf)
			{
				byte[] cBufOut = new byte[cBuf.Length];
				for (int i = 0; i < cBuf.Length; i++)
					cBufOut[i] = (byte)cBuf[i];

				return cBufOut;
			}

			/// <summary>
			/// Commas become dots and parsing uses en-US rules, so "12,5" gives 12.5 on any machine
			/// culture. Unparsable or empty text gives 0.
			/// </summary>
			public static double ConvertToDouble(string csExpression)
			{
				CultureInfo cInfo = new CultureInfo("en-US");
				NumberFormatInfo cNFormat = cInfo.NumberFormat;
				csExpression = csExpression.Replace(',', '.');
				double dVal;
				double.TryParse(Convert.ToString(csExpression), NumberStyles.Any, cNFormat, out dVal);
				return dVal;
			}
			#endregion Utilities
		}
	}
}
