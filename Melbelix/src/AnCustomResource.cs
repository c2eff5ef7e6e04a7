namespace Melbelix
{
    /// <summary>
    /// Messaggi della riga di comando
    /// </summary>
    class AnCustomResource
    {
        public const string msgSelPoint = "Selezionare il punto ";
        public const string msgSelPolyline = "Selezionare una polilinea";
        public const string msgFindZero = "\nNessun oggetto trovato.\n";
    }
}
