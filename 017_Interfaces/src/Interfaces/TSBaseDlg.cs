using System.Drawing;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Base comune delle finestre di dialogo del programma: stesso aspetto della finestra principale,
    /// centrate sulla finestra che le apre, senza ridimensionamento.
    /// </summary>
    public class TSBaseDlg : Form
    {
        public TSBaseDlg()
        {
            this.BackColor = Color.White;
            this.Font = new Font("Lucida Sans Unicode", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
        }
    }
}
