namespace Interfaces
{

    /// <summary>
    /// Colonne di analisi formato libero
    /// </summary>
    public enum TSGPSUserFormatColumn
    {
        /// <summary>
        /// Nome punto
        /// </summary>
        Nome,
        /// <summary>
        /// Latitudine in gradi decimali
        /// </summary>
        LatitudineDec, 
        /// <summary>
        /// Latitudine in gradi sessadecimali
        /// </summary>
        LatitudineSess, 
        /// <summary>
        /// Longitudine in gradi decimali
        /// </summary>
        LongitudineDec, 
        /// <summary>
        /// Longitudine in gradi sessadecimali
        /// </summary>
        LongitudineSess, 
        /// <summary>
        /// Est del punto in coordinate Gauss Boaga
        /// </summary>
        EstGauss, 
        /// <summary>
        /// Nord del punto in coordinate Gauss Boaga
        /// </summary>
        NordGauss, 
        /// <summary>
        /// Quota del punto
        /// </summary>
        Altitudine,
        /// <summary>
        /// Est del punto in coordinate Cartesiane
        /// </summary>
        XCatersiane = 14,
        /// <summary>
        /// Nord del punto in coordinate Cartesiane
        /// </summary>
        YCatersiane,
        /// <summary>
        /// Quota del punto in coordinate Cartesiane
        /// </summary>
        ZCatersiane,
        /// <summary>
        /// Altezza dell'antenna
        /// </summary>
        HAntenna = 8, 
        /// <summary>
        /// Codice aggiuntivo di descrizione punto
        /// </summary>
        Commento, 
        /// <summary>
        /// Nel caso di Sokkia è la tipologia della misura
        /// </summary>
        Tipologia, 
        /// <summary>
        /// Valore del GDOP
        /// </summary>
        GDOP, 
        /// <summary>
        /// Valore del PDOP
        /// </summary>
        PDOP, 
        /// <summary>
        /// Campo di commento
        /// </summary>
        Altro,
        /// <summary>
        /// Est del punto in coordinate UTM
        /// </summary>
        EstUTM = 17,
        /// <summary>
        /// Nord del punto in coordinate UTM
        /// </summary>
        NordUTM

    }

}
