/*
 * Sends the lines of LW_300.FRT, read from the executable's folder, to a device over a serial
 * port, one step per incoming reply. The constructor loads the file into m_cLines. Start opens the
 * port, hooks DataReceived and sends "a". Each DataReceived event calls ExportDataToStation, which
 * steps through m_nIdex: -2 sends "c", -3 sends "FORM/SND/" plus the position, and 0 upward sends
 * the next line. After the last line it sends Ctrl-Z and returns STOP, and the handler closes the
 * port and shows the confirmation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;

namespace Interfaces
{
    class TSExportLw300
    {
        private SerialPort m_cSerialPort = null;
        private SerialDataReceivedEventHandler SerialDataEventHandler = null;
        private EventHandler<SerialDataEventArgs> m_cNewSerialDataRecieved = null;
        private List<string> m_cLines = new List<string>();
        /// <summary>
        /// Starts at -2 because Start has already sent "a", so the first reply triggers "c"; the -1
        /// branch re-sends "a" and returns to -2.
        /// </summary>
        private int m_nIdex = -2;
        /// <summary>
        /// Appended to the FORM/SND/ command; the constructor replaces this default.
        /// </summary>
        private string m_csPosition = "3";

        /// <summary>
        /// bError stays true after a successful read; when the file is missing it is set to false,
        /// a message is shown and m_cLines stays empty.
        /// </summary>
        public TSExportLw300(string csPosition, out bool bError)
        {
            m_csPosition = csPosition;
            bError = true;
            m_cLines = new List<string>();
            string csPath = TSCommon.ExecutingAssemblyFolderPath + "\\LW_300.FRT";
            if (!System.IO.File.Exists(csPath))
            {
                bError = false;
                System.Windows.Forms.MessageBox.Show(TSCustomResource.msgAttFile + " " + csPath + " " + TSCustomResource.msgNotFound + ".");
                return;
            }
            // Lines are stored without terminators; SendDataAndWait appends "\r\n" to each.
            StreamReader reader = new StreamReader(csPath);
            string csLine;
            while ((csLine = reader.ReadLine()) != null)
            {
                m_cLines.Add(csLine);
            }
            reader.Close();
        }

        public void Start(TSSerialSettings cCurrentSerialSettings)
        {
            try
            {
                // Closing an earlier port lets Start be called again on the same instance.
                if (m_cSerialPort != null)
                {
                    if (m_cSerialPort.IsOpen)
                    {
                        m_cSerialPort.Close();
                    }
                }
                m_cSerialPort = new SerialPort(cCurrentSerialSettings.PortName, cCurrentSerialSettings.BaudRate, (Parity)cCurrentSerialSettings.Parity, cCurrentSerialSettings.DataBits, (StopBits)cCurrentSerialSettings.StopBits);

                // SerialPort raises DataReceived on a secondary thread, so the handler and its
                // MessageBox run off the UI thread.
                SerialDataEventHandler = new SerialDataReceivedEventHandler(_serialPort_DataReceived_Export);
                m_cSerialPort.DataReceived += SerialDataEventHandler;
                m_cSerialPort.Open();

                string csEnd = "\r\n";
                // Opens the exchange; the device's reply drives the first step.
                string csData = "a" + csEnd;
                byte[] endBytes = TSUtil.ConvertStringToBytes(csData);
                m_cSerialPort.Write(endBytes, 0, endBytes.Length);
            }
            catch (Exception ex)
            {
                // An open or write failure only shows its message.
                MessageBox.Show(ex.Message);
            }
        }

        private void _serialPort_DataReceived_Export(object sender, SerialDataReceivedEventArgs e)
        {
            TSErrorCode cErrorCode = ExportDataToStation(ref m_nIdex);
            if (cErrorCode == TSErrorCode.STOP || cErrorCode == TSErrorCode.ERROR)
            {
                StopListening(true);
                if (cErrorCode == TSErrorCode.STOP)
                    MessageBox.Show(TSCustomResource.msgConfOk + "\n" + TSCustomResource.msgClickImport);
            }
        }

        public TSErrorCode ExportDataToStation(ref int m_nIdex)
        {
            string csEnd = "\r\n";
            if (m_nIdex != -1)
            {
                string csData = ReadData(m_cSerialPort);

                // Reads all buffered bytes; a chunk that is empty or does not end in "\n" is
                // dropped without sending anything. For example, replies "OK\r" then "\n" in two
                // events: the first is ignored, the second advances one step.
                if (csData.Length == 0 || csData[csData.Length - 1].ToString() != "\n")
                {
                    return TSErrorCode.OK;
                }
            }

            // -1 is reached only when the caller passes it, and skips the read above.
            if (m_nIdex == -1)
            {
                m_nIdex = -2;
                if (!SendDataAndWait(m_cSerialPort, "a", csEnd))
                {
                    return TSErrorCode.ERROR;
                }
            }
            else if (m_nIdex == -2)
            {
                m_nIdex = -3;
                if (!SendDataAndWait(m_cSerialPort, "c", csEnd))
                {
                    return TSErrorCode.ERROR;
                }
            }
            else if (m_nIdex == -3)
            {
                m_nIdex = 0;
                string csUpdate = "FORM/SND/" + m_csPosition;
                if (!SendDataAndWait(m_cSerialPort, csUpdate, csEnd))
                {
                    return TSErrorCode.ERROR;
                }
            }
            else if (m_nIdex >= 0)
            {
                string csLine = "";
                // With a 10-line file, indexes 0 to 9 go out on ten successive replies; the
                // eleventh sends Ctrl-Z and returns STOP.
                if (m_nIdex >= m_cLines.Count)
                {
                    string csCtrlz = new string((char)0x1A, 1);
                    SendDataAndWait(m_cSerialPort, csCtrlz, csEnd);
                    return TSErrorCode.STOP;
                }
                else
                {
                    csLine = m_cLines[m_nIdex];
                    m_nIdex++;
                }
                SendDataAndWait(m_cSerialPort, csLine, csEnd);
            }
            return TSErrorCode.OK;
        }

        /// <summary>
        /// Reads the bytes currently buffered and converts them with TSUtil.ConvertBytesToString.
        /// </summary>
        private string ReadData(SerialPort cSerialPort)
        {
            int nPortDataLen = cSerialPort.BytesToRead;
            byte[] bytes = new byte[nPortDataLen];
            cSerialPort.Read(bytes, 0, nPortDataLen);
            return TSUtil.ConvertBytesToString(bytes);
        }

        /// <summary>
        /// Appends csEnd and writes the bytes; the reply is handled by the next DataReceived event.
        /// </summary>
        private bool SendDataAndWait(SerialPort cSerialPort, string csData, string csEnd)
        {
            csData = csData + csEnd;
            byte[] endBytes = TSUtil.ConvertStringToBytes(csData);
            cSerialPort.Write(endBytes, 0, endBytes.Length);

            return true;
        }

        /// <summary>
        /// Closes the port if open; any exception during the close is swallowed.
        /// </summary>
        public void StopListening(bool bIsExport)
        {
            try
            {
                if (m_cSerialPort.IsOpen)
                {
                    m_cSerialPort.Close();
                }
                if (m_cNewSerialDataRecieved != null)
                {
                    m_cNewSerialDataRecieved = null;
                }
            }
            catch
            {
            }
        }
    }
}
