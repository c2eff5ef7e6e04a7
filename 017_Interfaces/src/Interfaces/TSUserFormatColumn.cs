namespace Interfaces
{

    /// <summary>
    /// Colonne di analisi formato libero
    /// </summary>
    public enum TSUserFormatColumn
    {
        /// <summary>
        /// Nome punto
        /// </summary>
        Nome,
        /// <summary>
        /// Est del punto
        /// </summary>
        Est, 
        /// <summary>
        /// Nord del punto
        /// </summary>
        Nord, 
        /// <summary>
        /// Quota del punto
        /// </summary>
        Quota, 
        /// <summary>
        /// Codice di descrizione del punto
        /// </summary>
        Commento, 
        /// <summary>
        /// Campo di commento
        /// </summary>
        Altro

    }

}
