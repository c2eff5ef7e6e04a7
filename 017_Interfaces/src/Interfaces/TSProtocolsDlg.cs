/*
 * Lets the user pick one protocol line from a list box and exposes the chosen line's position
 * through PositionSel. The constructor fills the list and preselects the first entry; OK or a
 * double-click parses the selected line and closes the dialog with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Scelta del protocollo letto dallo strumento (righe "nome,posizione" di
    /// TSSerialPortManager.GetProtocolsList()); PositionSel e' la posizione della riga scelta.
    /// </summary>
    public partial class TSProtocolsDlg : TSBaseDlg
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox m_lstProtocolli;
        private System.Windows.Forms.Button m_btnOk;
        private System.Windows.Forms.Button m_btnCancel;

        /// <summary>
        /// Stays empty unless OK succeeds, so callers should read it only after DialogResult.OK.
        /// </summary>
        private string m_csPositionSel = "";

        /// <summary>Posizione del protocollo scelto (secondo campo della riga, o la riga intera)</summary>
        public string PositionSel
        {
            get { return m_csPositionSel; }
        }

        public TSProtocolsDlg(List<string> cProtocolli)
            : base()
        {
            InitializeComponent();

            foreach (string csProtocollo in cProtocolli)
            {
                m_lstProtocolli.Items.Add(csProtocollo);
            }
            // Preselecting only when items exist avoids setting SelectedIndex on an empty list.
            if (m_lstProtocolli.Items.Count > 0)
            {
                m_lstProtocolli.SelectedIndex = 0;
            }
        }

        private void m_btnOk_Click(object sender, EventArgs e)
        {
            if (m_lstProtocolli.SelectedItem == null)
            {
                MessageBox.Show("Attenzione! Nessun protocollo selezionato.");
                return;
            }

            // For "ABC,3" the second field gives "3"; a line without a comma, such as "ABC", is
            // kept whole; surrounding spaces are trimmed in both cases.
            string[] arCampi = m_lstProtocolli.SelectedItem.ToString().Split(',');
            m_csPositionSel = (arCampi.Length > 1 ? arCampi[1] : arCampi[0]).Trim();

            DialogResult = DialogResult.OK;
            Close();
        }

        private void m_lstProtocolli_DoubleClick(object sender, EventArgs e)
        {
            m_btnOk_Click(sender, e);
        }
    }
}
