using System.Drawing;
using System.Windows.Forms;

namespace Interfaces
{
    /// <summary>
    /// Base comune dei pannelli mostrati in m_pnlMain della finestra principale.
    /// </summary>
    public class TSBaseUc : UserControl
    {
        public TSBaseUc()
        {
            this.BackColor = Color.White;
            this.Font = new Font("Lucida Sans Unicode", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
        }
    }
}
