/*
 * Edits a TSRiga9 object in a modal-style dialog. The constructor copies the object's values into
 * text boxes and combo boxes. The OK handler validates and normalizes them and writes them back in
 * one SetRiga9 call; Cancel leaves the object untouched. The two type combos are linked: picking
 * the first combo's entry with an empty code enables the second, detailed list, and any other pick
 * clears and disables it. DialogResult tells the opener which button closed the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Interfaces
{
   public partial class TSRiga9Dlg : TSBaseDlg
    {

       /// <summary>
       /// The object being edited; the OK handler writes to it and reads its Version.
       /// </summary>
       private TSRiga9 m_cRiga9;
       /// <summary>
       /// List bound as the first type combo's DataSource, filled once by LoadTipoAgg.
       /// </summary>
       List<TSData> m_cTipoAgg;
       
       /// <summary>
       /// Released by the Dispose override in the designer part when it is non-null.
       /// </summary>
       private System.ComponentModel.IContainer components;
       private System.Windows.Forms.Button m_btnOk;
       private System.Windows.Forms.Button m_btnCancel;
       private System.Windows.Forms.GroupBox groupBox3;
       private System.Windows.Forms.TextBox m_txtEstMedia;
       private System.Windows.Forms.Label label1;
       private System.Windows.Forms.TextBox m_txtQuota;
       private System.Windows.Forms.Label label8;
       private System.Windows.Forms.GroupBox groupBox1;
       private System.Windows.Forms.Label label2;
       private System.Windows.Forms.Label label3;
       private System.Windows.Forms.GroupBox groupBox2;
       private System.Windows.Forms.TextBox m_txtNota;
       private System.Windows.Forms.Label label6;
       private System.Windows.Forms.Label label4;
       private System.Windows.Forms.Label label5;
       private System.Windows.Forms.ComboBox m_cmbTipoAttAgg;
       private System.Windows.Forms.ComboBox m_cmbTipoAgg;        
       private System.Windows.Forms.ComboBox m_cmbPrecAng;
        private System.Windows.Forms.ComboBox m_cmbPrecLine;

        /// <summary>
        /// The order of the steps below matters. The first combo gets its data and selection before
        /// the second combo is filled.
        /// </summary>
        public TSRiga9Dlg(ref TSRiga9 cRiga9)
            : base()
        {
            InitializeComponent();

            m_cRiga9        = cRiga9;
            m_txtQuota.Text = cRiga9.Quota;
            m_txtEstMedia.Text = cRiga9.EstMedia;

            // An empty note shows the text "Nota:". Otherwise every "Nota:" in the stored note is
            // removed, so the box shows only the user's text, and the OK handler adds the prefix
            // again.
            String sNota = cRiga9.Note;
            if (String.IsNullOrEmpty(sNota))
                sNota = "Nota:";
            else
                sNota = sNota.Replace("Nota:", "");
            m_txtNota.Text = sNota; 
           

            // Both combos are DropDownList. Setting Text selects a matching item from the designer
            // lists: "100" or "20" for angular precision, "10" or "100" for linear precision. A
            // stored value outside those lists finds no item.
            m_cmbPrecAng.Text = cRiga9.PrecAng;
            m_cmbPrecLine.Text = cRiga9.PrecLin;


            LoadTipoAgg(out m_cTipoAgg);
            m_cmbTipoAgg.DisplayMember = "Name";
            m_cmbTipoAgg.ValueMember = "Value";
            // Binding the data source raises SelectedIndexChanged before the second combo has
            // items. That handler can therefore disable the second combo or clear its index while
            // it is still empty.
            m_cmbTipoAgg.DataSource = m_cTipoAgg;
            // Selects the entry whose Value equals the stored TipoAgg. Selecting the empty-code
            // entry enables the second combo through the handler.
            m_cmbTipoAgg.SelectedValue = cRiga9.TipoAgg;

            List<TSData> oListTipoAtti;
            LoadElencoTipoAttiAgg(out oListTipoAtti);
            m_cmbTipoAttAgg.DataSource = oListTipoAtti;
            m_cmbTipoAttAgg.DisplayMember = "Name";
            m_cmbTipoAttAgg.ValueMember = "Value";
            // The stored detail type is applied only when it is non-empty; otherwise the combo
            // keeps the selection it got from binding.
            if(!String.IsNullOrEmpty(cRiga9.TipoAttoAgg))
                m_cmbTipoAttAgg.SelectedValue = cRiga9.TipoAttoAgg;

            // Overrides the copy made earlier, so an object without EstMedia opens with "0.00".
            // The required-field check in the OK handler then trips only if the user clears the
            // box.
            if (String.IsNullOrEmpty(cRiga9.EstMedia))
                m_txtEstMedia.Text="0.00";
         }

       


        private void m_btnOk_Click(Object sender, EventArgs e)
        {
            String sQuota = m_txtQuota.Text;
            String sPreline = m_cmbPrecLine.Text;
            String sPrecAng = m_cmbPrecAng.Text;
            String sEstMedia = m_txtEstMedia.Text;
            String sTipoAgg = "";
            // A combo with no selection (index -1) has a null SelectedValue, which becomes an
            // empty string here.
            if (m_cmbTipoAgg.SelectedValue != null)
                sTipoAgg = m_cmbTipoAgg.SelectedValue.ToString();
            String sTipoAttAgg = "";
            if (m_cmbTipoAttAgg.SelectedValue != null)
                sTipoAttAgg = m_cmbTipoAttAgg.SelectedValue.ToString();
            String sNote = m_txtNota.Text;

            // An empty Quota is accepted and stored as "***", unlike EstMedia, which blocks
            // saving.
            if (String.IsNullOrEmpty(sQuota))
                sQuota = "***";
            if (String.IsNullOrEmpty(sEstMedia))
            {
                MessageBox.Show("Attenzione! Il campo Est Media è obbligatorio.");
                return;
            }
            // An empty first type means the user picked the empty-code entry. The detail type must
            // then supply the value, or saving stops with a message.
            if (String.IsNullOrEmpty(sTipoAgg))
            {
                if (String.IsNullOrEmpty(sTipoAttAgg))
                {
                    MessageBox.Show("Attenzione! Selezionare la tipologia dell'Atto d'aggiornamento.");
                    return;
                }
                else
                {
                    // The detail code replaces the main type. The detail's display text is stored
                    // separately as "DettaglioTipoAgg=<text>".
                    sTipoAgg = sTipoAttAgg;
                    sTipoAttAgg = "DettaglioTipoAgg=" + m_cmbTipoAttAgg.Text;
                    // Collapses the variant codes to their family. For example, "16b" becomes "16"
                    // and "13b" becomes "13", and a plain "16" is unchanged. Codes with other
                    // prefixes, such as "14b", pass through as they are.
                    if (sTipoAgg.StartsWith("16"))
                        sTipoAgg = "16";
                    else if (sTipoAgg.StartsWith("13"))
                        sTipoAgg = "13";
                }
            }
            // Keeps the object's existing version and uses the fixed default string only when it
            // is empty.
            String sVersion = m_cRiga9.Version;
            if (String.IsNullOrEmpty(sVersion))
                sVersion = "10.00-G,APAG 1.13";

            // Normalizes the note so it carries exactly one prefix. For example, "Nota:   abc"
            // becomes "abc" and then "Nota: abc", and an empty box gives "Nota: ".
            sNote = sNote.Replace("Nota:", "").TrimStart();
            sNote = "Nota: " + sNote;
           
            // All fields are written in one call, and only after every validation above has
            // passed. An early return leaves the object unchanged and the dialog open.
            m_cRiga9.SetRiga9(sQuota, sPreline, sPrecAng, sEstMedia, sVersion, sTipoAgg, sTipoAttAgg, sNote);
           
            // The result is set before Close so that the opener sees OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Closes with Cancel without touching m_cRiga9.
        /// </summary>
        private void m_btnCancel_Click(Object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }       
       
        /// <summary>
        /// Builds the six main update types, each with a display text, a code and the "P9" third
        /// argument. Only the last entry has an empty code; the selection handler treats that empty
        /// code as the switch that enables the detailed list.
        /// </summary>
        public void LoadTipoAgg(out List<TSData> cTipoAggiornamenti)
        {
            cTipoAggiornamenti = new List<TSData>();
            cTipoAggiornamenti.Add(new TSData("FRazionamento (FR)", "FR", "P9"));
            cTipoAggiornamenti.Add(new TSData("Mappale per nuova Costr. (MC)", "MC", "P9"));
            cTipoAggiornamenti.Add(new TSData("Mappale per Ampliamento (MA)", "MA", "P9"));
            cTipoAggiornamenti.Add(new TSData("PArticellare (PA)", "PA","P9"));
            cTipoAggiornamenti.Add(new TSData("Tipo Frazionamento + Mappale (FM)", "FM","P9"));
            cTipoAggiornamenti.Add(new TSData("Elenco Tipo Atto di Aggiornamento", "","P9"));           
        }

       /// <summary>
       /// Riempie la combo dei Tipi Attidi Aggiornamento
       /// </summary>
        public void LoadElencoTipoAttiAgg(out List<TSData> cTipoAttiAggiornamento)
        {
            // Builds the detailed list that the OK handler reads when the main type's code is
            // empty.
            cTipoAttiAggiornamento = new List<TSData>();            
           
            // A blank first entry. If it stays selected, SelectedValue is empty and the OK handler
            // refuses to save.
            cTipoAttiAggiornamento.Add(new TSData("", ""));
            cTipoAttiAggiornamento.Add(new TSData("(01) - TM - Conformita' di mappa con conferma di numero di particella", "01","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(02) - TM - Conformità di mappa con variazione del numero di particella", "02","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(03) - TM - Demolizione totale del fabbricato", "03","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(04) - TM - Demolizione parziale del fabbricato (corpo di fabbrica)", "04", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(05) - TM - Accorpamento del fabbricato alla corte", "05", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(06) - TM - Fusione di particelle edificate (qual. 282 / Fabbr. Rurali)", "06", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(07) - TM - Nuova costruzione sull' intera particella", "07", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(11) - TM - Nuova costruzione su particella a sup. reale definito da Frazionamento a Circ. 2/88", "11", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(12) - TM - Ampliamento fabbr. in mappa con ampliamento > 50%","12", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(13) - TM - Inserim. nuovo fabbricato (con graffa o numero), sup. > 20 mq.Variazione numero", "13","TA"));
            // Codes ending in "b" share a number with the entry above. The OK handler reduces only
            // the "13…" and "16…" codes to their number, and it stores this text as the detail.
            cTipoAttiAggiornamento.Add(new TSData("(13) - TM - Inserim. nuovo fabbricato (con graffa o numero), sup. > 20 mq.Conferma numero", "13b", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(14) - TM - Inserim. nuovo fabbricato e scorporo di corte (stralcio di corte)", "14", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(14) - TM - Inserim. nuovo fabbricato-particella senza scorporo di corte", "14b", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(15) - FR - Frazionamento dell'intera corte da un fabbricato con corte", "15", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(16) - FR - Frazionamento. Variazione identificativo originale", "16","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(16) - FR - Frazionamento. Conferma identificativo originale", "16b","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(18) - TF - Tipo Frazionamento + Mappale", "18","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(19) - TM - Tipo a Rettifica", "19","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(20) - TM - 1 Porzione di Fabbr. Rurale a EnteUrbano: Fabbr. Promiscuo.Conferma di mappa", "20","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(21) - TM - Fabbr. Rurale a EnteUrbano. Conferma di mappa", "21","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(22) - TM - Fabbr. Rurale a EnteUrbano con variazione numero di mappa.Conferma di mappa", "22", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(23) - TM - Fabbr. Rurale a EnteUrbano, fusione particelle, variazione numero di mappa", "23","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(24) - TM - Demolizione parziale del fabbricato", "24","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(25) - TM - Demolizione parziale di fabbricato con fusione di particelle", "25","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(26) - TM - Demolizione parziale del fabbricato, fusione di particelle, nuova costruz. < 20 mq", "26","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(27) - TM - Demolizione totale del fabbricato, fusione di particelle, variazione numero di mappa", "27", "TA"));
            cTipoAttiAggiornamento.Add(new TSData("(28) - TM - Demolizione totale del fabbricato, fusione di particelle, nuova costruz. < 20 mq", "28","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(29) - TM - Fusione di particelle (catasto terreni) ed inserimento nuova costruzione < 20 mq", "29","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(30) - TM - Fusione di particelle, ampliamento in aderenza < 50% su fabbr. in mappa e sup < 20 mq", "30","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(31) - TM - Fusione di particelle con ampliamento in aderenza > 50 % su fabbr. in mappa", "31","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(32) - TM - Fusione di particelle con inserimento nuova costruz. (graffa e numero) > 20 mq", "32","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(33) - TM - Fusione di particelle, inserimento nuova costruz., scorporo di corte (stralcio di corte)", "33","TA"));
            cTipoAttiAggiornamento.Add(new TSData("(34) - FR - Tipo Frazionamento + fusione di particelle", "34", "TA"));  
        }

        /// <summary>
        /// Keeps the two combos consistent, both while binding in the constructor and when the user
        /// changes the selection.
        /// </summary>
        private void m_cmbTipoAgg_SelectedIndexChanged(object sender, EventArgs e)
        {
           
            // Ignores the -1 index that can occur while the data source is being bound or cleared.
            if (m_cmbTipoAgg.SelectedIndex == -1)
                return;
            // Reads the Value of the bound item; an empty code enables the detailed list.
            String sVal = (m_cmbTipoAgg.SelectedItem as TSData).Value.ToString();
            if (String.IsNullOrEmpty(sVal))
                m_cmbTipoAttAgg.Enabled = true;
            else
            {                
                // Clears the detail before disabling it, so the OK handler reads a null
                // SelectedValue, which becomes an empty string.
                m_cmbTipoAttAgg.SelectedIndex = -1;
                m_cmbTipoAttAgg.Enabled = false;
            }
           
        }
    }
}
