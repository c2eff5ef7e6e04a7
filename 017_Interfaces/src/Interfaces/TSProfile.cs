/*
 * Holds one named serial profile: its instrument and port settings, with the Id from TSObject.
 * Passing true generates a new Id and the first unused name "Profilo" + N, searched against
 * Program.ArchiveManager.Profiles; passing false leaves both for the archive loader to fill.
 */
namespace Interfaces
{
    public class TSProfile : TSObject
    {
        private string m_csName = null;
        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        private TSStrumento m_cStrumento = new TSStrumento();
        public TSStrumento Strumento
        {
            get { return m_cStrumento; }
            set { m_cStrumento = value; }
        }
        private TSSerialSettings m_cSerialSettings = new TSSerialSettings();
        public TSSerialSettings SerialSettings
        {
            get { return m_cSerialSettings; }
            set { m_cSerialSettings = value; }
        }

        /// <summary>
        /// Crea una nuova istanza della classe Profile
        /// </summary>
        /// <param name="bIsNew">Se true genera un assegna un nuovo ID la profilo</param>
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
            // Starts just above the current count, for example two profiles named Profilo1 and
            // Profilo3: tries 3, which exists, then 4, giving "Profilo4". Profiles must already be
            // loaded, or the count throws.
            int nMax = Program.ArchiveManager.Profiles.Count;
            do
            {
                ++nMax;
            }
            while(ExistProfile("Profilo" + nMax.ToString()));
            m_csName = "Profilo" + nMax.ToString();
        }

        private bool ExistProfile(string csName)
        {
            foreach (TSProfile cProfile in Program.ArchiveManager.Profiles)
            {
                if (cProfile.Name == csName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
