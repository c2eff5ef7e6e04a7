/*
 * Plain state of a layer. The ObjectId is fixed by the constructor, while name, color index and
 * the hidden, locked and frozen flags can be set freely.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Melbelix
{
    /// <summary>
    /// Stato di un layer del disegno
    /// </summary>
    public class AnLayer
    {
        /// <summary>
        /// This constructor leaves Name null, so callers that need a name set it afterwards.
        /// </summary>
        public AnLayer(ObjectId cId)
        {
            ObjectId = cId;
        }

        public AnLayer(string csName, ObjectId cId)
        {
            Name = csName;
            ObjectId = cId;
        }

        public ObjectId ObjectId { get; private set; }
        public string Name { get; set; }
        public short ColorIndex { get; set; }
        public bool IsHidden { get; set; }
        public bool IsLocked { get; set; }
        public bool IsFrozen { get; set; }
    }
}
