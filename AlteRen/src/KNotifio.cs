using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlteRen
{
    /// <summary>
    /// Finestrella di notifica che compare in basso a destra dello schermo e si chiude da sola
    /// </summary>
    public class KNotifio : Form
    {
        private Label m_lblTitolo;
        private Button m_btnChiudi;
        private Timer m_cTimer;
        /// <summary> Testo della notifica (cliccabile quando propone l'aggiornamento) </summary>
        public Label txtMessage;

        /// <summary> Accesso al server con credenziali </summary>
        public bool BCredenziali { get; set; }
        /// <summary> Utente per il server </summary>
        public string CsLogin { get; set; }
        /// <summary> Password per il server </summary>
        public string CsPsw { get; set; }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="csTitolo">titolo (vuoto = "Aggiornamento automatico")</param>
        /// <param name="nMargine">distanza in pixel dal bordo dell'area di lavoro</param>
        /// <param name="nDurata">millisecondi dopo i quali la notifica si chiude</param>
        public KNotifio(string csTitolo, int nMargine, int nDurata)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.WhiteSmoke;
            Size = new Size(320, 110);
            Text = string.IsNullOrEmpty(csTitolo) ? "Aggiornamento automatico" : csTitolo;

            m_lblTitolo = new Label();
            m_lblTitolo.Text = Text;
            m_lblTitolo.Font = new Font(Font, FontStyle.Bold);
            m_lblTitolo.SetBounds(10, 8, 270, 20);

            m_btnChiudi = new Button();
            m_btnChiudi.Text = "X";
            m_btnChiudi.FlatStyle = FlatStyle.Flat;
            m_btnChiudi.SetBounds(288, 5, 26, 24);
            m_btnChiudi.Click += (s, e) => Close();

            txtMessage = new Label();
            txtMessage.SetBounds(10, 34, 300, 66);
            txtMessage.ForeColor = Color.Navy;

            Controls.Add(m_lblTitolo);
            Controls.Add(m_btnChiudi);
            Controls.Add(txtMessage);

            Rectangle rcArea = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(rcArea.Right - Width - nMargine, rcArea.Bottom - Height - nMargine);

            m_cTimer = new Timer();
            m_cTimer.Interval = Math.Max(1, nDurata);
            m_cTimer.Tick += (s, e) => Close();
        }

        /// <summary> La notifica non toglie il fuoco alla finestra attiva </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            m_cTimer.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_cTimer.Stop();
            m_cTimer.Dispose();
            base.OnFormClosed(e);
        }
    }
}
