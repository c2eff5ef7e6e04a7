// STAND-IN: setup innocuo fatto per la prova degli aggiornamenti automatici (il setup vero del
// programma non c'e'). PELVIDORUpdClient lo scarica dal server locale e lo avvia: scrive solo una
// riga in TotalStationSetup.log nella cartella temporanea e sulla console.
using System;
using System.IO;

class TotalStationSetup
{
    static void Main()
    {
        string csRiga = DateTime.Now.ToString("s") + " setup di prova avviato: nessuna installazione eseguita";
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "TotalStationSetup.log"), csRiga + Environment.NewLine);
        Console.WriteLine(csRiga);
    }
}
