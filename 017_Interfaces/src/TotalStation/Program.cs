using System.Collections.Generic;
using System.IO;
using System;
using System.Windows.Forms ;
using System.Globalization;
using System.Threading;
using Interfaces;
using log4net;

namespace Interfaces
{
	/// <summary>
	/// Descrizione di riepilogo per Program.
	/// </summary>
	internal static class Program
	{
		#region Property

			public static TSSerialPortManager SerialPortManager
			{
				get {return m_cSerialPortManager ;}
				set {m_cSerialPortManager = value ;}
			}
			internal static  TSArchiveMng ArchiveManager
			{
				get {return m_cArchiveManager ;}
				set {m_cArchiveManager = value ;}
			}

		#endregion

		#region Main

			[STAThread]
			private static  void Main (string[] Args)
			{
                // memorizzo la vecchia cultura
                CultureInfo oDefaultCulture = CultureInfo.CurrentCulture;
                // creo la cultura specifica
                CultureInfo oTSCulture = new CultureInfo(oDefaultCulture.Name, false);
                // modifico la cltura specifica
                oTSCulture.NumberFormat.NumberDecimalSeparator = ".";
                oTSCulture.NumberFormat.NumberGroupSeparator = "";
                oTSCulture.NumberFormat.NumberDecimalDigits = 6;

                // imposto la nuova cultura
                Thread.CurrentThread.CurrentCulture   = oTSCulture;
                Thread.CurrentThread.CurrentUICulture = oTSCulture;

				Application.EnableVisualStyles ();

				// carico l'archivio
				ArchiveManager.LoadArchive () ;

				// creo la form principale
				MainFrm = new TSMainFrm ();

				// verifico se è stato passato un argomento
                if(Args.Length>=1)
                {
                    MelbelixFolder = Args[0];
                    if(Args.Length>=2 && Args[1] == "EXPORT")
                    {
                        // leggo le coordinate
                        ReadCoordinate();
                        // faccio partire l'esportazione automatica verso melbelix
                        MainFrm.ViewLibretto( true , 1 );
                        // imposto che è stata passata la stringa
                        MainFrm.FormType = 1;
                    }
                    else
                    {
                        // Imposto che sono in modalità melbelix
                        IsMelbelix = true;
                    }
                }


				Application.Run ((Form)MainFrm);
			}

            static private bool ReadCoordinate()
            {
                Coordinate = new System.Collections.Generic.List<TSObject>();

                string strPath = MelbelixFolder + "\\coordinate.dat";
                // Leggo il filr con le coordinate
                if (!File.Exists(strPath))
                {
                    System.Windows.Forms.MessageBox.Show("Attenzione file " + strPath + " non trovato!");
                    return false;
                }
                StreamReader oFile = new StreamReader(strPath);

                string strLine;
                string[] strArray;
                while ((strLine = oFile.ReadLine()) != null)
                {
                    strArray = strLine.Split('|');
                    if (strArray.Length >= 5)
                    {
                        Interfaces.TSPoint oPunto = new TSPoint();

                        Coordinate.Add(oPunto);
                        oPunto.Nome = strArray[0];
                        oPunto.Commento = strArray[4];
                        oPunto.X = Interfaces.TSUtil.ConvertToDouble(strArray[1]);
                        oPunto.Y = Interfaces.TSUtil.ConvertToDouble(strArray[2]);
                        oPunto.Z = Interfaces.TSUtil.ConvertToDouble(strArray[3]);
                    }
                }
                oFile.Close();

                Coordinate.Sort(delegate(TSObject cPunto1, TSObject cPunto2){return cPunto1.Nome.CompareTo(cPunto2.Nome);});

                return true;
            }

		#endregion
        public static TSMainFrm				MainFrm ;

		#region private variable

			private static	TSSerialPortManager m_cSerialPortManager = new TSSerialPortManager () ;
			private static TSArchiveMng			m_cArchiveManager    = new TSArchiveMng () ; 

		#endregion

        // Lista delle stazioni
        public static System.Collections.Generic.List<Interfaces.TSObject> Libretto = new System.Collections.Generic.List<Interfaces.TSObject>();

        // Lista delle coordinate
        public static System.Collections.Generic.List<Interfaces.TSObject> Coordinate = new System.Collections.Generic.List<Interfaces.TSObject>();

        public static string MelbelixFolder = @"c:\melbelix2002";

        // campo booleano che serve a vedere se la applicazione è supportata da melbelix
        public static bool IsMelbelix = false;

        // log dell'applicazione
        public static readonly ILog log = LogManager.GetLogger(typeof(Program));

        // motore di elaborazione del libretto
        public static TSEngineMng EngineMng = new TSEngineMng();

        // handle della finestra e del disegno LiteCAD del pannello grafico
        public static int HWnd;
        public static int HDraw;

        // dimensioni dei simboli e dei testi del disegno del libretto
        public static double RadiusCerchiStazioni = 1.0;
        public static double RadiusCerchiPunti = 0.5;
        public static double RadiusCerchiPF = 1.5;
        public static double HeightTestiStazioni = 1.0;
        public static double HeightTestiPunti = 0.8;
        public static double HeightTestiPF = 1.2;
        public static double HeightTestiQuote = 0.5;

        /// <summary>
        /// Imposta la lingua dei messaggi sulla cultura dell'interfaccia
        /// </summary>
        public static void InitializeLanguage()
        {
            TSCustomResource.Culture = Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// Esporta le coordinate nella cartella di Melbelix (coordinate.dat)
        /// </summary>
        public static void ExportCoordinateInMelbelix()
        {
            if (TSPregeoMng.ExportCoordinate(MelbelixFolder + "\\coordinate.dat"))
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgFileExpSucc);
            else
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgNoDataFound);
        }

        /// <summary>
        /// Esporta il libretto nella cartella di Melbelix (libretto.dat, righe Pregeo)
        /// </summary>
        public static void ExportLibrettoInMelbelix()
        {
            if (TSPregeoMng.ExportPregeo(MelbelixFolder + "\\libretto.dat"))
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgFileExpSucc);
            else
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgNoDataFound);
        }

    }
}
