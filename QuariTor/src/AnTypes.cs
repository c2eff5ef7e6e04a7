namespace QuariTor
{
    /// <summary>
    /// Tipi degli oggetti della survey restituiti da anCollectionGetAtIndex.
    /// </summary>
    public enum AN_TYPE
    {
        /// <summary>Stazione celerimetrica</summary>
        ST_STATION_CEL = 1,
        /// <summary>Stazione GPS</summary>
        ST_STATION_GPS = 2,
        /// <summary>Rete punti fiduciali</summary>
        ST_NETW_PF = 3,
        /// <summary>Poligono</summary>
        ST_POLY = 4,
        /// <summary>Poligonale</summary>
        ST_POLY_POLYGONAL = 5,
        /// <summary>Commento</summary>
        ST_COMMENT = 6,
        /// <summary>Relazione del lavoro</summary>
        ST_COMMENT_JOB = 7,
        /// <summary>Allineamento</summary>
        ST_ALL = 8
    }

    /// <summary>
    /// Tipi delle entita' grafiche del cad del motore.
    /// </summary>
    public enum ENT_TYPES
    {
        /// <summary>Polilinea</summary>
        ENT_POLYL = Melbelix.CAD_ENT_POLYLINE
    }
}
