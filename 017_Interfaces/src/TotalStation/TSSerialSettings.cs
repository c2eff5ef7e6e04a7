/*
 * Declares the parity and stop-bit choices for serial-port settings.
 */
namespace TotalStation
{
    public enum TSParity { Nessuna, Dispari, Pari }
    public enum TSStopBits { Nessuno, Uno, Due }
}
