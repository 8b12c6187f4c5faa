using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;
using HandDriverWPF;
using HandDriverWPF.Models;
using HandDriverWPF.Services;
using Microsoft.Extensions.Logging;

namespace VelbeDor.libs
{
    /// <summary>
    /// The SteamVR glove driver's haptic requests. The driver connects to one pipe per hand,
    /// \\.\pipe\vrapplication\haptics\left and ...\right, and writes each request as float
    /// duration (seconds), frequency (Hz) and amplitude (0..1); each becomes a vibration of that
    /// glove, duration times frequency pulses at amplitude times 255. Dispose stops listening.
    /// </summary>
    public class GloveOutputLink : IDisposable
    {
        private readonly ILogger<MainWindow> _logger;
        private readonly DeviceManager? _deviceManager;
        private readonly CancellationTokenSource _stop = new();

        public GloveOutputLink(ILogger<MainWindow> logger, MainWindow main, DeviceManager? deviceManager)
        {
            _logger = logger;
            _deviceManager = deviceManager;
            Task.Run(() => Serve(HandType.Left));
            Task.Run(() => Serve(HandType.Right));
        }

        private async Task Serve(HandType hand)
        {
            var name = @"vrapplication\haptics\" + (hand == HandType.Left ? "left" : "right");
            var request = new byte[12];
            while (!_stop.IsCancellationRequested)
            {
                try
                {
                    using var pipe = new NamedPipeServerStream(name, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                    await pipe.WaitForConnectionAsync(_stop.Token);
                    while (true)
                    {
                        await pipe.ReadExactlyAsync(request, _stop.Token);
                        float duration = BitConverter.ToSingle(request, 0), frequency = BitConverter.ToSingle(request, 4), amplitude = BitConverter.ToSingle(request, 8);
                        var pulses = (byte)Math.Clamp(Math.Round(duration * frequency), 1, 255);
                        var strength = (byte)Math.Clamp(Math.Round(amplitude * 255), 0, 255);
                        _deviceManager?.SendVibration(hand, 1, pulses, strength);
                    }
                }
                catch (OperationCanceledException)
                {
                    return;
                }
                catch (EndOfStreamException)
                {
                    // The driver went away; wait for it to connect again.
                }
                catch (IOException ex)
                {
                    _logger.LogError(ex, "haptics pipe {Name}", name);
                    await Task.Delay(1000);
                }
            }
        }

        public void Dispose() => _stop.Cancel();
    }
}
