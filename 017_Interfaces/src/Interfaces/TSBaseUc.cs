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

        /// <summary>
        /// Collegamento del pannello con i colori dei collegamenti del menu principale
        /// </summary>
        protected static AppleLinkLabel NewLink(string csName, string csText, Point cLocation, int nWidth, int nTabIndex)
        {
            AppleLinkLabel cLink = new AppleLinkLabel();
            cLink.BackColorOff = Color.White;
            cLink.BackColorOn = Color.FromArgb(214, 229, 242);
            cLink.LinkBehavior = LinkBehavior.NeverUnderline;
            cLink.LinkColor = Color.FromArgb(0, 118, 177);
            cLink.Location = cLocation;
            cLink.Name = csName;
            cLink.Size = new Size(nWidth, 20);
            cLink.TabIndex = nTabIndex;
            cLink.Text = csText;
            cLink.TextAlign = ContentAlignment.MiddleLeft;
            return cLink;
        }
    }
}
