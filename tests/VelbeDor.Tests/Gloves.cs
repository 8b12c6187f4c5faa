/*
 * Test fixtures that join real DeviceModels and a CalibrationManager without scanning for
 * hardware. Glove opens a DeviceModel on a GloveReceiverStandIn's port and, unless told not to,
 * links and waits until the serial is read. RelayDeviceManager forwards each device's reads as
 * IDeviceManager.DeviceRead. GlovePair wires the gloves into a CalibrationManager and turns its
 * Calibration event into a blocking Send. Frames builds value arrays in the model's layout, and
 * Wait polls a condition until a timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using GloveReceiver;
using HandDriverWPF.Events;
using HandDriverWPF.Models;
using HandDriverWPF.Services;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace VelbeDor.Tests
{
    /// <summary>
    /// A receiver stand-in with a real DeviceModel opened on it and the glove linked, as
    /// DeviceManager.Scan leaves it (Scan itself needs Windows' WMI).
    /// </summary>
    public sealed class Glove : IDisposable
    {
        public GloveReceiverStandIn Receiver { get; }
        public DeviceModel Device { get; }

        public Glove(string serialNum, bool link = true)
        {
            Receiver = new GloveReceiverStandIn(serialNum);
            Device = new DeviceModel(Receiver.PortName, NullLogger<DeviceManager>.Instance);
            // The device is opened before any link, so tests passing link: false can drive the
            // handshake themselves.
            Device.OpenDevice();
            if (link)
            {
                Receiver.Link();
                // The glove is ready once the serial has been read and the device has sent command
                // 0x01. An unknown serial never meets this and fails after the timeout.
                Wait.Until(() => Device.SerialNum == serialNum && Receiver.Commands.Any(c => c.Command == 0x01));
            }
        }

        public void Dispose()
        {
            Device.Dispose();
            Receiver.Dispose();
        }
    }

    /// <summary> Hands DeviceModels' readings on, the way DeviceManager relays them. </summary>
    public sealed class RelayDeviceManager : IDeviceManager
    {
        private readonly DeviceModel[] _devices;
        public RelayDeviceManager(params DeviceModel[] devices)
        {
            _devices = devices;
            // Re-raises each read with its original sender.
            foreach (var device in devices) device.OnDeviceRead += (s, e) => DeviceRead?.Invoke(s, e);
        }
        public event DeviceReadEventHandler DeviceRead;
        /// <summary>
        /// Handlers are accepted and dropped, so PropertyChanged never fires.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { } remove { } }
        /// <summary>
        /// Scan returns the devices already opened; nothing is searched.
        /// </summary>
        public IList<DeviceModel> Scan() => _devices;
        public void CloseDevice() { }
    }

    /// <summary> Two gloves feeding one CalibrationManager; Send waits until the frame is parsed. </summary>
    public sealed class GlovePair : IDisposable
    {
        public Glove Left { get; } = new("UD2024A001234L");
        public Glove Right { get; }
        public CalibrationManager Manager { get; }
        private readonly BlockingCollection<(object Sender, CalibrationEventArgs Args)> _parsed = new();

        public GlovePair(bool withRight = true)
        {
            // Right is null when withRight is false, so Send must not be called for the right hand
            // then.
            Right = withRight ? new Glove("UD2024A001235R") : null;
            var devices = withRight ? new[] { Left.Device, Right.Device } : new[] { Left.Device };
            Manager = new CalibrationManager(NullLogger<CalibrationManager>.Instance, new RelayDeviceManager(devices));
            // Every parsed frame from either hand is queued with its sender, from the manager's
            // event thread.
            Manager.Calibration += (s, e) => _parsed.Add((s, e));
            // Send waits for each frame, so by the time the constructor returns the manager has
            // parsed a frame from every glove.
            Send(HandType.Left, Frames.Flat());
            if (withRight) Send(HandType.Right, Frames.Flat());
        }

        public CalibrationDataModel.CalibrationStatus Send(HandType hand, short[] values)
        {
            (hand == HandType.Left ? Left : Right).Receiver.SendValues(0x01, values);
            // Events from the other hand are taken and discarded. Each wait fails the test after 5
            // s.
            while (true)
            {
                Assert.True(_parsed.TryTake(out var item, 5000), "frame not parsed");
                // The sender is compared with the manager's calibration data object for that hand.
                if (item.Sender == Manager.GetDeviceCalibrationData(hand)) return item.Args.Status;
            }
        }

        public void Dispose()
        {
            Left.Dispose();
            Right?.Dispose();
        }
    }

    /// <summary> Frames in CalibrationDataModel's layout. </summary>
    public static class Frames
    {
        public static short[] Flat(short bend = 0, short x = 0, short y = 0, short buttons = 0)
        {
            var values = new short[CalibrationDataModel.FrameLength];
            // Stick x, stick y and the button bits are written after the loop, so indices 16 to 18
            // hold them whatever bend is.
            for (int i = 0; i < CalibrationDataModel.ChannelCount; i++) values[i] = bend;
            values[16] = x;
            values[17] = y;
            values[18] = buttons;
            return values;
        }

        public static short[] With(this short[] values, int index, short value)
        {
            // Cloning means chained With calls never change the array passed in, such as a pose
            // shared between asserts.
            var copy = (short[])values.Clone();
            copy[index] = value;
            return copy;
        }

        /// <summary>
        /// Values are joined with commas and no spaces, the same text DeviceModel reports in the
        /// read event's Data.
        /// </summary>
        public static string Text(this short[] values) => string.Join(",", values);
    }

    public static class Wait
    {
        public static void Until(Func<bool> condition, int timeoutMs = 5000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                // The deadline is checked only after a failed condition, so a condition met at the
                // deadline still passes. Otherwise the test fails with this message.
                Assert.True(DateTime.UtcNow < deadline, "condition not met in time");
                // The condition is polled every 10 ms.
                Thread.Sleep(10);
            }
        }
    }
}
