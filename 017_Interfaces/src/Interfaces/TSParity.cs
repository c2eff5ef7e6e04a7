namespace Interfaces
{
    /// <summary>
    /// Tipo di controllo di parità in una comunicazione seriale
    /// </summary>
    public enum TSParity
    {
        /// <summary>
        /// Nessun controllo di parità
        /// </summary>
        Nessuna = 0,
        /// <summary>
        /// La parità dei bit 1 nel byte trasmesso è Dispari
        /// </summary>
        Dispari = 1,
        /// <summary>
        /// La parità dei bit 1 nel byte trasmesso è Pari
        /// </summary>
        Pari = 2
    }

}
