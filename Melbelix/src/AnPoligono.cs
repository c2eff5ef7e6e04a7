/*
 * Holds a named polygon as a list of AnVertex plus an integer Colore value, exposed through plain
 * get and set properties.
 */
namespace Melbelix
{
    class AnPoligono
    {
        string m_csName;
        System.Collections.Generic.List<AnVertex> m_cListVertex;
        int m_nColore;

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public System.Collections.Generic.List<AnVertex> Vertex
        {
            get { return m_cListVertex; }
            // Replaces the list reference itself, so the caller's list is shared rather than
            // copied.
            set { m_cListVertex = value; }
        }

        public AnPoligono()
        {
            // Starts empty, so Vertex is non-null until a caller assigns null.
            m_cListVertex = new System.Collections.Generic.List<AnVertex>();
        }
        public int Colore
        {
            get { return m_nColore; }
            set { m_nColore = value; }
        }
    }
}
