/*
 * Drives CalibrationManager end to end through GlovePair. Frames leave a GloveReceiverStandIn and
 * pass through a real DeviceModel's serial read, then RelayDeviceManager, then the manager, whose
 * event reports each frame's status. The tests cover the calibration sequence set with
 * SetCalibrationStatus, per-hand thresholds and degree parameters with their resets, stick centre
 * and range, and the power key. The last test checks what per-hand and pair-wide calls do when
 * only one glove is present.
 */
using HandDriverWPF.Models;
using Xunit;
using static HandDriverWPF.Models.CalibrationDataModel;

namespace VelbeDor.Tests
{
    /// <summary> DeviceModel readings -> CalibrationManager -> CalibrationDataModel, as the program joins them. </summary>
    public class CalibrationManagerTests
    {
        [Fact]
        public void HandCalibrationThenWorkingAnglesAndControllerInput()
        {
            using var pair = new GlovePair();
            var manager = pair.Manager;
            // With both gloves linked the count is 2. Until a status is set, frames come back
            // Waiting.
            Assert.Equal(2, manager.GetCalibrationCount());
            Assert.Equal("UD2024A001234L", manager.GetCalibrationVersion(HandType.Left));
            Assert.Equal(CalibrationStatus.Waiting, pair.Send(HandType.Left, Frames.Flat(bend: 100)));

            manager.SetCalibrationStatus(0);
            Assert.Equal(CalibrationStatus.ZeroPose, pair.Send(HandType.Left, Frames.Flat(bend: 100)));
            pair.Send(HandType.Left, Frames.Flat(bend: 120));
            // Status 0 averages the zero pose: (100 + 120) / 2 = 110 on every channel.
            Assert.All(manager.GetCalibrationInfoOffset(HandType.Left), v => Assert.Equal(110, v));

            manager.SetCalibrationStatus(1);
            Assert.Equal(CalibrationStatus.Range, pair.Send(HandType.Left, Frames.Flat(bend: 110)));
            pair.Send(HandType.Left, Frames.Flat(bend: 1010));
            Assert.All(manager.GetCalibrationInfoMin(HandType.Left), v => Assert.Equal(110, v));
            // Status 1 keeps the lowest and highest frames, 110 and 1010.
            Assert.All(manager.GetCalibrationInfoMax(HandType.Left), v => Assert.Equal(1010, v));

            manager.SetCalibrationStatus(-2);
            manager.SetCalibrationStatus(3);
            Assert.Equal(CalibrationStatus.Working, pair.Send(HandType.Left, Frames.Flat(bend: 560, x: 500, buttons: 0x02)));
            // The runtime is (560 - 110) / (1010 - 110) = 0.5 on every channel.
            Assert.All(manager.GetCalibrationInfoRuntime(HandType.Left), v => Assert.Equal(0.5, v));
            var angles = manager.GetCalibrationDataArray(HandType.Left);
            Assert.Equal(45f, angles[(int)BoneType.Index2 * 2], 3);
            // Index3 is two thirds of Index2 (45 × 2/3 = 30), the same rule the model tests show.
            Assert.Equal(30f, angles[(int)BoneType.Index3 * 2], 3);

            var input = manager.GetGloveInputData(HandType.Left);
            // Stick x 500, with no centre or range taken, reads 500 / 1000 = 0.5.
            Assert.Equal(0.5f, input.joyX, 3);
            Assert.True(input.aButton && !input.bButton && !input.menu && !input.joyButton);
            Assert.True(input.trgButton && input.grabTouch && input.trackpad_touch);
            // flexion holds four values per finger, so [1 * 4 + 1] is the second finger's second
            // value, equal to its runtime of 0.5.
            Assert.Equal(0.5f, input.flexion[1 * 4 + 1], 3);
        }

        [Fact]
        public void ThresholdsAndDegreeParametersGoToTheRightHandAndReset()
        {
            using var pair = new GlovePair();
            var manager = pair.Manager;
            // The right-hand setters return true because that glove exists. The left hand keeps
            // its defaults: trigger 0.5, thumb on, coefficient 1.
            Assert.True(manager.SetTriggerValue(HandType.Right, 0.9f));
            Assert.True(manager.SetThumbOn(HandType.Right, false));
            manager.SetDegreeParameter(HandType.Right, 2f, BoneType.Middle1, EulerType.Pitch, ParamType.Coefficient);
            Assert.Equal(0.5f, manager.GetTriggerValue(HandType.Left));
            Assert.True(manager.GetThumbOn(HandType.Left));
            Assert.Equal(1f, manager.GetDegreeParameter(HandType.Left, BoneType.Middle1, EulerType.Pitch, ParamType.Coefficient));

            pair.Send(HandType.Right, Frames.Flat(bend: 200, x: 900).With(18, 0x01));
            // Coefficient 2 doubles Middle1: bend 200 reads 20 degrees raw, so the result is 40.
            Assert.Equal(40f, manager.GetCalibrationDataArray(HandType.Right)[(int)BoneType.Middle1 * 2], 3);
            var input = manager.GetGloveInputData(HandType.Right);
            // With the thumb switched off, joyX stays 0 and joyButton stays false, even with x at
            // 900 and value 18 set to 0x01.
            Assert.Equal(0f, input.joyX);
            Assert.False(input.joyButton);

            // Both resets are pair-wide and restore the right hand's defaults.
            manager.ResetControllerValue();
            manager.ResetDegreeParameter();
            Assert.Equal(0.5f, manager.GetTriggerValue(HandType.Right));
            Assert.True(manager.GetThumbOn(HandType.Right));
            Assert.Equal(1f, manager.GetDegreeParameter(HandType.Right, BoneType.Middle1, EulerType.Pitch, ParamType.Coefficient));
        }

        [Fact]
        public void StickCentreTravelAndDeadZone()
        {
            using var pair = new GlovePair();
            var manager = pair.Manager;
            pair.Send(HandType.Left, Frames.Flat(x: 200, y: -100));
            pair.Send(HandType.Right, Frames.Flat(x: 200, y: -100));
            // The centre is taken on both hands at (200, -100).
            manager.CalibrationCenterData();
            manager.StartCalibrationRangeData();
            pair.Send(HandType.Left, Frames.Flat(x: 600, y: -100));
            pair.Send(HandType.Left, Frames.Flat(x: 0, y: -500));
            // Range capture on the left sees 400 of travel on x (600 - 200) and 400 on y (-500 -
            // -100).
            manager.StopCalibrationRangeData();

            pair.Send(HandType.Left, Frames.Flat(x: 400, y: -300));
            var input = manager.GetGloveInputData(HandType.Left);
            Assert.Equal(0.5f, input.joyX, 3);
            // (400 - 200) / 400 = 0.5 and (-300 + 100) / 400 = -0.5.
            Assert.Equal(-0.5f, input.joyY, 3);
            pair.Send(HandType.Left, Frames.Flat(x: 900, y: -100));
            // x 900 lies 700 past the centre, which is clamped to 1.
            Assert.Equal(1f, manager.GetGloveInputData(HandType.Left).joyX, 3);
            pair.Send(HandType.Left, Frames.Flat(x: 250, y: -100));
            // x 250 is 50 from the centre, 50 / 400 = 0.125 of the travel. That is inside the 0.15
            // dead zone, so it reads 0.
            Assert.Equal(0f, manager.GetGloveInputData(HandType.Left).joyX);

            Assert.False(manager.GetPowerKeyOn());
            pair.Send(HandType.Right, Frames.Flat(buttons: 0x10));
            // Button bit 0x10, sent from the right glove, turns the power key on.
            Assert.True(manager.GetPowerKeyOn());
        }

        [Fact]
        public void WithOneHandPerHandCallsFallBackAndPairCallsDoNothing()
        {
            using var pair = new GlovePair(withRight: false);
            var manager = pair.Manager;
            Assert.False(manager.SetDeadZone(HandType.Right, 0.3f));
            Assert.Equal(-1, manager.GetDegreeParameter(HandType.Right, BoneType.Index1, EulerType.Pitch, ParamType.Offset));
            // Calls for the missing right hand return false, -1 or null instead of throwing.
            Assert.Null(manager.GetCalibrationInfoOffset(HandType.Right));

            pair.Send(HandType.Left, Frames.Flat(x: 200, buttons: 0x10));
            Assert.False(manager.GetPowerKeyOn());
            manager.CalibrationCenterData();
            pair.Send(HandType.Left, Frames.Flat(x: 200));
            // With one glove, the power key stays off and CalibrationCenterData does nothing, so x
            // 200 still reads raw as 200 / 1000 = 0.2.
            Assert.Equal(0.2f, manager.GetGloveInputData(HandType.Left).joyX, 3);
            Assert.False(manager.GetGloveInputLinkStatus());
        }
    }
}
