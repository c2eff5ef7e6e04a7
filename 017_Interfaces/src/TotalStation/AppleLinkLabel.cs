/*
 * A LinkLabel that swaps its background colour while the mouse pointer is over it.
 * InitializeComponent hooks MouseEnter and MouseLeave, which set BackColor to BackColorOn and
 * BackColorOff respectively. Both colours are default(Color), that is Color.Empty, until assigned,
 * so leaving the mouse applies the empty colour unless BackColorOff is set.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Interfaces
{
    /// <summary>
    /// Classe che gestisce il componente AppleLinkLabel, il quale ridefinendo il Form Link si comporta come un Panel 
    /// cioè evidenziando il testo in cui è stata ridefinito quando il puntatore del mouse è sla di sopra del Link
    /// </summary>
    public class AppleLinkLabel : LinkLabel
    {
        private System.ComponentModel.IContainer components;

        private Color m_cColorOn;
        private Color m_cColorOff;

        public Color BackColorOn
        {
            get { return this.m_cColorOn; }
            set { this.m_cColorOn = value; }
        }

        public Color BackColorOff
        {
            get
            {
                return this.m_cColorOff;
            }
            set
            {
                this.m_cColorOff = value;
            }
        }

        public AppleLinkLabel()
        {
            this.InitializeComponent();
        }

        public AppleLinkLabel(System.ComponentModel.IContainer container)
        {
            // Registering with the container makes the container dispose this label along with its
            // other components.
            container.Add(this);

            InitializeComponent();
        }

        private void AppleLinkLabel_MouseEnter(object sender, EventArgs e)
        {
            // No explicit redraw is needed, because setting BackColor makes the control repaint
            // itself.
            this.BackColor = this.m_cColorOn;
        }

        private void AppleLinkLabel_MouseLeave(object sender, EventArgs e)
        {
            this.BackColor = this.m_cColorOff;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.MouseLeave += new EventHandler(this.AppleLinkLabel_MouseLeave);
            this.MouseEnter += new EventHandler(this.AppleLinkLabel_MouseEnter);
            this.ResumeLayout(false);
        }
    }
}
