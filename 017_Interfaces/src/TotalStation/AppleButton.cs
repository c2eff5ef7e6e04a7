/*
 * PictureBox that acts as a hover button, showing ImageOn while the mouse is over it and ImageOff
 * after the mouse leaves.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Interfaces
{
    public class AppleButton : PictureBox
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Attaches the enter and leave handlers that swap the two images.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            this.MouseLeave += AppleButton_MouseLeave;
            this.MouseEnter += AppleButton_MouseEnter;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        private Bitmap m_cImageOn;
        public Bitmap ImageOn { get { return m_cImageOn; } set { m_cImageOn = value; } }
        private Bitmap m_cImageOff;
        public Bitmap ImageOff { get { return m_cImageOff; } set { m_cImageOff = value; } }

        public AppleButton()
        {
            InitializeComponent();
        }

        public AppleButton(Bitmap cImageOff, Bitmap cImageOn)
        {
            // Starts with the off image, which is the resting state.
            m_cImageOff = cImageOff;
            m_cImageOn = cImageOn;
            this.Image = cImageOff;            
            InitializeComponent();
        }

        public AppleButton(IContainer container)
        {
            // Registering with the container lets the container dispose the control along with the
            // form.
            container.Add(this);
            InitializeComponent();
        }

        private void AppleButton_MouseEnter(object sender, EventArgs e)
        {
            // A null ImageOn leaves the control blank while the mouse is over it.
            this.Image = m_cImageOn;
        }

        private void AppleButton_MouseLeave(object sender, EventArgs e)
        {
            this.Image = m_cImageOff;
        }
    }
}
