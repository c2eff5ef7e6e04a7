/*
 * Base class that holds a 64-bit identifier, which can be set directly or generated by derived
 * classes.
 */
using System;

namespace TotalStation
{
    public class TSObject
    {
        private Int64 m_nId;
        public Int64 Id
        {
            get { return m_nId; }
            set { m_nId = value; }
        }

        protected void GenerateId()
        {
            Guid l_Id = Guid.NewGuid();
            Byte[] l_bytes = l_Id.ToByteArray();
            // Only the first 8 of the GUID's 16 bytes are kept, so the resulting Int64 may be
            // negative.
            m_nId = BitConverter.ToInt64(l_bytes, 0);
        }

    }
}
