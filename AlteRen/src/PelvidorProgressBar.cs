/*
 * Shows a fixed, centred dialog with a 0–100 progress bar, a percentage label and a cancel button;
 * the bar and label are public so the downloading code can update them. BValid starts true and
 * turns false as soon as the form starts closing, whatever the reason for the close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlteRen
{
    /// <summary>
    /// Finestra di avanzamento dello scaricamento del setup
    /// </summary>
    public class PelvidorProgressBar : Form
    {
        private Label m_lblDescrizione;
        private Button m_btnAnnulla;
        /// <summary> Barra di avanzamento (0-100) </summary>
        public ProgressBar m_cProgBar;
        /// <summary> Percentuale scaricata </summary>
        public Label m_cValue;

        /// <summary> Falso quando l'utente annulla lo scaricamento </summary>
        public bool BValid { get; set; }

        /// <summary> Costruttore </summary>
        public PelvidorProgressBar()
        {
            BValid = true;
            Text = "Aggiornamento";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 120);

            m_lblDescrizione = new Label();
            m_lblDescrizione.Text = "Scaricamento della nuova versione in corso...";
            m_lblDescrizione.SetBounds(12, 12, 356, 20);

            m_cProgBar = new ProgressBar();
            m_cProgBar.Minimum = 0;
            m_cProgBar.Maximum = 100;
            m_cProgBar.SetBounds(12, 40, 300, 23);

            m_cValue = new Label();
            m_cValue.Text = "0%";
            m_cValue.TextAlign = ContentAlignment.MiddleRight;
            m_cValue.SetBounds(316, 40, 52, 23);

            m_btnAnnulla = new Button();
            m_btnAnnulla.Text = "Annulla";
            m_btnAnnulla.SetBounds(293, 80, 75, 26);
            // Both this button and Esc, through CancelButton, only close the form; the
            // cancellation itself is recorded in OnFormClosing.
            m_btnAnnulla.Click += (s, e) => Close();
            CancelButton = m_btnAnnulla;

            Controls.Add(m_lblDescrizione);
            Controls.Add(m_cProgBar);
            Controls.Add(m_cValue);
            Controls.Add(m_btnAnnulla);
        }

        /// <summary> Chiudendo la finestra lo scaricamento viene annullato </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Set before the base call, so it becomes false even if a FormClosing handler then
            // cancels the close, and also when the form is closed by code after the download ends.
            BValid = false;
            base.OnFormClosing(e);
        }
    }
}
