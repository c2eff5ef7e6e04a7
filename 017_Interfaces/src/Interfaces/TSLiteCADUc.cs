/*
 * Hosts a LiteCAD view inside a Windows Forms user control, alongside a strip of link labels and a
 * coordinate label. The constructor builds the controls first. It then initializes Lcad, registers
 * callback delegates, creates the view window on m_pnlCad and a new drawing, and publishes both
 * handles through Program.HWnd and Program.HDraw, which the link handlers later read. Lcad drives
 * the control through callbacks: mouse moves update m_lblXY, and a double-click zooms to extents.
 * Selecting a grip, or finishing a grip move, writes the grip index and coordinates into text
 * entities of the same block.
 */
using System;
using System.Windows.Forms;
using Interfaces;
namespace Interfaces
{
    public class TSLiteCADUc : UserControl
    {
        /// <summary>
        /// Native handle of m_pnlCad, which is passed to Lcad.CreateWindow as the parent window.
        /// </summary>
        private IntPtr m_ptrWnd;
        /// <summary>
        /// Handles returned by Lcad and mirrored into Program.HWnd and Program.HDraw, so other code
        /// reaches the same window and drawing.
        /// </summary>
        internal int m_hLcWnd;
        internal int m_hDrw;
        /// <summary>
        /// Entity keys looked up with BlockGetEntByKey inside a block; the grip callbacks use 102
        /// to 104 to find the text entities they rewrite.
        /// </summary>
        const int KeyPline = 101;
        const int KeyTextV = 102;
        const int KeyTextX = 103;
        const int KeyTextY = 104;
        /// <summary>
        /// Each delegate is held in a field, not passed as a temporary, so the garbage collector
        /// cannot reclaim it while Lcad still holds the callback.
        /// </summary>
        private F_GRIPSELECT EventGripSelect;
        private F_GRIPMOVE EventGripMove;
        private F_MOUSEMOVE EventMouseMove;
        private F_MOUSEDOWN EventMouseDown;
        private F_MOUSEWHEEL EventMouseWheel;
        private F_MOUSEDBLCLK EventMouseDblClk;
        private F_ENTERASE EventErase;
        private F_CMD_FINISH EventCommandFinish;
        private F_ENTMOVE EventMoveEnt;
        private F_SELECTION EventSelectionEnt;
        private System.ComponentModel.IContainer components;
        private Panel panel4;
        private AppleLinkLabel m_linkCoord;
        private AppleLinkLabel m_linkExportDxf;
        private AppleLinkLabel m_linkFile;
        private AppleLinkLabel m_linkLibretto;
        private AppleLinkLabel m_linkExportCoord;
        private AppleLinkLabel m_linkExportMelbelix;
        private Panel m_pnlCad;
        private Panel panel1;
        private Label m_lblXY;
        /// <summary>
        /// InitializeComponent must run first, because InitializeLiteCad reads m_pnlCad.Handle and
        /// the size of the control.
        /// </summary>
        internal TSLiteCADUc()
        {
            InitializeComponent();
            this.InitializeLiteCad();
        }
        /// <summary>
        /// The two export links are visible only when Program.IsMelbelix is true; both branches set
        /// them, so each Load applies the current flag.
        /// </summary>
        private void TSLiteCADUc_Load(object sender, EventArgs e)
        {
            if (!Interfaces.Program.IsMelbelix)
            {
                this.m_linkExportMelbelix.Visible = false;
                this.m_linkExportCoord.Visible = false;
            }
            else
            {
                this.m_linkExportMelbelix.Visible = true;
                this.m_linkExportCoord.Visible = true;
            }
        }
        /// <summary>
        /// The steps run in order: Lcad.Initialize, then callback registration, then window
        /// creation, then drawing creation. The drawing is bound to the window through DrwNew, and
        /// its properties are set only after Program.HDraw holds its handle. Any exception is
        /// caught and shown in a message box, so the control still loads with whatever handles were
        /// assigned.
        /// </summary>
        internal void InitializeLiteCad()
        {
            try
            {
                Lcad.Initialize();
                Lcad.PropPutStr(0, 1, "1234567");
                this.EventMouseDown = new F_MOUSEDOWN(MouseDownProc);
                this.EventMouseMove = new F_MOUSEMOVE(MouseMoveProc);
                this.EventMouseWheel = new F_MOUSEWHEEL(MouseeWheelProc);
                this.EventMouseDblClk = new F_MOUSEDBLCLK(MouseDblClkProc);
                this.EventGripSelect = new F_GRIPSELECT(GripSelectProc);
                this.EventGripMove = new F_GRIPMOVE(GripMoveProc);
                this.EventErase = new F_ENTERASE(EraseProc);
                this.EventCommandFinish = new F_CMD_FINISH(CommandFinishProc);
                this.EventMoveEnt = new F_ENTMOVE(EventMoveEntProc);
                this.EventSelectionEnt = new F_SELECTION(EventSelectionEntProc);
                Lcad.OnEventMouseDown(this.EventMouseDown); //Mouse click event
                Lcad.OnEventMouseMove(this.EventMouseMove); //Mouse move event
                Lcad.OnEventMouseDblClk(this.EventMouseDblClk); //Mouse doppio click 
                Lcad.OnEventMouseWheel(this.EventMouseWheel); //rotella del mouse
                Lcad.OnEventGripSelect(this.EventGripSelect); //selezione grips
                Lcad.OnEventGripMove(this.EventGripMove); //movimento grips
                Lcad.OnEventEntErase(this.EventErase); //cancellazione della entit
                Lcad.OnEventCmdFinish(this.EventCommandFinish); //fine del comando corrente
                Lcad.OnEventEntMove(this.EventMoveEnt); //spostamento di una entit
                Lcad.OnEventSelection(this.EventSelectionEnt); //inserimento entit alla selezione corrente
                Lcad.PropPutBool(0, 72, true);//USARE OPEN GL per migliorare il ridisegno
                m_ptrWnd = this.m_pnlCad.Handle;
                // The window is first created at 5,5 with the size of the whole control; CadResize
                // at the end of the try block moves it to 0,0 at the size of m_pnlCad.
                m_hLcWnd = Lcad.CreateWindow(m_ptrWnd, 0, 5, 5, Width, Height);
                Interfaces.Program.HWnd = m_hLcWnd;
                m_hDrw = Lcad.CreateDrawing();
                Lcad.DrwNew(m_hDrw, "Disegno1", m_hLcWnd);
                Interfaces.Program.HDraw = m_hDrw;
                Lcad.PropPutBool(0, 41, true);
                Lcad.PropPutBool(Lcad.PropGetHandle(m_hLcWnd, 302), 1281, false);
                // Parsing "ffffff" as hex gives 16777215, and that value is written to two drawing
                // properties.
                int BackColor = int.Parse("ffffff", System.Globalization.NumberStyles.HexNumber);
                Lcad.PropPutInt(Interfaces.Program.HDraw, 416, BackColor);
                Lcad.PropPutInt(Interfaces.Program.HDraw, 418, BackColor);
                this.CadResize();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
            }
        }

        #region [        CALLBACKS        ]
        private void EventMoveEntProc(int hEnt, double DX, double DY, bool bDrag)
        {
        }
        private void EventSelectionEntProc(int hDrw, int hBlock, bool bSelect, int nEnts, int hEnt, int nTotal)
        {
        }
        //fine di un comando
        private void CommandFinishProc(int hCmd)
        {
        }

        /// <summary>
        /// Walks from the grip's entity to its block, and from the block to its drawing, which
        /// DrwRegenViews needs. It then rewrites up to three text entities in that block: the grip
        /// index, then X and Y with two decimals. For example, X = 1234.5678 becomes "1234.57",
        /// with the decimal separator taken from the current culture. Each text is regenerated on
        /// its own after it is set.
        /// </summary>
        private void GripSelectProc(int hEnt, int iGrip, double X, double Y)
        {
            int hBlock = Lcad.PropGetHandle(hEnt, 3017);
            int nEnty;
            int hDrw = Lcad.PropGetHandle(hBlock, 1218);
            nEnty = Lcad.BlockGetEntByKey(hBlock, KeyTextV);
            // A lookup that finds no entity with the key is skipped, so blocks without one of
            // these texts still work.
            if (nEnty > 0)
            {
                Lcad.PropPutStr(nEnty, (int)Lcad.ENT_PROPERTY.ENT_TEXT, iGrip.ToString());
                Lcad.DrwRegenViews(hDrw, nEnty);
            }
            nEnty = Lcad.BlockGetEntByKey(hBlock, KeyTextX);
            if (nEnty > 0)
            {
                Lcad.PropPutStr(nEnty, (int)Lcad.ENT_PROPERTY.ENT_TEXT, X.ToString("F02"));
                Lcad.DrwRegenViews(hDrw, nEnty);
            }
            nEnty = Lcad.BlockGetEntByKey(hBlock, KeyTextY);
            if (nEnty > 0)
            {
                Lcad.PropPutStr(nEnty, (int)Lcad.ENT_PROPERTY.ENT_TEXT, Y.ToString("F02"));
                Lcad.DrwRegenViews(hDrw, nEnty);
            }
        }
        /// <summary>
        /// Text updates run only when bDrag is false, not for each drag step. pX, pY and pAngle are
        /// read but never changed, so the grip keeps the position Lcad proposed.
        /// </summary>
        private void GripMoveProc(int hEnt, int iGrip, ref double pX, ref double pY, ref double pAngle, bool bDrag)
        {
            int hBlock = Lcad.PropGetHandle(hEnt, 3017);
            int hDrw = Lcad.PropGetHandle(hBlock, 1218);
            if (!bDrag)
            {
                int nEnty = Lcad.BlockGetEntByKey(hBlock, KeyTextV);
                if (nEnty > 0)
                {
                    Lcad.PropPutStr(nEnty, (int)Lcad.ENT_PROPERTY.ENT_TEXT, iGrip.ToString());
                    Lcad.DrwRegenViews(hDrw, nEnty);
                }
                nEnty = Lcad.BlockGetEntByKey(hBlock, KeyTextX);
                if (nEnty > 0)
                {
                    Lcad.PropPutStr(nEnty, (int)Lcad.ENT_PROPERTY.ENT_TEXT, pX.ToString("F02"));
                    Lcad.DrwRegenViews(hDrw, nEnty);
                }
                nEnty = Lcad.BlockGetEntByKey(hBlock, KeyTextY);
                if (nEnty > 0)
                {
                    Lcad.PropPutStr(nEnty, (int)Lcad.ENT_PROPERTY.ENT_TEXT, pY.ToString("F02"));
                    Lcad.DrwRegenViews(hDrw, nEnty);
                }
            }
        }
        private void MouseDownProc(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y)
        {
        }
        /// <summary>
        /// Shows the drawing coordinates with three decimals; X = 12.34567 and Y = 7 give "X,Y:
        /// 12.346, 7.000".
        /// </summary>
        private void MouseMoveProc(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y)
        {
            this.m_lblXY.Text = "X,Y: " + X.ToString("f3") + ", " + Y.ToString("f3");
            return;
        }
        private void MouseeWheelProc(int hLcWnd, int Flags, int Delta)
        {
        }
        /// <summary>
        /// Any button's double-click triggers the zoom; the window and point arguments are ignored.
        /// </summary>
        private void MouseDblClkProc(int hLcWnd, int Button, int Flags, int Xwin, int Ywin, double X, double Y)
        {
            TSPromptMng.ZoomExtents();

        }
        private void EraseProc(int hEnt)
        {
        }
        #endregion

        private void AnLiteCADUc_Resize(object sender, EventArgs e)
        {
            this.CadResize();
        }

        /// <summary>
        /// Keeps the Lcad window matching m_pnlCad exactly. It runs once at initialization and
        /// again on every Resize of the control.
        /// </summary>
        internal void CadResize()
        {
            int width = this.m_pnlCad.Width;
            int height = this.m_pnlCad.Height;
            Lcad.WndResize(this.m_hLcWnd, 0, 0, width, height);
        }
        internal IntPtr GetCurWindow()
        {
            return this.Handle;
        }

        /// <summary>
        /// Saves the drawing published in Program.HDraw, passing this control's handle as the
        /// window argument.
        /// </summary>
        private void m_linkExportDxf_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Lcad.DrwSave(Interfaces.Program.HDraw, "<Dialog>", true, this.Handle);
        }

        /// <summary>
        /// This link and the coordinate link call the same ViewLibretto method and differ only in
        /// the second argument, 0 here and 1 there.
        /// </summary>
        private void m_linkLibretto_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Interfaces.Program.MainFrm.ViewLibretto(true, 0);
        }

        private void m_linkCoord_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Interfaces.Program.MainFrm.ViewLibretto(true, 1);
        }

        private void m_linkFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Interfaces.Program.MainFrm.ViewFile();
        }

        /// <summary>
        /// Both export links forward to static Program methods; this control only exposes them when
        /// IsMelbelix is set.
        /// </summary>
        private void m_linkExportMelbelix_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Interfaces.Program.ExportLibrettoInMelbelix();
        }

        private void m_linkExportCoord_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Interfaces.Program.ExportCoordinateInMelbelix();
        }

        /// <summary>
        /// The link labels were constructed with the components container, so disposing it disposes
        /// them as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Applies the shared look to one link label and subscribes its click handler. Properties
        /// assigned after ApplyResources override any resource value for the same property, but
        /// ActiveLinkColor is set before it and can be overridden by the resources.
        /// </summary>
        private void SetupLink(AppleLinkLabel link, System.ComponentModel.ComponentResourceManager resources, string name, LinkLabelLinkClickedEventHandler handler)
        {
            link.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 118, 177);
            resources.ApplyResources(link, name);
            link.BackColor = System.Drawing.Color.Transparent;
            link.BackColorOff = System.Drawing.Color.Transparent;
            link.BackColorOn = System.Drawing.Color.FromArgb(214, 229, 242);
            link.LinkBehavior = LinkBehavior.HoverUnderline;
            link.LinkColor = System.Drawing.Color.DimGray;
            link.Name = name;
            link.TabStop = true;
            link.VisitedLinkColor = System.Drawing.Color.FromArgb(64, 64, 64);
            link.LinkClicked += handler;
        }

        /// <summary>
        /// Creates the panels, the label and the links, and applies layout from resources. It wires
        /// Load and Resize, so CadResize also runs whenever the control is resized.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TSLiteCADUc));
            this.panel4 = new Panel();
            this.m_pnlCad = new Panel();
            this.panel1 = new Panel();
            this.m_lblXY = new Label();
            this.m_linkCoord = new AppleLinkLabel(this.components);
            this.m_linkExportDxf = new AppleLinkLabel(this.components);
            this.m_linkFile = new AppleLinkLabel(this.components);
            this.m_linkLibretto = new AppleLinkLabel(this.components);
            this.m_linkExportCoord = new AppleLinkLabel(this.components);
            this.m_linkExportMelbelix = new AppleLinkLabel(this.components);
            this.panel4.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel4
            // 
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.BorderStyle = BorderStyle.FixedSingle;
            this.panel4.Controls.Add(this.m_linkCoord);
            this.panel4.Controls.Add(this.m_linkExportDxf);
            this.panel4.Controls.Add(this.m_linkFile);
            this.panel4.Controls.Add(this.m_linkLibretto);
            this.panel4.Controls.Add(this.m_linkExportCoord);
            this.panel4.Controls.Add(this.m_linkExportMelbelix);
            this.panel4.Name = "panel4";
            // 
            // m_pnlCad
            // 
            resources.ApplyResources(this.m_pnlCad, "m_pnlCad");
            this.m_pnlCad.Name = "m_pnlCad";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.BorderStyle = BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.m_lblXY);
            this.panel1.Name = "panel1";
            // 
            // m_lblXY
            // 
            resources.ApplyResources(this.m_lblXY, "m_lblXY");
            this.m_lblXY.ForeColor = System.Drawing.Color.DimGray;
            this.m_lblXY.Name = "m_lblXY";
            // 
            // links
            // 
            this.SetupLink(this.m_linkCoord, resources, "m_linkCoord", new LinkLabelLinkClickedEventHandler(this.m_linkCoord_LinkClicked));
            this.SetupLink(this.m_linkExportDxf, resources, "m_linkExportDxf", new LinkLabelLinkClickedEventHandler(this.m_linkExportDxf_LinkClicked));
            this.SetupLink(this.m_linkFile, resources, "m_linkFile", new LinkLabelLinkClickedEventHandler(this.m_linkFile_LinkClicked));
            this.SetupLink(this.m_linkLibretto, resources, "m_linkLibretto", new LinkLabelLinkClickedEventHandler(this.m_linkLibretto_LinkClicked));
            this.SetupLink(this.m_linkExportCoord, resources, "m_linkExportCoord", new LinkLabelLinkClickedEventHandler(this.m_linkExportCoord_LinkClicked));
            this.SetupLink(this.m_linkExportMelbelix, resources, "m_linkExportMelbelix", new LinkLabelLinkClickedEventHandler(this.m_linkExportMelbelix_LinkClicked));
            // 
            // TSLiteCADUc
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.m_pnlCad);
            this.Controls.Add(this.panel4);
            this.Name = "TSLiteCADUc";
            this.Load += new EventHandler(this.TSLiteCADUc_Load);
            this.Resize += new EventHandler(this.AnLiteCADUc_Resize);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }



}
