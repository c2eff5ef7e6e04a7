/*
 * Shows received serial text as one list row per line, filled either all at once by Initialize or
 * piece by piece from the serial port manager's data event, and lets the user save the rows to a
 * text file or open other views and exports. The constructor subscribes each new instance to that
 * event, and the handler moves itself onto the UI thread before it touches the list. Load shows
 * the two export links only when Program.IsMelbelix is set.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Interfaces
{
    public partial class TSFileUc : TSBaseUc
    {
        public TSFileUc()
        {
            InitializeComponent();

            Program.SerialPortManager.NewSerialDataRecieved += new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved);
        }

        private void TSFileUc_Load(object sender, EventArgs e)
        {
            if (!Program.IsMelbelix)
            {
                m_linkExportMelbelix.Visible = false;
                m_linkExportCoord.Visible = false;
            }
            else
            {
                m_linkExportMelbelix.Visible = true;
                m_linkExportCoord.Visible = true;
            }
        }

        // Inizializza i dati
        public void Initialize(string csData)
        {
            m_lbData.Items.Clear();
            // Splits only on CRLF, so a lone CR or LF stays inside a row; empty pieces are
            // dropped, e.g. "a\r\n\r\nb\r\n" gives the rows "a" and "b".
            foreach (string m in csData.Split(new string[] { "\r\n" }, StringSplitOptions.None))
            {
                if(!string.IsNullOrEmpty(m))
                    m_lbData.Items.Add(m);
            }
        }

        // Evento di nuova stringa ricevuta
        private void _spManager_NewSerialDataRecieved(object sender, SerialDataEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // Queues the same handler on the thread that owns the control and returns, so the
                // list is changed only there.
                this.BeginInvoke(new EventHandler<SerialDataEventArgs>(_spManager_NewSerialDataRecieved), new object[] { sender, e });
                return;
            }

            if (string.IsNullOrEmpty(e.Data)) return;

            bool isNewLine = false;
            if (e.Data.Contains("\r") || e.Data.Contains("\n")) 
                isNewLine = true;

            // Turns CRLF and lone CR into LF before splitting: "ab\r\ncd" gives ["ab","cd"], and
            // "ab\r\n" gives ["ab",""].
            string[] lines = e.Data.Replace("\r\n", "\n").Replace("\r", "\n").Split('\n');
            string data = lines[0];
            
            // A chunk can end mid-line, so its first piece continues the last row.
            if (m_lbData.Items.Count > 0)
                m_lbData.Items[m_lbData.Items.Count - 1].Text += data;
            else
                m_lbData.Items.Add(data);

            // Later pieces add rows, except that an empty last row is filled in place. Rows ["x"]
            // plus chunk "y\n" give ["xy",""]; a following "z" then makes the last row "z".
            if (isNewLine)
                for (int i = 1; i < lines.Length; i++)
                    if (m_lbData.Items[m_lbData.Items.Count - 1].Text.Length == 0)
                        m_lbData.Items[m_lbData.Items.Count - 1].Text = lines[i];
                    else
                        m_lbData.Items.Add(lines[i]);
        }

        // Salva il file testo delle ricezioni
        private void m_linkSaveFile_Click(object sender, EventArgs e)
        {
            if (m_lbData.Items.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgNoDataFound);
                return;
            }

            if (saveFileDialog1.ShowDialog(this) == DialogResult.Cancel)
                return;

            string csFilePath = saveFileDialog1.FileName;
            try
            {
                using StreamWriter outFile = new StreamWriter(csFilePath);

                foreach (ListViewItem lvItem in m_lbData.Items)
                    outFile.WriteLine(lvItem.Text);

                outFile.Flush();
                outFile.Close();
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgFileSaveSuccess);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgErrorSaveFile + "\n" + ex.Message);
            }
        }

        private void m_linkLibretto_Click(object sender, EventArgs e)
        {
            Program.MainFrm.ViewLibretto(true, 0);
        }

        private void m_linkGrafica_Click(object sender, EventArgs e)
        {
            Program.MainFrm.ViewGrafica();
        }

        private void m_linkExportMelbelix_Click(object sender, EventArgs e)
        {
            Program.ExportLibrettoInMelbelix();
        }

        private void m_linkExportCoord_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Program.ExportCoordinateInMelbelix();
        }

        private void m_linkCoord_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Same call as the libretto link, but with 1 as the second argument.
            Program.MainFrm.ViewLibretto(true, 1);
        }
    }
}
