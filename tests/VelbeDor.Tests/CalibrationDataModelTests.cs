/*
 * Tests CalibrationDataModel directly, feeding it comma-separated frames from Frames together with
 * a calibration status per frame. They pin down how status 0 averages a zero pose, how status 1
 * tracks a range and status 3 maps readings onto it. They also check that malformed frames leave
 * all stored state alone. Other tests cover how per-bone degree parameters scale, shift and blend
 * angles, and where the controller thresholds fall.
 */
using System;
using System.Globalization;
using System.Linq;
using GloveInputLib;
using HandDriverWPF.Models;
using Xunit;
using static HandDriverWPF.Models.CalibrationDataModel;

namespace VelbeDor.Tests
{
    /// <summary> The rules CalibrationDataModel applies to each frame. </summary>
    public class CalibrationDataModelTests
    {
        /// <summary>
        /// xUnit builds a new test-class instance for each test, so each test starts with a fresh
        /// left-hand model.
        /// </summary>
        private readonly CalibrationDataModel _model = new(HandType.Left);

        /// <summary>
        /// Every frame carries the same serial, which the model keeps as _Version.
        /// </summary>
        private CalibrationStatus Parse(short[] values, int status) => _model.DataParse(values.Text(), status, "UD2024A001234L");

        [Fact]
        public void EachCaptureRunStartsAfreshAndOtherStatusesCaptureNothing()
        {
            Parse(Frames.Flat(bend: 100), 0);
            Parse(Frames.Flat(bend: 200), 0);
            // Two status-0 frames average: (100 + 200) / 2 = 150.
            Assert.Equal(150, _model.GetCalibrationInfoOffset()[0]);
            Assert.Equal(CalibrationStatus.Waiting, Parse(Frames.Flat(bend: 700), 2));
            Assert.Equal(CalibrationStatus.Waiting, Parse(Frames.Flat(bend: 700), -2));
            // Statuses 2 and -2 return Waiting and capture nothing, so the offset stays 150.
            Assert.Equal(150, _model.GetCalibrationInfoOffset()[0]);
            Parse(Frames.Flat(bend: 400), 0);
            // A new status-0 run after another status starts over, giving 400 and not (100 + 200 +
            // 400) / 3.
            Assert.Equal(400, _model.GetCalibrationInfoOffset()[0]);

            Parse(Frames.Flat(bend: 100), 1);
            Parse(Frames.Flat(bend: 500), 1);
            Parse(Frames.Flat(bend: 900), 3);
            // Status 1 captured a range of 100 to 500. The status-3 frame at 900 maps to (900 -
            // 100) / (500 - 100) = 2, which is clamped to 1.
            Assert.Equal(new[] { 100.0, 500.0 }, new[] { _model.GetCalibrationInfoMin()[5], _model.GetCalibrationInfoMax()[5] });
            Assert.Equal(1, _model.GetCalibrationInfoRuntime()[5]);
            Parse(Frames.Flat(bend: 300), 1);
            // A new status-1 run resets the range to its first frame, so min and max are both 300.
            Assert.Equal(new[] { 300.0, 300.0 }, new[] { _model.GetCalibrationInfoMin()[5], _model.GetCalibrationInfoMax()[5] });
            Parse(Frames.Flat(bend: 300), 3);
            // With min equal to max, the runtime is 0 instead of a division by zero.
            Assert.Equal(0, _model.GetCalibrationInfoRuntime()[5]);
        }

        [Fact]
        public void BadFramesChangeNothing()
        {
            // This working frame sets the input data and the serial that the rejected frames must
            // not touch.
            Parse(Frames.Flat(bend: 300, buttons: 0x02), 3);
            var input = _model.GetInputData();
            Assert.Equal(CalibrationStatus.DataError, _model.DataParse("1,2,3", 3, ""));
            Assert.Equal(CalibrationStatus.DataError, _model.DataParse(Frames.Flat().Text().Replace("0,0", "0,x"), 3, ""));
            // The three rejects are too few values, a non-number, and 40000, which lies beyond
            // short's range. The last one is rejected even under status 0, so the zero-pose offset
            // stays 0.
            Assert.Equal(CalibrationStatus.DataError, _model.DataParse(Frames.Flat().Text().Replace("0,0", "0,40000"), 0, ""));
            // Assert.Same shows that a rejected frame does not even replace the InputData
            // instance.
            Assert.Same(input, _model.GetInputData());
            Assert.Equal(0, _model.GetCalibrationInfoOffset()[0]);
            Assert.Equal("UD2024A001234L", _model._Version);
        }

        [Fact]
        public void DegreeParametersScaleShiftSmoothAndReset()
        {
            _model.SetDegreeParameter(2, BoneType.Ring2, EulerType.Pitch, ParamType.Coefficient);
            _model.SetDegreeParameter(10, BoneType.Ring2, EulerType.Pitch, ParamType.Offset);
            _model.SetDegreeParameter(0.5f, BoneType.Ring2, EulerType.Pitch, ParamType.Balance);
            // Each bone has two entries in the array, with pitch first.
            float Ring2() => _model.GetEulerAngleDataArray(true)[(int)BoneType.Ring2 * 2];

            Parse(Frames.Flat(bend: 100), 3);
            // Bend 100 reads 10 degrees raw (see the reset case below). The scaled value is 2 × 10
            // + 10 = 30, and balance 0.5 moves halfway from 0, giving 15.
            Assert.Equal(15f, Ring2(), 3);
            Parse(Frames.Flat(bend: 100), 3);
            // The second frame moves halfway from 15 toward 30, giving 22.5. Ring1 has no
            // parameters, so it stays at the raw 10.
            Assert.Equal(22.5f, Ring2(), 3);
            Assert.Equal(10f, _model.GetEulerAngleDataArray(true)[(int)BoneType.Ring1 * 2], 3);

            _model.ResetDegreeParameter();
            Assert.Equal(1f, _model.GetDegreeParameter(BoneType.Ring2, EulerType.Pitch, ParamType.Balance));
            Parse(Frames.Flat(bend: 100), 3);
            Assert.Equal(10f, Ring2(), 3);
            // false returns radians: 10 × π / 180.
            Assert.Equal(10f * MathF.PI / 180f, _model.GetEulerAngleDataArray(false)[(int)BoneType.Ring2 * 2], 4);
        }

        [Fact]
        public void ControllerBandsAndSwitches()
        {
            Parse(Frames.Flat(bend: 0), 1);
            // A range of 0 to 1000 makes a raw value v read as v / 1000.
            Parse(Frames.Flat(bend: 1000), 1);
            InputData Hand(short thumb, short index, short rest)
            {
                // Channels 2 and 3 carry the thumb and channels 4 and 5 the index finger. Every
                // other channel gets rest.
                var values = Frames.Flat(bend: rest).With(2, thumb).With(3, thumb).With(4, index).With(5, index);
                Parse(values, 3);
                return _model.GetInputData();
            }

            Assert.True(Hand(0, 300, 0).trgButton);
            Assert.False(Hand(0, 700, 0).trgButton);
            Assert.True(Hand(0, 0, 600).grabTouch);
            Assert.False(Hand(0, 0, 400).grabTouch);
            Assert.True(Hand(600, 0, 0).trackpad_touch);
            _model.SetTrackpadValueMax(0.55f);
            // Lowering the trackpad maximum to 0.55 turns off the touch that a thumb at 0.6 gave
            // before.
            Assert.False(Hand(600, 0, 0).trackpad_touch);

            _model.SetTriggerOn(false);
            _model.SetGrabOn(false);
            var off = Hand(0, 300, 600);
            // With trigger and grab switched off, neither fires, even at the values that fired
            // them above.
            Assert.False(off.trgButton || off.grabTouch);

            _model.ResetControllerValue();
            var reset = Hand(600, 300, 600);
            Assert.True(reset.trgButton && reset.grabTouch && reset.trackpad_touch);
            // ResetControllerValue restores the switches and the trackpad maximum, and sets the
            // dead zone back to 0.15.
            Assert.Equal(0.15f, _model.GetDeadZone());
        }

        [Fact]
        public void AngleTextListsFingersThenThumbThenSpreads()
        {
            var values = Frames.Flat();
            // Channel i gets (i + 1) × 30. Without a range, a working frame reads a tenth of that
            // in degrees, so channel 6 holds 210 and reads 21.
            for (short i = 0; i < 16; i++) values[i] = (short)((i + 1) * 30);
            Parse(values, 3);
            var text = _model.GetEulerAngleData(true).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            // The 21 values are four fingers of three each, then five thumb values, then four
            // spreads.
            Assert.Equal(21, text.Length);
            Assert.Equal(new[] { 21f, 24f, 16f }, text.Take(3));          // middle: channels 6, 7, 7 * 2/3
            Assert.Equal(new[] { 15f, 18f, 12f }, text.Skip(9).Take(3));  // index: channels 4, 5, 5 * 2/3
            // The thumb takes channels 2, 1, 0 and 3, then channel 3 × 2/3.
            Assert.Equal(new[] { 9f, 6f, 3f, 12f, 8f }, text.Skip(12).Take(5));
            Assert.Equal(new[] { 42f, 48f, 45f, 39f }, text.Skip(17));  // spreads: values 13, 15, 14, 12
        }
    }
}
