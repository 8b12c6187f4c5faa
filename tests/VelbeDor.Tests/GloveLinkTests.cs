using System;
using System.IO.Pipes;
using System.Threading.Tasks;
using HandDriverWPF.Models;
using Xunit;

namespace VelbeDor.Tests
{
    /// <summary>
    /// The link to the SteamVR glove driver; each test plays the driver with the server end of its
    /// input pipes (the pipe names are fixed, so these tests run one at a time).
    /// </summary>
    public class GloveLinkTests
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        private static NamedPipeServerStream Driver(string hand) =>
            new(@"vrapplication\input\glove\v1\" + hand, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);

        [Fact]
        public async Task InputReachesTheDriverWhileBothLinksAreUp()
        {
            using var pair = new GlovePair();
            using var left = Driver("left");
            using var right = Driver("right");
            var connected = Task.WhenAll(left.WaitForConnectionAsync(), right.WaitForConnectionAsync());
            pair.Manager.ConnectGloveInputLink();
            await connected.WaitAsync(Timeout);
            Wait.Until(pair.Manager.GetGloveInputLinkStatus);

            pair.Send(HandType.Left, Frames.Flat(bend: 450, x: 1000, buttons: 0x02 | 0x08));
            var message = new byte[116];
            await left.ReadExactlyAsync(message).AsTask().WaitAsync(Timeout);
            Assert.Equal(0.5f, BitConverter.ToSingle(message, (1 * 4 + 1) * 4), 3);
            Assert.Equal(1f, BitConverter.ToSingle(message, 25 * 4), 3);
            // joyButton, trgButton, aButton, bButton, grab, pinch, menu, calibrate: half bent fingers sit in the default bands
            Assert.Equal(new byte[] { 0, 1, 1, 0, 1, 1, 1, 0 }, message[108..]);

            right.Dispose();
            pair.Send(HandType.Right, Frames.Flat());
            Assert.False(pair.Manager.GetGloveInputLinkStatus());
        }

        [Fact]
        public async Task LinkStaysDownWithoutTheDriverAndDropsOnDisconnect()
        {
            var model = new CalibrationDataModel(HandType.Right);
            model.ConnectGloveLink();
            await Task.Delay(1500);
            Assert.False(model.GetGloveLinkStatus());

            using var driver = Driver("right");
            var connected = driver.WaitForConnectionAsync();
            model.ConnectGloveLink();
            await connected.WaitAsync(Timeout);
            Wait.Until(model.GetGloveLinkStatus);
            model.DisconnectGloveLink();
            Assert.False(model.GetGloveLinkStatus());
            Assert.Equal(0, await driver.ReadAsync(new byte[1]).AsTask().WaitAsync(Timeout));
        }
    }
}
