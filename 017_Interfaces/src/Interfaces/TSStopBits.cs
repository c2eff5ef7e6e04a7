namespace Interfaces
{
    /// <summary>
    /// Numero di bit utilizzati per rappresentare lo stop in una comunicazione seriale
    /// </summary>
    public enum TSStopBits
    {
        /// <summary>
        /// un bit di stop
        /// </summary>
        Uno = 1,
        /// <summary>
        /// due bit di stop
        /// </summary>
        Due = 2
    }

}
