// Stand-in for GloveInputLib, the library that hands glove input to the SteamVR glove driver (an
// outside host that is not shipped here). It speaks the driver's public named-pipe input
// protocol: one pipe per hand, \\.\pipe\vrapplication\input\glove\v1\left and ...\right, each
// message one struct of float flexion[5][4], float splay[5], float joyX, joyY, then one-byte bools
// joyButton, trgButton, aButton, bButton, grab, pinch, menu, calibrate (116 bytes).
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;

namespace GloveInputLib
{
    /// <summary>
    /// One hand's input for the driver. Fingers run thumb, index, middle, ring, pinky; flexion
    /// holds four joints per finger from the root out, 0 straight to 1 fully bent; splay is
    /// -1..1, 0 straight; the stick is -1..1 on each axis.
    /// </summary>
    public class InputData
    {
        public float[] flexion = new float[20];
        public float[] splay = new float[5];
        public float joyX, joyY;
        public bool joyButton, trgButton, aButton, bButton, menu;
        /// <summary> Sent as the driver's grab. </summary>
        public bool grabTouch;
        /// <summary> Sent as the driver's pinch. </summary>
        public bool trackpad_touch;

        public byte[] ToBytes()
        {
            using var stream = new MemoryStream(116);
            using var writer = new BinaryWriter(stream);
            foreach (var value in flexion) writer.Write(value);
            foreach (var value in splay) writer.Write(value);
            writer.Write(joyX);
            writer.Write(joyY);
            foreach (var value in new[] { joyButton, trgButton, aButton, bButton, grabTouch, trackpad_touch, menu, false })
                writer.Write(value);
            return stream.ToArray();
        }
    }

    /// <summary>
    /// The client end of one hand's input pipe. Connect starts one attempt in the background, so
    /// callers may call it again until IsConnected; a failed write drops the link.
    /// </summary>
    public class GloveInputLink
    {
        public const int ConnectTimeoutMs = 1000;
        private readonly string _pipeName;
        private readonly object _gate = new();
        private NamedPipeClientStream? _pipe;

        public GloveInputLink(bool isLeft)
        {
            _pipeName = @"vrapplication\input\glove\v1\" + (isLeft ? "left" : "right");
        }

        public bool IsConnected => _pipe?.IsConnected == true;

        public void Connect()
        {
            lock (_gate)
            {
                if (_pipe != null) return;
                var pipe = new NamedPipeClientStream(".", _pipeName, PipeDirection.Out, PipeOptions.Asynchronous);
                _pipe = pipe;
                Task.Run(async () =>
                {
                    try
                    {
                        await pipe.ConnectAsync(ConnectTimeoutMs);
                    }
                    catch (Exception)
                    {
                        Drop(pipe);
                    }
                });
            }
        }

        public void Send(InputData data)
        {
            var pipe = _pipe;
            if (pipe?.IsConnected != true) return;
            try
            {
                pipe.Write(data.ToBytes());
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                Drop(pipe);
            }
        }

        public void Disconnect()
        {
            var pipe = _pipe;
            if (pipe != null) Drop(pipe);
        }

        private void Drop(NamedPipeClientStream pipe)
        {
            lock (_gate)
            {
                if (_pipe == pipe) _pipe = null;
            }
            pipe.Dispose();
        }
    }
}
