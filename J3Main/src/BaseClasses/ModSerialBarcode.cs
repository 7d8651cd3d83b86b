using System;
using System.IO.Ports;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// 시리얼(COM) 바코드 스캐너. Written from its callers (MainWindow opens it at start and closes it at the end when
    /// Settings.SerialUse is on; PrefPanel_19_PC opens/closes it when the option changes); the first commit has no file
    /// of it. The port takes the PC settings (SerialPortName, SerialBaudRate, SerialDataBits, SerialParity,
    /// SerialStopBits). Each scanned line goes into the focused text box followed by Enter, as a keyboard scanner's would.
    /// With no scanner on the port, opening fails and nothing is read.
    /// </summary>
    public static class ModSerialBarcode
    {
        private static SerialPort m_SerialPort;
        private static readonly StringBuilder m_sbRead = new StringBuilder();

        public static bool OpenPortSerial()
        {
            ClosePortSerial();

            Properties.Settings set = Properties.Settings.Default;
            Parity parity;
            if (!Enum.TryParse(set.SerialParity, true, out parity))
                parity = Parity.None;
            StopBits stopBits = set.SerialStopBits >= 2 ? StopBits.Two : (set.SerialStopBits > 1 ? StopBits.OnePointFive : StopBits.One);

            try
            {
                m_SerialPort = new SerialPort(set.SerialPortName, set.SerialBaudRate, parity, set.SerialDataBits, stopBits);
                m_SerialPort.DataReceived += SerialPort_DataReceived;
                m_SerialPort.Open();
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("[SerialBarcode] " + set.SerialPortName + ": " + ex.Message);
                m_SerialPort = null;
                return false;
            }
        }

        public static void ClosePortSerial()
        {
            if (m_SerialPort == null)
                return;

            m_SerialPort.DataReceived -= SerialPort_DataReceived;
            if (m_SerialPort.IsOpen)
                m_SerialPort.Close();
            m_SerialPort.Dispose();
            m_SerialPort = null;
            m_sbRead.Clear();
        }

        private static void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            m_sbRead.Append(((SerialPort)sender).ReadExisting());

            string sRead = m_sbRead.ToString();
            int iEnd;
            while ((iEnd = sRead.IndexOfAny(new[] { '\r', '\n' })) >= 0)
            {
                string sCode = sRead.Substring(0, iEnd).Trim();
                sRead = sRead.Substring(iEnd + 1);
                if (sCode != string.Empty)
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => InputBarcode(sCode)));
            }
            m_sbRead.Clear().Append(sRead);
        }

        /// <summary>
        /// 포커스된 입력칸에 바코드를 넣고 Enter.
        /// </summary>
        private static void InputBarcode(string _sCode)
        {
            TextBox txt = Keyboard.FocusedElement as TextBox;
            if (txt == null)
                return;

            txt.SelectedText = _sCode;
            txt.CaretIndex = txt.SelectionStart + txt.SelectionLength;

            PresentationSource source = PresentationSource.FromVisual(txt);
            if (source != null)
                txt.RaiseEvent(new KeyEventArgs(Keyboard.PrimaryDevice, source, 0, Key.Enter) { RoutedEvent = Keyboard.KeyDownEvent });
        }
    }
}
