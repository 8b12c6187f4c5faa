using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HandDriverWPF.Models;
using HandDriverWPF.Services;

namespace HandDriverWPF.Setting
{
    /// <summary>
    /// Tells the hand view, over OSC (UDP on this machine), the language, how its window is shown
    /// and, once SendOffset is set, both hands' zero-pose offsets. Sent ten times a second while
    /// set up, so a view that starts later still learns them.
    /// </summary>
    public class OSCManager : IDisposable
    {
        public const int ViewPort = 9000;

        /// <summary> "0" Chinese, "1" English, "2" Japanese. </summary>
        public static string LanguageIndex = "1";
        /// <summary> Set when a calibration finishes; the next send carries the offsets and clears it. </summary>
        public static bool SendOffset;
        /// <summary> "Min" while the view is embedded in the main window, "Max" in its own window. </summary>
        public static string UnityWin = "Min";

        public static OSCManager Instance { get; } = new();

        private CalibrationManager? _calibrationManager;
        private UdpClient? _udp;
        private Timer? _timer;

        public void InitialSetup(CalibrationManager calibrationManager)
        {
            _calibrationManager = calibrationManager;
            _udp = new UdpClient();
            _timer = new Timer(_ => SendAll(), null, 0, 100);
        }

        private void SendAll()
        {
            Send("/language", LanguageIndex);
            Send("/window", UnityWin);
            if (!SendOffset) return;
            SendOffset = false;
            Send("/offset/left", _calibrationManager?.GetCalibrationInfoOffset(HandType.Left));
            Send("/offset/right", _calibrationManager?.GetCalibrationInfoOffset(HandType.Right));
        }

        /// <summary> One OSC message: the address, the type tags, then the argument. </summary>
        private void Send(string address, object? argument)
        {
            var message = new List<byte>(Padded(address));
            if (argument is string text)
            {
                message.AddRange(Padded(",s"));
                message.AddRange(Padded(text));
            }
            else if (argument is double[] values)
            {
                message.AddRange(Padded("," + new string('f', values.Length)));
                foreach (var value in values)
                {
                    var bytes = new byte[4];
                    BinaryPrimitives.WriteSingleBigEndian(bytes, (float)value);
                    message.AddRange(bytes);
                }
            }
            else return;
            try
            {
                _udp?.Send(message.ToArray(), message.Count, "127.0.0.1", ViewPort);
            }
            catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException) { }
        }

        /// <summary> ASCII with a terminating zero, padded to a multiple of four bytes. </summary>
        private static byte[] Padded(string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text);
            return bytes.Concat(new byte[4 - bytes.Length % 4]).ToArray();
        }

        public void Dispose()
        {
            _timer?.Dispose();
            _udp?.Dispose();
            _udp = null;
        }
    }
}
