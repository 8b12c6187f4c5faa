// Stand-in for the glove's USB serial receiver (a device, not shipped here), on Linux. It opens a
// pseudo-terminal: PortName is the end that DeviceModel opens as a serial port, and this class
// plays the receiver on the other end, with DeviceModel's frame format. Frames to the PC:
// AA 55, address, command, data type, length, payload XOR 0x81, checksum (byte sum from the
// address to the last payload byte). Commands from the PC: 55 AA, address, command, length, data,
// checksum. Serial.Open needs libmodemlines.so (modemlines.c beside this file) preloaded.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace GloveReceiver
{
    public sealed class GloveReceiverStandIn : IDisposable
    {
        private const int O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1;
        private readonly int _master, _slave;
        private readonly object _writeGate = new();
        private readonly Thread _reader, _streamer;
        private volatile bool _disposed;

        /// <summary> The serial number the glove reports when it links; a trailing L makes it a left glove. </summary>
        public string SerialNum { get; }
        public string PortName { get; }
        /// <summary> The values each angle frame carries while streaming (after the StartReceive command). </summary>
        public short[] Pose { get; set; } = Array.Empty<short>();
        public bool Streaming { get; private set; }
        public byte Channel { get; private set; } = 1;
        public string FirmwareVersion { get; set; } = "1.0.0";
        /// <summary> Every command received, as (command, data). </summary>
        public ConcurrentQueue<(byte Command, byte[] Data)> Commands { get; } = new();

        public GloveReceiverStandIn(string serialNum)
        {
            SerialNum = serialNum;
            _master = posix_openpt(O_RDWR | O_NOCTTY);
            if (_master < 0 || grantpt(_master) != 0 || unlockpt(_master) != 0)
                throw new InvalidOperationException($"no pseudo-terminal: errno {Marshal.GetLastWin32Error()}");
            var name = new byte[128];
            ptsname_r(_master, name, name.Length);
            PortName = Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0));
            // Held open so the master keeps working between the serial port's opens, and made raw
            // so bytes pass unchanged before the serial port sets its own mode.
            _slave = open(PortName, O_RDWR | O_NOCTTY);
            var termios = new byte[256];
            tcgetattr(_slave, termios);
            cfmakeraw(termios);
            tcsetattr(_slave, 0, termios);

            _reader = new Thread(ReadLoop) { IsBackground = true };
            _reader.Start();
            _streamer = new Thread(StreamLoop) { IsBackground = true };
            _streamer.Start();
        }

        /// <summary> The glove links: link state 1 and the serial number (command 0x07). </summary>
        public void Link() => SendFrame(0x07, 0x01, new byte[] { 1 }.Concat(Encoding.ASCII.GetBytes(SerialNum)).ToArray());

        /// <summary> Values as big-endian Int16, the way angle (0x01) and battery (0x05) frames carry them. </summary>
        public void SendValues(byte command, params short[] values)
        {
            var payload = values.SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray();
            SendFrame(command, 0x01, payload);
        }

        public void SendFrame(byte command, byte dataType, byte[] payload, bool badChecksum = false)
        {
            var frame = new List<byte> { 0xAA, 0x55, 0x01, command, dataType, (byte)payload.Length };
            frame.AddRange(payload.Select(b => (byte)(b ^ 0x81)));
            byte sum = 0;
            for (int i = 2; i < frame.Count; i++) sum += frame[i];
            frame.Add(badChecksum ? (byte)(sum + 1) : sum);
            Write(frame.ToArray());
        }

        private void Write(byte[] bytes)
        {
            lock (_writeGate)
            {
                if (!_disposed) write(_master, bytes, bytes.Length);
            }
        }

        private void Answer(byte command, byte[] data)
        {
            Commands.Enqueue((command, data));
            switch (command)
            {
                case 0x01: Streaming = true; break;
                case 0xA0: Streaming = false; break;
                case 0x06:
                case 0x07: Link(); break;
                case 0x08: Channel = data.Length > 0 ? data[0] : Channel; break;
                case 0x09: SendFrame(0x09, 0x01, new[] { Channel }); break;
                case 0x0B: SendFrame(0x0B, 0x01, new byte[] { 0 }.Concat(Encoding.ASCII.GetBytes(FirmwareVersion)).ToArray()); break;
            }
        }

        private void ReadLoop()
        {
            var pending = new List<byte>();
            var buffer = new byte[512];
            var poll = new PollFd { fd = _master, events = POLLIN };
            while (!_disposed)
            {
                if (poll_(ref poll, 1, 50) <= 0) continue;
                int n = (int)read(_master, buffer, buffer.Length);
                if (n <= 0) continue;
                pending.AddRange(buffer.Take(n));
                while (true)
                {
                    int start = pending.FindIndex(b => b == 0x55);
                    if (start < 0) { pending.Clear(); break; }
                    pending.RemoveRange(0, start);
                    if (pending.Count < 5) break;
                    if (pending[1] != 0xAA) { pending.RemoveAt(0); continue; }
                    int length = pending[4];
                    if (pending.Count < length + 6) break;
                    var frame = pending.Take(length + 6).ToArray();
                    pending.RemoveRange(0, length + 6);
                    byte sum = 0;
                    for (int i = 2; i < frame.Length - 1; i++) sum += frame[i];
                    if (sum == frame[^1]) Answer(frame[3], frame.Skip(5).Take(length).ToArray());
                }
            }
        }

        private void StreamLoop()
        {
            while (!_disposed)
            {
                if (Streaming && Pose.Length > 0) SendValues(0x01, Pose);
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            lock (_writeGate) _disposed = true;
            _reader.Join();
            _streamer.Join();
            close(_slave);
            close(_master);
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PollFd { public int fd; public short events; public short revents; }

        [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
        [DllImport("libc")] private static extern int grantpt(int fd);
        [DllImport("libc")] private static extern int unlockpt(int fd);
        [DllImport("libc")] private static extern int ptsname_r(int fd, byte[] buf, nint len);
        [DllImport("libc")] private static extern int open(string path, int flags);
        [DllImport("libc")] private static extern int close(int fd);
        [DllImport("libc")] private static extern nint read(int fd, byte[] buf, nint count);
        [DllImport("libc")] private static extern nint write(int fd, byte[] buf, nint count);
        [DllImport("libc", EntryPoint = "poll")] private static extern int poll_(ref PollFd fds, int nfds, int timeout);
        [DllImport("libc")] private static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] private static extern int tcsetattr(int fd, int actions, byte[] termios);
    }
}
