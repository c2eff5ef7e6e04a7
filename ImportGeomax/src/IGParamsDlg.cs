/*
 * A fixed-size modal dialog that lets the user pick a job position from 1 to 99 and hands it back
 * zero-based. OK and Annulla set the dialog result, and Enter and Esc trigger them through
 * AcceptButton and CancelButton.
 */
using System;
using System.Windows.Forms;

namespace ImportGeomax
{
	/// <summary>
	/// Dialog per la scelta della posizione del lavoro nella memoria dello strumento (invio coordinate)
	/// </summary>
	public class IGParamsDlg : Form
	{
		private NumericUpDown m_numPosizione;
		private Button m_btnOk;
		private Button m_btnAnnulla;

		/// Posizione scelta, a partire da 0
		public int PositionSel
		{
			// The spinner is bounded to 1..99, so this returns 0..98: a choice of 3 gives 2.
			get { return (int)m_numPosizione.Value - 1; }
		}

		public IGParamsDlg()
		{
			Text = "Invio coordinate";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MaximizeBox = false;
			MinimizeBox = false;
			ClientSize = new System.Drawing.Size(260, 90);

			Label lblPosizione = new Label() { Text = "Posizione del lavoro:", Left = 10, Top = 14, Width = 130 };
			m_numPosizione = new NumericUpDown() { Left = 150, Top = 10, Width = 90, Minimum = 1, Maximum = 99, Value = 1 };
			m_btnOk = new Button() { Text = "OK", Left = 80, Top = 52, Width = 75, DialogResult = DialogResult.OK };
			m_btnAnnulla = new Button() { Text = "Annulla", Left = 165, Top = 52, Width = 75, DialogResult = DialogResult.Cancel };

			Controls.AddRange(new Control[] { lblPosizione, m_numPosizione, m_btnOk, m_btnAnnulla });
			AcceptButton = m_btnOk;
			CancelButton = m_btnAnnulla;
		}
	}
}
