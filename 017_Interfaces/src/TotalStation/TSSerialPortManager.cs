/*
 * Keeps one SerialPort for the active profile and hands all protocol work to that profile's
 * Strumento object; this class only opens, closes and routes. A caller sets CurrentProfile, calls
 * StartListening to open the port with the receive handler bound, then calls
 * StartReadLavoriFromStation or StartReadDataFromStation to begin a transfer. Each DataReceived
 * callback reads through Strumento and raises one of two events, chosen by IsReadLavori, and
 * closes the port when input ends. A PortName change on the settings probes the port's settable
 * baud rates, while SendAllData opens the port without a handler, writes everything and closes it.
 */
using System;
using System.IO.Ports;
using System.Reflection;
using Interfaces;

namespace TotalStation
{
	public class TSSerialPortManager : IDisposable
	{
		#region Variables
		#region FIELDS
		private byte[] m_cBuffer = new byte[50];
		private string m_cLatestRecieved = string.Empty;

		/// <summary>
		/// Methods other than ExportDataToStation dereference this without a null check, so it must
		/// be assigned before any port is opened or read.
		/// </summary>
		private TSProfile m_cCurrentProfile;
		/// <summary>
		/// The constructor subscribes to PropertyChanged only on this initial instance; an instance
		/// assigned later through either property gets no handler from this class.
		/// </summary>
		private TSSerialSettings m_cCurrentSerialSettings = new TSSerialSettings();

		/// <summary>
		/// Replaced on every StartListening and on every baud probe; all reads, writes and closes
		/// go to whichever instance is current.
		/// </summary>
		private SerialPort m_cSerialPort;
		#endregion FIELDS
		#region EVENTS
		public event EventHandler<SerialDataEventArgs>	NewSerialDataRecieved;
		public event EventHandler<SerialDataEventArgs>	NewSerialDataLavoriRecieved;
		#endregion EVENTS
		#region PROPERTIES
		#region Public
		/// <summary>
		/// True routes DataReceived to ReadLavoriFromStation and NewSerialDataLavoriRecieved, false
		/// to ReadDataFromStation and NewSerialDataRecieved.
		/// </summary>
		public bool						IsReadLavori { get; set; }
		public TSProfile				CurrentProfile
		{
			get { return m_cCurrentProfile; }
			set
			{
				m_cCurrentProfile = value;
				// A null value throws here, because SerialSettings is read at once.
				m_cCurrentSerialSettings = m_cCurrentProfile.SerialSettings;
			}
		}
		public TSSerialSettings			CurrentSerialSettings
		{
			get { return m_cCurrentSerialSettings; }
			set
			{
				m_cCurrentSerialSettings = value;
			}
		} 
		#endregion Public
		#endregion PROPERTIES 
		#endregion Variables

		#region Constructor / Destructor
		public TSSerialPortManager()
		{
			m_cCurrentSerialSettings.PropertyChanged += _currentSerialSettings_PropertyChanged;
			// With no ports on the machine, PortName is left at whatever the settings object
			// holds.
			if (m_cCurrentSerialSettings.PortNameCollection.Length > 0)
			{
				m_cCurrentSerialSettings.PortName = m_cCurrentSerialSettings.PortNameCollection[0];
			}
		}

		~TSSerialPortManager()
		{
			// Passing false keeps the handler attached, but the port is still closed and disposed.
			Dispose( false );
		}
		#endregion Contructor / Destructor

		#region Methods
		#region Private
		private void _currentSerialSettings_PropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs e )
		{
			if ( e.PropertyName.Equals( "PortName" ) )
			{
				UpdateBaudRateCollection();
			}
		}

		#region Serial port interface methods
		private void _serialPort_DataReceived_Export( object sender, SerialDataReceivedEventArgs e )
		{
		    //	Send current sample
			TSErrorCode cRetVal = m_cCurrentProfile.Strumento.ExportDataToStation( m_cSerialPort, "" );
			if ( TSErrorCode.TS_END_INPUT == cRetVal )
			{
				StopListening();
			}
		}

		/// <summary>
		/// SerialPort raises DataReceived on a worker thread, so both events reach subscribers off
		/// the UI thread, and Windows Forms handlers must marshal before touching controls.
		/// </summary>
		private void _serialPort_DataReceived( object sender, SerialDataReceivedEventArgs e )
		{
            if (IsReadLavori)
            {
                string csDatumLavoro;
                string csUlazneDatoteke;
                TSErrorCode retval = m_cCurrentProfile.Strumento.ReadLavoriFromStation(m_cSerialPort, out csDatumLavoro, out csUlazneDatoteke);

                // On end of input the event is raised before StopListening, so subscribers get the
                // last record while the port is still open.
                if (retval == TSErrorCode.TS_END_INPUT)
                {
                    if (NewSerialDataLavoriRecieved != null)
                    {
                        NewSerialDataLavoriRecieved(this, new SerialDataEventArgs(csDatumLavoro, csUlazneDatoteke, retval));
                    }

                    //	No more data just stop serial port
                    StopListening();
                }
                else if (retval == TSErrorCode.TS_ERR_UNCOMPLETE)
                {
                    if (NewSerialDataLavoriRecieved != null)
                    {
                        NewSerialDataLavoriRecieved(this, new SerialDataEventArgs(csDatumLavoro, csUlazneDatoteke, retval));
                    }

                    return;
                }
                else if (retval != TSErrorCode.TS_OK)
                {
                    return;
                }
                else
                {
                    //	Send current sample
                    if (NewSerialDataLavoriRecieved != null)
                    {
                        NewSerialDataLavoriRecieved(this, new SerialDataEventArgs(csDatumLavoro, csUlazneDatoteke, retval));
                    }
                }
            }
            else
            {
                string csLavStanica;

                TSErrorCode retval = m_cCurrentProfile.Strumento.ReadDataFromStation(m_cSerialPort, out csLavStanica);

                // Unlike the lavori branch, the port closes first and then the event fires for
                // every return code, errors included.
                if (retval == TSErrorCode.TS_END_INPUT)
                {
                    //	No more data just stop serial port
                    StopListening();
                }

                //	Send current sample
                if (NewSerialDataRecieved != null)
                {
                    NewSerialDataRecieved(this, new SerialDataEventArgs(csLavStanica, "", retval));
                }
            }
		}
		#endregion Serial port interface methods
		#endregion Private

		#region Public
		public bool StartListening(out string csError, bool bIsExport)
		{
			csError = "";
			try
			{
				//	Close old port if open
				if ((null != m_cSerialPort) && (true == m_cSerialPort.IsOpen))
				{
					m_cSerialPort.Close();
				}

				//	Create new serial port
				m_cSerialPort = new SerialPort( m_cCurrentSerialSettings.PortName,
												m_cCurrentSerialSettings.BaudRate,
												(Parity)m_cCurrentSerialSettings.Parity,
												m_cCurrentSerialSettings.DataBits,
												(StopBits)m_cCurrentSerialSettings.StopBits );

				//	If event handler is not null bind it
				if ( false == bIsExport )
				{
					m_cSerialPort.DataReceived += _serialPort_DataReceived;
				}

				//	Open port
				m_cSerialPort.Open();
			}
			catch ( Exception ex )
			{
				// Open failures, such as a busy or missing port, are reported as the exception
				// message and false.
				csError = ex.Message;
				return false;
			}

			return true;
		}

		public bool StartReadDataFromStation(string csIdLavoro, string csProtocollo)
		{
			// Expects StartListening to have created the port; otherwise Strumento receives a null
			// port.
			return m_cCurrentProfile.Strumento.StartReadDataFromStation( m_cSerialPort, csIdLavoro , csProtocollo);
		}

        public TSErrorCode StartReadLavoriFromStation()
        {
            return m_cCurrentProfile.Strumento.StartReadLavoriFromStation(m_cSerialPort);
        }

		public TSErrorCode ExportDataToStation( string csNomeLav )
		{
			if ( m_cCurrentProfile == null )
			{
				// A missing profile returns the same code as a finished transfer.
				return TSErrorCode.TS_END_INPUT;
			}

			//	Initialize exporting to station
			TSErrorCode ret = m_cCurrentProfile.Strumento.ExportDataToStation( m_cSerialPort, csNomeLav );

			return ret;
		}

		public bool SendAllData(string csData)
		{
			//	Open port without event handler
			string csError;
			// Closes any listening port and reopens it without the receive handler.
			bool ok = StartListening( out csError, true );

			if ( false == ok )
			{
				return false;
			}

			//	Convert string to bytes
			Byte[] rawData = TSDataParserMng.ConvertStringToBytes( csData );

			try
			{
				//	Send all data
				m_cSerialPort.Write( rawData, 0, rawData.Length );
			}
			finally
			{
				//	Close serial port
				m_cSerialPort.Close();
			}

			return true;
		}

		public bool SendData( string csData )
		{
			try
			{
				//	Convert string to bytes
				Byte[] rawData = TSDataParserMng.ConvertStringToBytes( csData );

				//	Send one sample
				m_cSerialPort.Write( rawData, 0, rawData.Length );
				
				return true;
			}
			catch (Exception)
			{

				return false;
			}
		}

		public void StopListening()
		{
			try
			{
                // Exceptions are swallowed, so calling this with no port, or from the receive
                // handler while the port is closing, does not throw.
                m_cSerialPort.Close();
			}
			catch (Exception)
			{
			}
		}

		private void UpdateBaudRateCollection()
		{
			if ((null != m_cSerialPort) && (true == m_cSerialPort.IsOpen))
			{
				m_cSerialPort.Close();
			}
			m_cSerialPort = new SerialPort( m_cCurrentSerialSettings.PortName );
			// The port is opened only to read its capabilities; if it is busy the exception
			// propagates to whoever set PortName.
			m_cSerialPort.Open();

			//	Find settable baud rate with reflection
			object commProp = m_cSerialPort.BaseStream.GetType().GetField( "commProp", BindingFlags.Instance | BindingFlags.NonPublic ).GetValue( m_cSerialPort.BaseStream );
			// dwSettableBaud is the Win32 COMMPROP bitmask of supported rates, read from the
			// stream's private field and passed as-is to the settings to build their list.
			int settableBaud = (int) commProp.GetType().GetField( "dwSettableBaud", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic ).GetValue( commProp );

			m_cSerialPort.Close();
			m_cCurrentSerialSettings.UpdateBaudRateCollection(settableBaud);
		}
		#endregion Public
		#endregion Methods


		#region IDisposable Support
		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The handler is detached only on explicit Dispose, since a finalizer must not rely on
			// other managed objects.
			if (disposing && null != m_cSerialPort)
			{
				m_cSerialPort.DataReceived -= _serialPort_DataReceived;
			}

			if (null != m_cSerialPort)
			{
				if ( true == m_cSerialPort.IsOpen )
				{
					m_cSerialPort.Close();
				}
				m_cSerialPort.Dispose();
			}
		}
		#endregion IDisposable Support
	}
}
