/*
 * Drives one serial link to the instrument through a SerialPort built from the current
 * TSSerialSettings and the application settings. StartListening opens the port in read mode or
 * export mode and attaches the matching DataReceived handler. Each handler passes the port to the
 * profile's Strumento object, which does the protocol work, then turns the returned TSErrorCode
 * into NewSerialDataRecieved or NewSerialDataLavoriRecieved events. IsReadLavori must be set
 * before data arrives, because it picks job-list reading over measurement reading. End codes make
 * the handlers call StopListening, which closes and disposes the port, so StartListening must run
 * again before the next transfer.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.ComponentModel;
using System.Reflection;
using System.Threading;

namespace Interfaces
{
    public class TSSerialPortManager : IDisposable
    {
        private TSProfile m_cCurrentProfile;

        /// <summary>
        /// Setting a profile also replaces the serial settings that StartListening reads with the
        /// profile's own SerialSettings. Assigning null throws here, because SerialSettings is read
        /// from the new value.
        /// </summary>
        public TSProfile CurrentProfile
        {
            get { return m_cCurrentProfile; }
            set
            {
                m_cCurrentProfile = value;
                m_cCurrentSerialSettings = m_cCurrentProfile.SerialSettings;
            }
        }


        /// <summary>
        /// Raised for measurement reads and for exports from inside the DataReceived callback.
        /// SerialPort runs that callback on a worker thread, so Windows Forms subscribers must
        /// marshal to the UI thread before touching controls.
        /// </summary>
        public event EventHandler<SerialDataEventArgs> NewSerialDataRecieved;
        /// <summary>
        /// Raised only in job-list mode, carrying the job id and XML that the Strumento reader
        /// returned along with its code.
        /// </summary>
        public event EventHandler<SerialDataEventArgs> NewSerialDataLavoriRecieved;
        
        private byte[] m_cBuffer = new byte[50];
        private SerialPort m_cSerialPort;
        private string m_cLatestRecieved = String.Empty;

        /// <summary>
        /// Starts as a default settings object so the constructor can pick a port before any
        /// profile is assigned.
        /// </summary>
        TSSerialSettings m_cCurrentSerialSettings = new TSSerialSettings();
        public TSSerialSettings CurrentSerialSettings
        {
            get { return m_cCurrentSerialSettings; }
            set { m_cCurrentSerialSettings = value; }
        }

        //Evento triggered sulla ricezione di dati seriali
        private SerialDataReceivedEventHandler SerialDataExportEventHandler;
        private SerialDataReceivedEventHandler SerialDataEventHandler;
        
        /// <summary>
        /// Chooses the branch in _serialPort_DataReceived: true reads the job list, false reads
        /// measurement data.
        /// </summary>
        private bool m_bIsReadLavori = false;

        // Mono non implementa ReceivedBytesThreshold e non solleva mai DataReceived
        private static readonly bool m_bIsMono = Type.GetType("Mono.Runtime") != null;

        public bool IsReadLavori
        {
            get { return m_bIsReadLavori; }
            set { m_bIsReadLavori = value; }
        }


        #region Constructor

        public TSSerialPortManager()
        {
            // Defaults to the first port the system reports. With no ports, PortName stays empty,
            // and StartListening then returns false with the error from building the SerialPort.
            m_cCurrentSerialSettings.PropertyChanged += new PropertyChangedEventHandler(_currentSerialSettings_PropertyChanged);
            if (m_cCurrentSerialSettings.PortNameCollection.Length > 0)
                m_cCurrentSerialSettings.PortName = m_cCurrentSerialSettings.PortNameCollection[0];
        }
        /// <summary>
        /// Only releases the port. Handler detachment is left to an explicit Dispose.
        /// </summary>
        ~TSSerialPortManager()
        {
            this.Dispose(false);
        }

        #endregion

        void _currentSerialSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a port change refreshes the baud list, since the settable rates are read from
            // that port's driver.
            if (e.PropertyName.Equals("PortName"))
            {
                UpdateBaudRateCollection();
            }
        }

        /// <summary>
        /// Starts the observing the serial port
        /// </summary>
        /// <param name="csError">String containing the error that will be possibly thrown</param>
        /// <returns>True : success in starting listening - False : failure in starting listening</returns>
        public bool StartListening(out String csError,Boolean bIsExport)
        {
            //Initializing Error String
            csError = "";

            try
            {

                //If the serial port is already open close it
                if (m_cSerialPort != null )
                    if ( m_cSerialPort.IsOpen == true )
                        m_cSerialPort.Close();

                // The casts rely on TSParity and TSStopBits having the same numeric values as the
                // System.IO.Ports Parity and StopBits enums.
                m_cSerialPort = new SerialPort(m_cCurrentSerialSettings.PortName, m_cCurrentSerialSettings.BaudRate, (Parity)m_cCurrentSerialSettings.Parity, m_cCurrentSerialSettings.DataBits, (StopBits)m_cCurrentSerialSettings.StopBits);
                // Both timeouts are in milliseconds and come from application settings. Reads and
                // writes that exceed them throw TimeoutException.
                m_cSerialPort.WriteTimeout = Properties.Settings.Default.g_nTimeout;
                m_cSerialPort.ReadTimeout = Properties.Settings.Default.g_nTimeout;                
                // A threshold of 1 raises DataReceived as soon as any byte is buffered, so the
                // Strumento reader is called repeatedly as data trickles in.
                if (!m_bIsMono)
                    m_cSerialPort.ReceivedBytesThreshold = 1;
                m_cSerialPort.DtrEnable = Properties.Settings.Default.g_bIsDTR;
                m_cSerialPort.RtsEnable = Properties.Settings.Default.g_bIsRTS;
                // Handshake is reset to None first, so XOn/XOff is active only when the setting
                // asks for it.
                m_cSerialPort.Handshake = Handshake.None;
                if (Properties.Settings.Default.g_bIsXonXoff)
                {
                    m_cSerialPort.Handshake = Handshake.XOnXOff;
                }

                //Linking it to the recieve data event handler
                if (!bIsExport)
                {
                    // The handler field doubles as a guard: a handler is attached only while the
                    // field is null, and StopListening clears it so the next start can attach
                    // again.
                    if (SerialDataEventHandler == null)
                    {
                        SerialDataEventHandler = new SerialDataReceivedEventHandler(_serialPort_DataReceived);
                        this.m_cSerialPort.DataReceived += SerialDataEventHandler;
                    }
                }
                else
                {
                    if (SerialDataExportEventHandler == null)
                    {
                        SerialDataExportEventHandler = new SerialDataReceivedEventHandler(_serialPort_DataReceived_Export);
                        this.m_cSerialPort.DataReceived += SerialDataExportEventHandler;
                    }
                }
                // Open throws if the port is missing or held by another process. The catch turns
                // that into csError and a false return.
                m_cSerialPort.Open();
                if (m_bIsMono)
                {
                    // una porta chiusa non riceve: i byte rimasti nella pseudo-tty sono vecchi
                    m_cSerialPort.DiscardInBuffer();
                    StartPolling(m_cSerialPort, bIsExport ? SerialDataExportEventHandler : SerialDataEventHandler);
                }
            }
            catch (Exception e)
            {   
                //I just catch the passed error and I return it
                csError = e.Message;
                return false;
            }

            return true;
        }

        public bool StartReadDataFromStation(String csIdLavoro, String csProtocollo)
        {
            // Read and job-list requests go straight to the profile's Strumento, which expects the
            // port that StartListening opened.
            return m_cCurrentProfile.Strumento.StartReadDataFromStation(m_cSerialPort, csIdLavoro, csProtocollo);
        }

        public TSErrorCode StartReadLavoriFromStation()
        {
            return m_cCurrentProfile.Strumento.StartReadLavoriFromStation(m_cSerialPort);
        }

        public TSErrorCode ExportDataToStation()
        {
            // Without a profile there is no instrument to speak the protocol, so this returns
            // UNMATCHING_PROTOCOL without touching the port.
            if (m_cCurrentProfile == null) return TSErrorCode.PROT;

            return m_cCurrentProfile.Strumento.ExportDataToStation(m_cSerialPort);
        }

        public List<String> GetProtocolsList()
        {
            return m_cCurrentProfile.Strumento.ProtocolList;
        }

        public Boolean SendAllData(String csData)
        {
            String error;
            // Reopens the port in export mode, writes the whole payload at once and closes it
            // again. A failed open returns false; exceptions from Write reach the caller after the
            // port is closed.
            if (!this.StartListening(out error,true)) return false;

            byte[] toSend = TSDataParserMng.ConvertStringToBytes(csData);

            try
            {
                m_cSerialPort.Write(toSend, 0, toSend.Length);
            }
            finally
            {
                m_cSerialPort.Close();
            }
            return true;
        }

        public Boolean SendData(String csData)
        {
            try
            {
                // Needs the port already open. Any failure, including a closed port or a write
                // timeout, is reported only as false.
                byte[] toSend = TSDataParserMng.ConvertStringToBytes(csData);

                m_cSerialPort.Write(toSend, 0, toSend.Length);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Boolean SendDataCR(String csData)
        {
            try
            {
                // The string overload encodes with the port's Encoding and adds CR LF after the
                // text.
                m_cSerialPort.Write(csData + "\r\n");
                return true;
            }
            catch
            {
                return false;
            }
        }
        #region Port Data Management

        private void _serialPort_DataReceived_Export(object sender, SerialDataReceivedEventArgs e)
        {
            // Each batch of incoming bytes advances the export by one Strumento call. FILE_SENDED
            // or STATION_NOT_CONNECTED ends it, and the port is stopped before subscribers hear
            // the final code.
            TSErrorCode enError = m_cCurrentProfile.Strumento.ExportDataToStation(m_cSerialPort);

            if (enError == TSErrorCode.STOP || enError == TSErrorCode.ERROR)
            {
                this.StopListening(true);
            }

            if (NewSerialDataRecieved != null)
                NewSerialDataRecieved(this, new SerialDataEventArgs("", "", enError));
        }

        void _serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // In job-list mode the three end codes are reported first and the port is stopped
            // afterwards. NON_VALID_INPUT, START_OF_TRANSMISSION and READING are reported with the
            // port left open, and any other code raises nothing.
            if (m_bIsReadLavori == true)
            {
                String csIdLavoro;
                String csXML;

                TSErrorCode enError = m_cCurrentProfile.Strumento.ReadLavoriFromStation(m_cSerialPort, out csIdLavoro, out csXML);

                //Se finito di leggere il file correttamente
                if (enError == TSErrorCode.STOP || enError == TSErrorCode.MULTILINE || enError == TSErrorCode.ERROR)
                {
                    if (NewSerialDataLavoriRecieved != null)
                    {
                        NewSerialDataLavoriRecieved(this, new SerialDataEventArgs(csIdLavoro, csXML, enError));
                    }
                    this.StopListening(false);
                }
                else
                {
                    switch(enError)
                    {
                        case TSErrorCode.PROT :
                            {
                                //Inviata una richiesta errata
                                if (NewSerialDataLavoriRecieved != null)
                                {
                                    NewSerialDataLavoriRecieved(this, new SerialDataEventArgs(csIdLavoro, csXML, enError));
                                }
                            }
                            break;
                        case TSErrorCode.PROTOCOLLO :
                        case TSErrorCode.OK :
                            {
                                //Stazione connessa e la communicazione e' iniziata
                                if (NewSerialDataLavoriRecieved != null)
                                {
                                    NewSerialDataLavoriRecieved(this, new SerialDataEventArgs(csIdLavoro, csXML, enError));
                                }
                            }
                            break;
                    }
                }
            }
            else
            {
                String csData;

                // In measurement mode, FILE_RECEIVED or STATION_NOT_CONNECTED stops the port
                // before the event is raised, so subscribers get the final data after the port is
                // closed.
                TSErrorCode enError = m_cCurrentProfile.Strumento.ReadDataFromStation(m_cSerialPort, out csData);

                if (enError == TSErrorCode.STOP || enError == TSErrorCode.ERROR)
                    this.StopListening(true);   
             
                if (NewSerialDataRecieved != null)
                    NewSerialDataRecieved(this, new SerialDataEventArgs(csData, "", enError));
            }
        }
        #endregion

        /// <summary>
        /// Sotto Mono fa le veci di DataReceived: un thread in background chiama il gestore finche'
        /// ci sono byte da leggere e la porta resta aperta.
        /// </summary>
        private void StartPolling(SerialPort cPort, SerialDataReceivedEventHandler cHandler)
        {
            Thread cThread = new Thread(() =>
            {
                try
                {
                    while (cPort.IsOpen)
                    {
                        int nBytes = cPort.BytesToRead;
                        if (nBytes > 0)
                        {
                            cHandler(cPort, null);
                            // un gestore che non legge non va richiamato a vuoto senza pausa
                            if (cPort.IsOpen && cPort.BytesToRead == nBytes)
                                Thread.Sleep(20);
                        }
                        else
                        {
                            Thread.Sleep(20);
                        }
                    }
                }
                catch
                {
                }
            });
            cThread.IsBackground = true;
            cThread.Start();
        }

        /// <summary>
        /// Stops listening to the commands incoming in the serial interface
        /// </summary>
        public void StopListening(Boolean bIsExport)
        {
            // Always ends with Dispose, so this SerialPort can't be reopened and the next transfer
            // needs StartListening to build a new one. Exceptions, such as a null port when
            // nothing was started, are swallowed.
            try
            {
                //Se la porta seriale è aperta la chiudo
                if (m_cSerialPort.IsOpen == true) 
                    m_cSerialPort.Close();

                //Tolgo l'evento relativo alla ricezione dei dati
                if (!bIsExport)
                {
                    if (SerialDataEventHandler != null)
                    {
                        this.m_cSerialPort.DataReceived -= SerialDataEventHandler;
                        SerialDataEventHandler = null;
                    }
                }
                else
                {
                    if (SerialDataExportEventHandler != null)
                    {
                        this.m_cSerialPort.DataReceived -= SerialDataExportEventHandler;
                        SerialDataExportEventHandler = null;
                    }
                }
                this.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Updates the collection of baudrates that are available
        /// </summary>
        private void UpdateBaudRateCollection()
        {
            // Opens the port briefly just to query the driver. The settable-baud bit mask is read
            // by reflection from the stream's non-public commProp field and handed to the
            // settings, which turn it into rates. An open failure is not caught here.
            this.m_cSerialPort = new SerialPort(this.m_cCurrentSerialSettings.PortName);
            this.m_cSerialPort.Open();

            object basestrim = m_cSerialPort.BaseStream;
            object commProp = basestrim.GetType().GetField("commProp", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(basestrim);
            int possibleBaudRates = (int)commProp.GetType().GetField("dwSettableBaud", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(commProp);
            this.m_cSerialPort.Close();

            this.m_cCurrentSerialSettings.UpdateBaudRateCollection(possibleBaudRates);
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            // Only an explicit Dispose detaches the read handler; a finalizer run skips that step.
            if (disposing == true)
            {
                if (this.SerialDataEventHandler != null)
                    this.m_cSerialPort.DataReceived -= this.SerialDataEventHandler;
            }
            if (this.m_cSerialPort != null)
            {
                // The port is closed before it is disposed, so an open link is released.
                if (this.m_cSerialPort.IsOpen == true)
                    this.m_cSerialPort.Close();
                this.m_cSerialPort.Dispose();
            }
        }

    }
}
