/*
 * Holds a named profile that pairs an instrument with serial-port settings, and both start as
 * fresh default objects. Only a profile built with bIsNew true gets a new id and a generated name.
 * Other profiles leave both unset for the caller to fill.
 */
namespace TotalStation
{
    public class TSProfile : TSObject
    {
        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public TSStrumento Strumento
        {
            get { return m_cStrumento; }
            set { m_cStrumento = value; }
        }

        public TSSerialSettings SerialSettings
        {
            get { return m_cSerialSettings; }
            set { m_cSerialSettings = value; }
        }

        private string m_csName;
        private TSStrumento m_cStrumento = new TSStrumento();
        private TSSerialSettings m_cSerialSettings = new TSSerialSettings();

        public TSProfile(bool bIsNew)
        {
            if (bIsNew)
            {
                GenerateId();
                GetProfileName();
            }
        }

        private void GetProfileName()
        {
            // Numbering starts after the current profile count and climbs until a name is free.
            // With 3 profiles it tries Profilo4, then Profilo5 if Profilo4 is taken, so free
            // numbers below the count are never used.
            int i = Program.ArchiveManager.Profiles.Count;
            do
            {
                i++;
            }
            while (ExistProfile("Profilo" + i.ToString()));

            m_csName = "Profilo" + i.ToString();
        }

        private bool ExistProfile(string csName)
        {
            foreach(TSProfile p in Program.ArchiveManager.Profiles)
            {
                if (p.Name == csName)
                    return true;
            }
            return false;
        }
    }
}
