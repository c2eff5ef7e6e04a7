/*
 * Edits a latitude/longitude pair as degree-minute-second text. The constructor fills both fields
 * by converting decimal degrees with TSConvertAngle.DegToDms. OK runs Conferma, which checks each
 * field with TSConvertAngle.IsDeg, and only a passing check sets DialogResult and closes the modal
 * form. The caller gets the edited text back, not numbers.
 */
using System.Drawing;
using System.Windows.Forms;
using Interfaces;

namespace Melbelix
{
    /// <summary>
    /// Modifica a mano della latitudine e longitudine di un punto: riceve i gradi decimali e
    /// restituisce il testo in gradi, primi e secondi
    /// </summary>
    public class AnLatLongEditDlg : Form
    {
        private TextBox m_txtLatitudine = new TextBox();
        private TextBox m_txtLongitudine = new TextBox();

        public AnLatLongEditDlg(double dLatitudine, double dLongitudine)
        {
            Text = "Coordinate WGS84";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(280, 110);

            Label cLat = new Label();
            cLat.Text = "Latitudine:";
            cLat.SetBounds(10, 12, 80, 20);
            m_txtLatitudine.Name = "m_txtLatitudine";
            m_txtLatitudine.Text = TSConvertAngle.DegToDms(dLatitudine);
            m_txtLatitudine.SetBounds(95, 10, 175, 20);
            Label cLong = new Label();
            cLong.Text = "Longitudine:";
            cLong.SetBounds(10, 42, 80, 20);
            m_txtLongitudine.Name = "m_txtLongitudine";
            m_txtLongitudine.Text = TSConvertAngle.DegToDms(dLongitudine);
            m_txtLongitudine.SetBounds(95, 40, 175, 20);
            Button cOk = new Button();
            cOk.Text = "OK";
            cOk.SetBounds(110, 75, 75, 23);
            // OK has no DialogResult of its own, unlike Annulla, so pressing it or Enter
            // (AcceptButton) leaves the form open until Conferma sets one.
            cOk.Click += delegate { Conferma(); };
            Button cAnnulla = new Button();
            cAnnulla.Text = "Annulla";
            cAnnulla.DialogResult = DialogResult.Cancel;
            cAnnulla.SetBounds(195, 75, 75, 23);
            Controls.AddRange(new Control[] { cLat, m_txtLatitudine, cLong, m_txtLongitudine, cOk, cAnnulla });
            AcceptButton = cOk;
            CancelButton = cAnnulla;
        }

        /// <summary>
        /// Both properties return the text as edited, still in the DMS form shown, without
        /// converting it back to decimal degrees.
        /// </summary>
        public string Latitudine { get { return m_txtLatitudine.Text; } }
        public string Longitudine { get { return m_txtLongitudine.Text; } }

        /// <summary>Chiude con OK solo se entrambi i campi sono angoli validi</summary>
        private void Conferma()
        {
            // Latitude is checked first. The first invalid field shows a warning, receives the
            // focus, and keeps the dialog open.
            if (!TSConvertAngle.IsDeg(m_txtLatitudine.Text))
            {
                AnUtil.AnpMessageWarning("Attenzione campo latitudine non corretto");
                m_txtLatitudine.Focus();
                return;
            }
            if (!TSConvertAngle.IsDeg(m_txtLongitudine.Text))
            {
                AnUtil.AnpMessageWarning("Attenzione campo longitudine non corretto");
                m_txtLongitudine.Focus();
                return;
            }
            DialogResult = DialogResult.OK;
        }
    }
}
