namespace Melbelix
{
    /// <summary>
    /// Vertice di un poligono del libretto
    /// </summary>
    public class AnVertex : AnPoint
    {
    }
}
