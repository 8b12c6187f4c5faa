/*
 * Streams a snapshot of both hands' calibration state to a local UDP port, for another process to
 * draw. A System.Threading.Timer fires Send at once and then every 33 ms, about 30 times a second,
 * on thread-pool threads. Each Send builds a ShowData from CalibrationManager, serializes it to
 * JSON and sends it as one datagram.
 */
using System.Net.Sockets;
using System.Text;
using System.Threading;
using HandDriverWPF;
using HandDriverWPF.Models;
using HandDriverWPF.Services;
using HandDriverWPF.Setting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace VelbeDor.libs
{
    /// <summary>
    /// Hands the hand view what it draws: ShowData, filled from CalibrationManager about 30 times
    /// a second and sent as JSON over UDP on this machine.
    /// </summary>
    public class GloveShowLink
    {
        public const int ViewPort = 9001;
        private readonly ILogger<MainWindow> _logger;
        private readonly CalibrationManager _calibrationManager;
        private readonly UdpClient _udp = new();
        /// <summary>
        /// Keeping the timer in a field keeps it referenced. An unreferenced System.Threading.Timer
        /// can be collected and stop firing.
        /// </summary>
        private readonly Timer _timer;

        public GloveShowLink(ILogger<MainWindow> logger, CalibrationManager calibrationManager)
        {
            _logger = logger;
            _calibrationManager = calibrationManager;
            // A due time of 0 can start the first Send before the constructor returns. The fields
            // Send uses are already assigned above.
            _timer = new Timer(_ => Send(), null, 0, 33);
        }

        private void Send()
        {
            // Runs on pool threads, and a tick can overlap the previous one if a send takes longer
            // than 33 ms. language is LanguageIndex parsed to int, and min_max_flag is true only
            // for a calibration status above 2. A hand with no data is sent as zero arrays,
            // ChannelCount doubles or 31 angle floats, so the JSON keeps the same shape.
            var data = new ShowData
            {
                language = int.Parse(OSCManager.LanguageIndex),
                min_max_flag = _calibrationManager.GetCalibrationStatus() > 2,
                left_offset_data = _calibrationManager.GetCalibrationInfoOffset(HandType.Left) ?? new double[CalibrationDataModel.ChannelCount],
                right_offset_data = _calibrationManager.GetCalibrationInfoOffset(HandType.Right) ?? new double[CalibrationDataModel.ChannelCount],
                left_min_data = _calibrationManager.GetCalibrationInfoMin(HandType.Left) ?? new double[CalibrationDataModel.ChannelCount],
                right_min_data = _calibrationManager.GetCalibrationInfoMin(HandType.Right) ?? new double[CalibrationDataModel.ChannelCount],
                left_max_data = _calibrationManager.GetCalibrationInfoMax(HandType.Left) ?? new double[CalibrationDataModel.ChannelCount],
                right_max_data = _calibrationManager.GetCalibrationInfoMax(HandType.Right) ?? new double[CalibrationDataModel.ChannelCount],
                left_runtime_data = _calibrationManager.GetCalibrationInfoRuntime(HandType.Left) ?? new double[CalibrationDataModel.ChannelCount],
                right_runtime_data = _calibrationManager.GetCalibrationInfoRuntime(HandType.Right) ?? new double[CalibrationDataModel.ChannelCount],
                left_angle_data = _calibrationManager.GetCalibrationDataArray(HandType.Left) ?? new float[31],
                right_angle_data = _calibrationManager.GetCalibrationDataArray(HandType.Right) ?? new float[31],
                left_version = _calibrationManager.GetCalibrationVersion(HandType.Left),
                right_version = _calibrationManager.GetCalibrationVersion(HandType.Right),
            };
            // No serializer settings are passed, so the JSON names are ShowData's member names as
            // written.
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(data));
            try
            {
                // Each call sends one datagram, so the whole JSON must fit within UDP's datagram
                // limit of about 64 KB.
                _udp.Send(bytes, bytes.Length, "127.0.0.1", ViewPort);
            }
            catch (SocketException ex)
            {
                // A socket error drops this frame only, and the next tick tries again.
                _logger.LogDebug(ex, "hand view data not sent");
            }
        }
    }
}
