/*
 * Holds the connection parameters for one serial link (port name, baud rate, parity, data bits and
 * stop bits) plus the choice lists a settings form can bind to. Port names are re-read from the
 * system on every access, data bits are fixed at 5 to 8, and the baud list is either a fixed set
 * or one filtered by a driver bit mask that TSSerialPortManager supplies. Defaults are 9600 baud,
 * 8 data bits and stop bits Uno, with parity at its enum default.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;


namespace Interfaces
{
    /// <summary>
    /// Class defining all of the settings for a connection to the serial port. This class implements 
    /// INotifyPropertyChanged in order to help out with data binding.
    /// </summary>
    public class TSSerialSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// TSSerialPortManager listens here for a PortName change so it can refresh the baud list.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Constructors

        /// <summary>
        /// Stores every value as given, with no range checks. An out-of-range data-bit value is
        /// only rejected when a SerialPort is built from it.
        /// </summary>
        public TSSerialSettings(String csPortName,Int32 nBaudRate,TSParity eParity,Int32 nDataBits,TSStopBits eStopBits)
        {
            m_csPortName = csPortName;
            m_nBaudRate = nBaudRate;
            m_eParity = eParity;
            n_nDataBits = nDataBits;
            m_eStopBits = eStopBits;
        }
        
        public TSSerialSettings()
        {
        }
        #endregion

        #region Data Members

        string m_csPortName = "";
        Int32 m_nBaudRate = 9600;
        TSParity m_eParity;
        Int32 n_nDataBits = 8;
        TSStopBits m_eStopBits = TSStopBits.Uno;
        string[] m_cPortNameCollection;
        /// <summary>
        /// A BindingList, so controls bound to it see each Clear and Add.
        /// </summary>
        BindingList<int> m_cBaudRateCollection = new BindingList<int>();
        bool m_bBaudRatesFiltered;
        int[] m_cDataBitsCollection = new int[] { 5, 6, 7, 8 };


        #endregion

        #region Properties

        public String PortName
        {
            get
            {
                return m_csPortName;
            }
            set
            {
                m_csPortName = value;
            }
        }

        public Int32 BaudRate
        {
            get
            {
                return m_nBaudRate;
            }
            set
            {
                    m_nBaudRate = value;
            }
        }

        public TSParity Parity
        {
            get
            {
                return m_eParity;
            }
            set
            {
                m_eParity = value;
            }
        }

        public Int32 DataBits
        {
            get
            {
                return n_nDataBits;
            }
            set
            {
                n_nDataBits = value;
            }
        }

        public TSStopBits StopBits
        {
            get
            {
                return m_eStopBits;
            }
            set
            {
                m_eStopBits = value;
            }
        }

        public string[] PortNameCollection
        {
            get
            {
                // Queried from the system on every read, so a value stored through the setter is
                // replaced at the next get.
                m_cPortNameCollection = SerialPort.GetPortNames();
                return m_cPortNameCollection;
            }
            set { m_cPortNameCollection = value; }
        }

        public BindingList<int> BaudRateCollection
        {
            get
            {
                // Rebuilds the fixed 13-rate list unless the masked overload built the list.
                if (!m_bBaudRatesFiltered)
                    this.UpdateBaudRateCollection();
                return this.m_cBaudRateCollection;
            }
        }

        public int[] DataBitsCollection
        {
            get
            {
                return this.m_cDataBitsCollection;
            }
            set { m_cDataBitsCollection = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the current collection of possible baudrates
        /// </summary>
        public void UpdateBaudRateCollection()
        {
            // Fixed list from 1200 to 128000 that does not depend on the port.
            m_bBaudRatesFiltered = false;
            m_cBaudRateCollection.Clear();
            
            m_cBaudRateCollection.Add(1200);
            m_cBaudRateCollection.Add(1800);
            m_cBaudRateCollection.Add(2400);
            m_cBaudRateCollection.Add(4800);
            m_cBaudRateCollection.Add(7200);
            m_cBaudRateCollection.Add(9600);
            m_cBaudRateCollection.Add(14400);
            m_cBaudRateCollection.Add(19200);
            m_cBaudRateCollection.Add(38400);
            m_cBaudRateCollection.Add(56000);
            m_cBaudRateCollection.Add(57600);
            m_cBaudRateCollection.Add(115200);
            m_cBaudRateCollection.Add(128000);
        }

        /// <summary>
        /// Updates the collection of baudrates that are acceptable
        /// </summary>
        /// <param name="possibleBaudRates">The Int32 that contains the possible baudrates</param>
        public void UpdateBaudRateCollection(Int32 possibleBaudRates)
        {
            // Each flag bit in the mask adds one rate, in ascending order of rate. For example, a
            // mask of 0x00000A00 sets bits 0x200 and 0x800 and gives 4800 and 9600. A mask of 0
            // leaves the list empty.
            m_bBaudRatesFiltered = true;
            m_cBaudRateCollection.Clear();
            if ((possibleBaudRates & 0x00000040) > 0)
                m_cBaudRateCollection.Add(1200);
            if ((possibleBaudRates & 0x00000080) > 0)
                m_cBaudRateCollection.Add(1800);
            if ((possibleBaudRates & 0x00000100) > 0)
                m_cBaudRateCollection.Add(2400);
            if ((possibleBaudRates & 0x00000200) > 0)
                m_cBaudRateCollection.Add(4800);
            if ((possibleBaudRates & 0x00000400) > 0)
                m_cBaudRateCollection.Add(7200);
            if ((possibleBaudRates & 0x00000800) > 0)
                m_cBaudRateCollection.Add(9600);
            if ((possibleBaudRates & 0x00001000) > 0)
                m_cBaudRateCollection.Add(14400);
            if ((possibleBaudRates & 0x00002000) > 0)
                m_cBaudRateCollection.Add(19200);
            if ((possibleBaudRates & 0x00004000) > 0)
                m_cBaudRateCollection.Add(38400);
            if ((possibleBaudRates & 0x00008000) > 0)
                m_cBaudRateCollection.Add(56000);
            if ((possibleBaudRates & 0x00040000) > 0)
                m_cBaudRateCollection.Add(57600);
            if ((possibleBaudRates & 0x00020000) > 0)
                m_cBaudRateCollection.Add(115200);
            if ((possibleBaudRates & 0x00010000) > 0)
                m_cBaudRateCollection.Add(128000);
        }

        public String GetSettingsString()
        {
            // Enums print by member name. For example, COM3 at 9600 baud with stop bits Uno and 8
            // data bits gives "COM3, 9600, Uno, " followed by the parity member's name and ", 8".
            return PortName+", "+BaudRate+", "+StopBits+", "+Parity+", "+DataBits;
        }
        #endregion
    }
}
