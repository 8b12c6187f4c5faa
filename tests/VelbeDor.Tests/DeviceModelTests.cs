/*
 * Tests DeviceModel against a GloveReceiverStandIn: linking by serial, streaming frames as
 * OnDeviceRead events, refusing unknown serials, dropping corrupted frames, and battery level
 * steps. Events arrive on the device's own reading thread. Each test therefore collects them in a
 * BlockingCollection and takes them with a timeout instead of reading a field.
 */
using System.Collections.Concurrent;
using System.Linq;
using HandDriverWPF.Events;
using HandDriverWPF.Models;
using Xunit;

namespace VelbeDor.Tests
{
    /// <summary> The serial link: receiver stand-in on a pseudo-terminal, a real DeviceModel on the other end. </summary>
    public class DeviceModelTests
    {
        [Fact]
        public void GloveLinksThenStreamsAngleFrames()
        {
            using var glove = new Glove("UD2024A001234L");
            Assert.Equal("UDST001234L", glove.Device.DeviceName);
            Assert.Equal(HandType.Left, glove.Device.HandType);
            // Linking names the device and hand from the serial. The device then sends command
            // 0x01 with the three data bytes asserted here.
            Assert.Contains(glove.Receiver.Commands, c => c.Command == 0x01 && c.Data.SequenceEqual(new byte[] { 0x02, 0x41, 0x43 }));

            var reads = new BlockingCollection<DeviceReadEventArgs>();
            glove.Device.OnDeviceRead += (_, e) => reads.Add(e);
            // With(12, -7) makes one channel negative, so the text round trip also covers a signed
            // value.
            var pose = Frames.Flat(bend: 450, x: -300, buttons: 0x02).With(12, -7);
            glove.Receiver.Pose = pose;

            Assert.True(reads.TryTake(out var read, 5000));
            // The event's Data is the frame's values as comma text, exactly what Frames.Text
            // produces.
            Assert.Equal(pose.Text(), read.Data);
            Assert.Equal(HandType.Left, read.HandType);
            Assert.Equal("UD2024A001234L", read.SerialNum);
            // A glove that is linked and streaming but not yet calibrated reports
            // PendingCalibration.
            Assert.Equal(HandConnectStatus.PendingCalibration, glove.Device.HandConnectStatus);
        }

        [Fact]
        public void SerialWithoutLSuffixIsRightHand()
        {
            using var glove = new Glove("AC2024B7654321");
            Assert.Equal("UDST7654321", glove.Device.DeviceName);
            Assert.Equal(HandType.Right, glove.Device.HandType);
        }

        [Fact]
        public void UnknownSerialIsRefusedAndAngleFramesBeforeASerialStopTheStream()
        {
            // The Glove constructor waits for the serial to be accepted, and an unknown serial
            // never meets that condition. link: false lets the test call Link itself and wait for
            // SerialNumError instead.
            using var glove = new Glove("XX2024A001234L", link: false);
            glove.Receiver.Link();
            Wait.Until(() => glove.Device.HandConnectStatus == HandConnectStatus.SerialNumError);
            Assert.Equal("", glove.Device.DeviceName);

            using var fresh = new Glove("UD2024A001234L", link: false);
            fresh.Receiver.SendValues(0x01, Frames.Flat());
            // The wait ends once the device has sent command 0xA0 in reply to an angle frame that
            // came before any serial. By then no read event has been raised.
            Wait.Until(() => fresh.Receiver.Commands.Any(c => c.Command == 0xA0));
            Assert.Empty(fresh.Device.ReadEvents);
        }

        [Fact]
        public void BadChecksumAndNoiseAreDroppedWholeFramesKept()
        {
            using var glove = new Glove("UD2024A001234L");
            var reads = new BlockingCollection<DeviceReadEventArgs>();
            glove.Device.OnDeviceRead += (_, e) => reads.Add(e);

            // The payload is each short as its high byte, then its low byte.
            var payload = Frames.Flat(bend: 111).SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray();
            glove.Receiver.SendFrame(0x01, 0x01, payload, badChecksum: true);
            // This frame has type 0x07 and two arbitrary bytes, and it must be dropped without
            // disturbing the frame that follows.
            glove.Receiver.SendFrame(0x07, 0x01, new byte[] { 0x13, 0x37 });
            glove.Receiver.SendValues(0x01, Frames.Flat(bend: 222));

            Assert.True(reads.TryTake(out var read, 5000));
            Assert.Equal(Frames.Flat(bend: 222).Text(), read.Data);
            // The 200 ms second wait shows that nothing but the 222 frame came through.
            Assert.False(reads.TryTake(out _, 200));
        }

        [Fact]
        public void BatteryLevelsRiseOnlyPastTheRaisedThresholds()
        {
            using var glove = new Glove("UD2024A001234L");
            var reads = new BlockingCollection<DeviceReadEventArgs>();
            glove.Device.OnDeviceRead += (_, e) => reads.Add(e);
            // A battery frame raises no read event. The helper follows it with an angle frame and
            // waits for that frame's event, so BatteryType has been updated when it is read.
            int Battery(short millivolts)
            {
                glove.Receiver.SendValues(0x05, millivolts);
                glove.Receiver.SendValues(0x01, Frames.Flat());
                Assert.True(reads.TryTake(out _, 5000));
                return glove.Device.BatteryType;
            }
            Assert.Equal(2, Battery(2300));   // the first reading uses the raised set: 2300 <= 2310
            Assert.Equal(2, Battery(2295));   // 3 by the plain set, but a rise must pass 2310
            Assert.Equal(3, Battery(2320));
            // Level 5 is reached straight from 3, so levels may skip steps.
            Assert.Equal(5, Battery(2600));
            Assert.Equal(4, Battery(2500));   // a fall uses the plain set
            Assert.Equal(1, Battery(2100));
        }
    }
}
