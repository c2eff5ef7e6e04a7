/*
 * Shows the current profile's instrument and serial settings, can fetch a list of jobs from the
 * instrument, and starts or stops a download through the shared Program.SerialPortManager. Load
 * subscribes two handlers to the manager's events. The list button sets IsReadLavori true and asks
 * for the job list; its handler fills m_lvLavori and keeps any LW_300 protocol string. Start sets
 * IsReadLavori false and requests either the selected job or all data. The data handler closes the
 * dialog with OK on LETTURA_COMPLETATA.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace TotalStation
{
	public class TSCommunicationDlg : TSBaseDlg
	{
		#region Members...

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox m_txtMarca;
		private System.Windows.Forms.TextBox m_txtParamComm;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox m_txtTipologia;
		private System.Windows.Forms.Button m_btnCancel;
		private System.Windows.Forms.Button m_btnStart;
		private System.Windows.Forms.Button m_btnStop;
		private System.Windows.Forms.Label m_lblTitle;
		private System.Windows.Forms.OpenFileDialog m_cOpenFileDialog;
		private System.Windows.Forms.Button m_btnElencoLavori;
		private System.Windows.Forms.Panel m_pnlElencoLavori;
		private System.Windows.Forms.ListView m_lvLavori;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.Button m_btnStopLavori;

		/// <summary>
		/// Set from Data when a listing event reports PROTOCOLLO_LW_300_ERRATO. Start refuses an
		/// LW_300 transfer while this is empty. It is never cleared, so a value from an earlier
		/// listing stays.
		/// </summary>
		private string m_csProtocollo = "";

		#endregion

		#region Constructor...

		public TSCommunicationDlg()
		{
			InitializeComponent();
		}

		#endregion

		#region Eventi...

		#region Eventi Dialog...

		//***************************************
		private void m_btnStart_Click(object sender, EventArgs e)
		{
			TSProfile cProfile;
			if (!TSStrumentiMng.GetCurrentProfile(out cProfile)) return;

			// The manager gets the profile before StartListening, since the port settings come
			// from it.
			Program.SerialPortManager.CurrentProfile = cProfile;
			Interfaces.TSCommunicationType type = cProfile.Strumento.CommunicationType;

			string csErr;
			bool bOk;
			if (cProfile.Strumento.IsReadLavori)
			{
				// m_lvLavori has MultiSelect off, so at most one item is selected and index 0 is
				// that item.
				if (m_lvLavori.SelectedItems.Count == 0)
				{
					MessageBox.Show("Attenzione! Nessun lavoro selezionato.");
					return;
				}

				if (type == Interfaces.TSCommunicationType.LW_300 && string.IsNullOrEmpty(m_csProtocollo))
				{
					MessageBox.Show("Attenzione! Protocollo LW_300 mancante.");
					return;
				}

				m_btnStart.Enabled = false;
				m_btnStop.Enabled = true;

				// Tag holds the Value that the listing handler stored when it added the item.
				string nome = m_lvLavori.SelectedItems[0].Tag.ToString();
				// Reset here because the list button leaves it true.
				Program.SerialPortManager.IsReadLavori = false;
				bOk = Program.SerialPortManager.StartListening(out csErr, false);
				if (bOk) Program.SerialPortManager.StartReadDataFromStation(nome, m_csProtocollo);
			}
			else
			{
				Program.SerialPortManager.IsReadLavori = false;
				bOk = Program.SerialPortManager.StartListening(out csErr, false);

				if (bOk) Program.SerialPortManager.StartReadDataFromStation("", "");

				m_btnStart.Enabled = false;
				m_btnStop.Enabled = true;
			}

			// A StartListening failure in either branch shows csErr and puts the buttons back in
			// their idle state.
			if (!bOk)
			{
				MessageBox.Show(csErr);
				m_btnStart.Enabled = true;
				m_btnStop.Enabled = false;
			}
		}

		//***************************************
		private void m_btnStop_Click(object sender, EventArgs e)
		{
			Program.SerialPortManager.StopListening();
			m_btnStart.Enabled = true;
			m_btnStop.Enabled = false;
		}

		//***************************************
		private void TSCommunicationDlg_Load(object sender, EventArgs e)
		{
			TSProfile cProfile;
			if (!TSStrumentiMng.GetCurrentProfile(out cProfile))
			{
				MessageBox.Show("Attenzione nessun profilo corrente selezionato.");
				this.Close();
				return;
			}
			#region cancello serial_in.txt
			try
			{
				// Deletes a leftover serial_in.txt from a previous session. Any I/O error is
				// swallowed so Load carries on.
				string csFile = TSCommon.LocalFolderPath + @"\" + "serial_in.txt";
				if (File.Exists(csFile)) File.Delete(csFile);
			}
			catch { }
			#endregion

			TSStrumento cMarca;
			if (TSStrumentiMng.GetMarca(cProfile.Strumento.CodiceMarca, out cMarca))
			{
				m_txtMarca.Text = cMarca.Nome;
			}
			m_txtTipologia.Text = cProfile.Strumento.Nome;
			TSSerialSettings cSettings = cProfile.SerialSettings;
			// For example, port COM1 at 9600 baud becomes a single line starting "COM1, 9600, "
			// followed by stop bits, parity and data bits.
			string csCommunicationParams = cSettings.PortName + ", " + cSettings.BaudRate + ", " +
							cSettings.StopBits + ", " + cSettings.Parity + ", " + cSettings.DataBits;
			m_txtParamComm.Text = csCommunicationParams;

			// The handler is removed before it is added, so running Load again against the shared
			// manager leaves one subscription, not two.
			Program.SerialPortManager.NewSerialDataLavoriRecieved -= new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataLavoriRecieved);
			Program.SerialPortManager.NewSerialDataLavoriRecieved += new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataLavoriRecieved);

			Program.SerialPortManager.NewSerialDataRecieved -= new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved);
			Program.SerialPortManager.NewSerialDataRecieved += new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved);

			if (!cProfile.Strumento.IsReadLavori)
			{
				m_pnlElencoLavori.Visible = false;
				// Buttons anchored bottom-right move up with the smaller form, so Start and Stop
				// stay visible once the list panel is hidden.
				this.Size = new Size(540, 200);
			}
		}

		//***************************************
		private void m_btnElencoLavori_Click(object sender, EventArgs e)
		{
			// The list is cleared on every request so a new listing does not duplicate earlier
			// entries.
			m_lvLavori.Items.Clear();

			TSProfile cProfile;
			if (!TSStrumentiMng.GetCurrentProfile(out cProfile)) return;

			m_btnElencoLavori.Enabled = false;
			m_btnStopLavori.Enabled = true;

			Program.SerialPortManager.CurrentProfile = cProfile;
			Program.SerialPortManager.IsReadLavori = true;
			string csErr;
			// A StartListening failure shows csErr and puts the list buttons back.
			if (!Program.SerialPortManager.StartListening(out csErr, false))
			{
				MessageBox.Show(csErr);
				m_btnElencoLavori.Enabled = true;
				m_btnStopLavori.Enabled = false;
				return;
			}
			Program.SerialPortManager.StartReadLavoriFromStation();
		}

		void _spManager_NewSerialDataRecieved(object sender, SerialDataEventArgs e)
		{
			// Manager events may arrive off the UI thread. BeginInvoke reposts the same call on
			// the UI thread and returns without waiting.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved),
					new object[] { sender, e });
				return;
			}
			string csData = e.Data;
			string csValue = e.Value;
			Interfaces.TSErrorCode stato = e.Stato;
			// Only the completion status has an effect here; every other status is ignored.
			if (stato == Interfaces.TSErrorCode.LETTURA_COMPLETATA)
			{
				MessageBox.Show("Lavoro Importato con successo!");
				this.DialogResult = DialogResult.OK;
				this.Close();
			}
		}

		void _spManager_NewSerialDataLavoriRecieved(object sender, SerialDataEventArgs e)
		{
			if (this.InvokeRequired)
			{
				this.BeginInvoke(
					new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataLavoriRecieved),
					new object[] { sender, e });
				return;
			}
			string csData = e.Data;
			string csValue = e.Value;
			Interfaces.TSErrorCode stato = e.Stato;
			// When the listing completes, the list button and Start are enabled again.
			if (stato == Interfaces.TSErrorCode.LETTURA_COMPLETATA)
			{
				m_btnElencoLavori.Enabled = true;
				m_btnStopLavori.Enabled = false;
				m_btnStart.Enabled = true;
				m_btnStop.Enabled = false;
			}
			else if (stato == Interfaces.TSErrorCode.PROTOCOLLO_LW_300_ERRATO)
			{
				m_csProtocollo = csData;
			}
			else
			{
				// Any other status counts as one list entry: Data is the visible text and Value
				// goes into Tag for Start. The list sorts ascending.
				ListViewItem curItem = m_lvLavori.Items.Add(csData);
				curItem.Tag = csValue;
			}
		}

		//***************************************
		private void m_btnStopLavori_Click(object sender, EventArgs e)
		{
			// Stops only the listing. The Start and Stop buttons keep whatever state they had.
			Program.SerialPortManager.StopListening();
			m_btnElencoLavori.Enabled = true;
			m_btnStopLavori.Enabled = false;
		}

		//***************************************
		private void TSCommunicationDlg_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (m_btnStop.Enabled || m_btnStopLavori.Enabled)
				Program.SerialPortManager.StopListening();
		}

		#endregion

		#endregion

		#region Designer...

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Program.SerialPortManager.NewSerialDataLavoriRecieved -= new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataLavoriRecieved);
				Program.SerialPortManager.NewSerialDataRecieved -= new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved);
			}
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSCommunicationDlg));
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.m_txtMarca = new System.Windows.Forms.TextBox();
			this.m_txtParamComm = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.m_txtTipologia = new System.Windows.Forms.TextBox();
			this.m_btnCancel = new System.Windows.Forms.Button();
			this.m_btnStart = new System.Windows.Forms.Button();
			this.m_btnStop = new System.Windows.Forms.Button();
			this.m_lblTitle = new System.Windows.Forms.Label();
			this.m_cOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.m_btnElencoLavori = new System.Windows.Forms.Button();
			this.m_pnlElencoLavori = new System.Windows.Forms.Panel();
			this.m_btnStopLavori = new System.Windows.Forms.Button();
			this.m_lvLavori = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.m_pnlElencoLavori.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.DimGray;
			this.label1.Location = new System.Drawing.Point(13, 47);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 13);
			this.label1.TabIndex = 239;
			this.label1.Text = "Marca Strumento";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.DimGray;
			this.label2.Location = new System.Drawing.Point(14, 77);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(50, 13);
			this.label2.TabIndex = 240;
			this.label2.Text = "Tipologia";
			// 
			// m_txtMarca
			// 
			this.m_txtMarca.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
			this.m_txtMarca.Enabled = false;
			this.m_txtMarca.ForeColor = System.Drawing.Color.DimGray;
			this.m_txtMarca.Location = new System.Drawing.Point(149, 44);
			this.m_txtMarca.Name = "m_txtMarca";
			this.m_txtMarca.Size = new System.Drawing.Size(371, 20);
			this.m_txtMarca.TabIndex = 242;
			// 
			// m_txtParamComm
			// 
			this.m_txtParamComm.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
			this.m_txtParamComm.Enabled = false;
			this.m_txtParamComm.ForeColor = System.Drawing.Color.DimGray;
			this.m_txtParamComm.Location = new System.Drawing.Point(149, 103);
			this.m_txtParamComm.Name = "m_txtParamComm";
			this.m_txtParamComm.Size = new System.Drawing.Size(371, 20);
			this.m_txtParamComm.TabIndex = 243;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.ForeColor = System.Drawing.Color.DimGray;
			this.label3.Location = new System.Drawing.Point(14, 106);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(126, 13);
			this.label3.TabIndex = 244;
			this.label3.Text = "Parametri Comunicazione";
			// 
			// m_txtTipologia
			// 
			this.m_txtTipologia.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
			this.m_txtTipologia.Enabled = false;
			this.m_txtTipologia.ForeColor = System.Drawing.Color.DimGray;
			this.m_txtTipologia.Location = new System.Drawing.Point(149, 74);
			this.m_txtTipologia.Name = "m_txtTipologia";
			this.m_txtTipologia.Size = new System.Drawing.Size(371, 20);
			this.m_txtTipologia.TabIndex = 245;
			// 
			// m_btnCancel
			// 
			this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btnCancel.Location = new System.Drawing.Point(445, 368);
			this.m_btnCancel.Name = "m_btnCancel";
			this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
			this.m_btnCancel.TabIndex = 246;
			this.m_btnCancel.Text = "Chiudi";
			this.m_btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_btnStart
			// 
			this.m_btnStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnStart.Image = ((System.Drawing.Image)(resources.GetObject("m_btnStart.Image")));
			this.m_btnStart.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnStart.Location = new System.Drawing.Point(283, 368);
			this.m_btnStart.Name = "m_btnStart";
			this.m_btnStart.Size = new System.Drawing.Size(75, 23);
			this.m_btnStart.TabIndex = 248;
			this.m_btnStart.Text = "Start";
			this.m_btnStart.UseVisualStyleBackColor = true;
			this.m_btnStart.Click += new System.EventHandler(this.m_btnStart_Click);
			// 
			// m_btnStop
			// 
			this.m_btnStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnStop.Enabled = false;
			this.m_btnStop.Image = ((System.Drawing.Image)(resources.GetObject("m_btnStop.Image")));
			this.m_btnStop.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnStop.Location = new System.Drawing.Point(364, 368);
			this.m_btnStop.Name = "m_btnStop";
			this.m_btnStop.Size = new System.Drawing.Size(75, 23);
			this.m_btnStop.TabIndex = 247;
			this.m_btnStop.Text = "Stop";
			this.m_btnStop.UseVisualStyleBackColor = true;
			this.m_btnStop.Click += new System.EventHandler(this.m_btnStop_Click);
			// 
			// m_lblTitle
			// 
			this.m_lblTitle.AutoSize = true;
			this.m_lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.75F);
			this.m_lblTitle.ForeColor = System.Drawing.Color.DimGray;
			this.m_lblTitle.Location = new System.Drawing.Point(12, 9);
			this.m_lblTitle.Name = "m_lblTitle";
			this.m_lblTitle.Size = new System.Drawing.Size(119, 20);
			this.m_lblTitle.TabIndex = 250;
			this.m_lblTitle.Text = "Ricezione Dati";
			// 
			// m_btnElencoLavori
			// 
			this.m_btnElencoLavori.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnElencoLavori.Location = new System.Drawing.Point(326, 3);
			this.m_btnElencoLavori.Name = "m_btnElencoLavori";
			this.m_btnElencoLavori.Size = new System.Drawing.Size(108, 23);
			this.m_btnElencoLavori.TabIndex = 252;
			this.m_btnElencoLavori.Text = "Elenco Lavori >>";
			this.m_btnElencoLavori.UseVisualStyleBackColor = true;
			this.m_btnElencoLavori.Click += new System.EventHandler(this.m_btnElencoLavori_Click);
			// 
			// m_pnlElencoLavori
			// 
			this.m_pnlElencoLavori.Controls.Add(this.m_btnStopLavori);
			this.m_pnlElencoLavori.Controls.Add(this.m_lvLavori);
			this.m_pnlElencoLavori.Controls.Add(this.m_btnElencoLavori);
			this.m_pnlElencoLavori.Location = new System.Drawing.Point(5, 129);
			this.m_pnlElencoLavori.Name = "m_pnlElencoLavori";
			this.m_pnlElencoLavori.Size = new System.Drawing.Size(524, 227);
			this.m_pnlElencoLavori.TabIndex = 253;
			// 
			// m_btnStopLavori
			// 
			this.m_btnStopLavori.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_btnStopLavori.Enabled = false;
			this.m_btnStopLavori.Image = ((System.Drawing.Image)(resources.GetObject("m_btnStopLavori.Image")));
			this.m_btnStopLavori.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.m_btnStopLavori.Location = new System.Drawing.Point(440, 3);
			this.m_btnStopLavori.Name = "m_btnStopLavori";
			this.m_btnStopLavori.Size = new System.Drawing.Size(75, 23);
			this.m_btnStopLavori.TabIndex = 254;
			this.m_btnStopLavori.Text = "Stop";
			this.m_btnStopLavori.UseVisualStyleBackColor = true;
			this.m_btnStopLavori.Click += new System.EventHandler(this.m_btnStopLavori_Click);
			// 
			// m_lvLavori
			// 
			this.m_lvLavori.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
			this.m_lvLavori.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeader1});
			this.m_lvLavori.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.m_lvLavori.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(75)))), ((int)(((byte)(75)))));
			this.m_lvLavori.FullRowSelect = true;
			this.m_lvLavori.GridLines = true;
			this.m_lvLavori.HideSelection = false;
			this.m_lvLavori.Location = new System.Drawing.Point(11, 32);
			this.m_lvLavori.MultiSelect = false;
			this.m_lvLavori.Name = "m_lvLavori";
			this.m_lvLavori.Size = new System.Drawing.Size(504, 192);
			this.m_lvLavori.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.m_lvLavori.TabIndex = 254;
			this.m_lvLavori.UseCompatibleStateImageBehavior = false;
			this.m_lvLavori.View = System.Windows.Forms.View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Nome Lavoro";
			this.columnHeader1.Width = 467;
			// 
			// TSCommunicationDlg
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(534, 403);
			this.Controls.Add(this.m_pnlElencoLavori);
			this.Controls.Add(this.m_lblTitle);
			this.Controls.Add(this.m_btnStart);
			this.Controls.Add(this.m_btnStop);
			this.Controls.Add(this.m_btnCancel);
			this.Controls.Add(this.m_txtTipologia);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.m_txtParamComm);
			this.Controls.Add(this.m_txtMarca);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.label2);
			this.Name = "TSCommunicationDlg";
			this.Text = "Scarica dati dalla Stazione totale";
			this.Load += new System.EventHandler(this.TSCommunicationDlg_Load);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TSCommunicationDlg_FormClosed);
			this.m_pnlElencoLavori.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
