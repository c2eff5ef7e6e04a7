/*
 * A Panel that paints its background as a vertical gradient from ColorA at the top to ColorB at
 * the bottom, then a border. Each property setter calls Invalidate, so a change repaints at once.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Melbelix
{
    /// <summary>
    /// Pannello con sfondo sfumato verticale da ColorA a ColorB e bordo colorato
    /// </summary>
    public class GradientPanel : Panel
    {
        private Color m_cColorA = Color.White;
        private Color m_cColorB = Color.White;
        private Color m_cBorderColor = Color.DarkGray;
        private int m_nBorderWidth = 1;

        public GradientPanel()
        {
            // ResizeRedraw repaints everything on resize, since the gradient spans the full
            // height, and double buffering avoids flicker.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public Color ColorA { get { return m_cColorA; } set { m_cColorA = value; Invalidate(); } }
        public Color ColorB { get { return m_cColorB; } set { m_cColorB = value; Invalidate(); } }
        public Color BorderColor { get { return m_cBorderColor; } set { m_cBorderColor = value; Invalidate(); } }
        public int BorderWidth { get { return m_nBorderWidth; } set { m_nBorderWidth = value; Invalidate(); } }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Rectangle cRect = ClientRectangle;
            // A zero width or height would give the brush an empty rectangle, so painting stops
            // there.
            if (cRect.Width <= 0 || cRect.Height <= 0) return;
            using (LinearGradientBrush cBrush = new LinearGradientBrush(cRect, m_cColorA, m_cColorB, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(cBrush, cRect);
            // A width of 0 or less draws no border. The rectangle is one pixel smaller because
            // DrawRectangle covers width plus one pixels.
            if (m_nBorderWidth > 0)
                using (Pen cPen = new Pen(m_cBorderColor, m_nBorderWidth))
                    e.Graphics.DrawRectangle(cPen, 0, 0, cRect.Width - 1, cRect.Height - 1);
        }
    }
}
