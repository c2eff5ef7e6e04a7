/*
 * A modal dialog that asks for a place name. OK and Annulla close it through their DialogResult,
 * and AcceptButton and CancelButton map Enter and Escape to them. The caller reads Localita after
 * ShowDialog returns OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Richiesta del nome della località da cercare in Google Earth
    /// </summary>
    public class AnGeLocalitaDlg : Form
    {
        private TextBox m_txtLocalita = new TextBox();

        public AnGeLocalitaDlg()
        {
            Text = "Cerca località";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(320, 80);

            Label cLabel = new Label();
            cLabel.Text = "Località:";
            cLabel.SetBounds(10, 12, 60, 20);
            m_txtLocalita.Name = "m_txtLocalita";
            m_txtLocalita.SetBounds(75, 10, 235, 20);
            Button cOk = new Button();
            cOk.Text = "OK";
            cOk.DialogResult = DialogResult.OK;
            cOk.SetBounds(150, 45, 75, 23);
            Button cAnnulla = new Button();
            cAnnulla.Text = "Annulla";
            cAnnulla.DialogResult = DialogResult.Cancel;
            cAnnulla.SetBounds(235, 45, 75, 23);
            Controls.AddRange(new Control[] { cLabel, m_txtLocalita, cOk, cAnnulla });
            AcceptButton = cOk;
            CancelButton = cAnnulla;
        }

        public string Localita
        {
            // Returns the text exactly as typed, which may be empty, since the dialog does no
            // validation.
            get { return m_txtLocalita.Text; }
        }
    }
}
