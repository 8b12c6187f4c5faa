using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using HandDriverWPF;
using HandDriverWPF.Services;

namespace VelbeDor.libs
{
    /// <summary>
    /// The hand view's requests to the main window, one word per UDP datagram on this machine:
    /// "calibrate" opens the hand calibration as the glove's power key does, "close" closes the
    /// view, "status" is answered with CalibrationManager's calibration status.
    /// </summary>
    public class UDPClient
    {
        public const int ListenPort = 9002;
        private readonly MainWindow _main;
        private readonly CalibrationManager _calibrationManager;
        private readonly UdpClient _udp;

        public UDPClient(MainWindow main, CalibrationManager calibrationManager)
        {
            _main = main;
            _calibrationManager = calibrationManager;
            _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, ListenPort));
            _ = ReceiveLoop();
        }

        private async Task ReceiveLoop()
        {
            while (true)
            {
                UdpReceiveResult request;
                try
                {
                    request = await _udp.ReceiveAsync().ConfigureAwait(false);
                }
                catch (SocketException)
                {
                    continue;
                }
                switch (Encoding.ASCII.GetString(request.Buffer).Trim())
                {
                    case "calibrate":
                        _ = _main.Dispatcher.BeginInvoke(new Action(_main.Calibrate));
                        break;
                    case "close":
                        _ = _main.Dispatcher.BeginInvoke(new Action(_main.CloseHandView));
                        break;
                    case "status":
                        var reply = Encoding.ASCII.GetBytes(_calibrationManager.GetCalibrationStatus().ToString());
                        await _udp.SendAsync(reply, reply.Length, request.RemoteEndPoint).ConfigureAwait(false);
                        break;
                }
            }
        }
    }
}
