/*
 * A wait window with no control box, so the user cannot close it, which leaves closing to the
 * caller. The marquee bar animates without a value, so no progress needs to be reported.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Finestra di attesa con titolo, messaggio e barra continua
    /// </summary>
    public class AnProgressBar2 : Form
    {
        public AnProgressBar2(string csTitolo, string csMessaggio)
        {
            Text = csTitolo;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            ControlBox = false;
            ClientSize = new Size(320, 70);

            Label cLabel = new Label();
            cLabel.Text = csMessaggio;
            cLabel.SetBounds(10, 8, 300, 20);
            ProgressBar cBar = new ProgressBar();
            // Marquee style ignores Value and keeps cycling until the form is closed.
            cBar.Style = ProgressBarStyle.Marquee;
            cBar.SetBounds(10, 36, 300, 20);
            Controls.Add(cLabel);
            Controls.Add(cBar);
        }
    }
}
