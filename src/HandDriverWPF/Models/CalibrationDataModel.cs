using GloveInputLib;
using System;
using System.Globalization;
using System.Linq;

namespace HandDriverWPF.Models
{
    /// <summary>
    /// One hand's glove data. Each angle frame is turned into calibrated bend values, Euler angles
    /// per bone and controller input, and while the link is up that input goes to the SteamVR
    /// glove driver.
    ///
    /// A frame's values (DeviceReadEventArgs.Data, Int16 each) come in this order:
    ///   0       thumb rotation                 Thumb1 roll
    ///   1       thumb spread                   Thumb1 yaw
    ///   2       thumb root bend                Thumb1 pitch
    ///   3       thumb middle bend              Thumb2 pitch; Thumb3 pitch follows at TipRatio
    ///   4, 5    index root and middle bend     Index1, Index2 pitch; Index3 follows at TipRatio
    ///   6, 7    middle finger, 8, 9 ring finger, 10, 11 pinky, as the index
    ///   12..15  spread of index, middle, ring, pinky   Index1 .. Pinky1 yaw
    ///   16, 17  stick X and Y, -1000..1000 at full travel until the stick is calibrated
    ///   18      buttons: bit 0 stick press, 1 A, 2 B, 3 menu, 4 power key
    /// Angles and spreads are tenths of a degree. Values 0..11 are the twelve calibrated channels
    /// that the offset, min, max and runtime arrays hold.
    ///
    /// Calibration follows the status that CalibrationManager passes in: 0 takes the zero pose
    /// (offset = mean of the frames since the status became 0), 1 takes the range (min and max
    /// of the frames since it became 1), above 2 is normal work; anything else only reads. Until
    /// then the offsets are 0 and each range 0..900. The runtime values are each channel's bend
    /// between its min (0) and max (1): the index's two give the trigger, the middle, ring and
    /// pinky's the grab, the thumb's two bends the trackpad touch, each engaged within its band.
    /// </summary>
    public class CalibrationDataModel
    {
        public enum CalibrationStatus
        {
            /// <summary> Read, nothing captured: calibration not started or waiting for both gloves. </summary>
            Waiting,
            /// <summary> The frame went into the zero pose. </summary>
            ZeroPose,
            /// <summary> The frame widened the range. </summary>
            Range,
            /// <summary> Calibrated and working. </summary>
            Working,
            /// <summary> The frame had too few values or a value that is not a number; nothing changed. </summary>
            DataError,
        }

        public enum BoneType { Thumb1, Thumb2, Thumb3, Index1, Index2, Index3, Middle1, Middle2, Middle3, Ring1, Ring2, Ring3, Pinky1, Pinky2, Pinky3 }

        public enum EulerType { Pitch, Yaw, Roll }

        /// <summary>
        /// Angle = Coefficient * measured angle + Offset (degrees); Balance is the share of that
        /// new angle in the output, the rest being the previous output, so 1 follows at once and
        /// lower values smooth.
        /// </summary>
        public enum ParamType { Coefficient, Offset, Balance }

        public const int ChannelCount = 12;
        public const int FrameLength = 19;
        /// <summary> The last bone of a finger bends this share of the middle bone. </summary>
        public const float TipRatio = 2f / 3f;
        private const int BoneCount = 15;
        private const int StickX = 16, StickY = 17, Buttons = 18;
        private const double DefaultMax = 900;
        private const double DefaultStickRange = 1000;

        /// <summary> Serial number of the glove whose frames this model reads. </summary>
        public string _Version = string.Empty;

        private readonly object _sync = new();
        private readonly GloveInputLink _link;

        private readonly double[] _offset = new double[ChannelCount];
        private readonly double[] _min = new double[ChannelCount];
        private readonly double[] _max = Enumerable.Repeat(DefaultMax, ChannelCount).ToArray();
        private readonly double[] _runtime = new double[ChannelCount];
        private readonly double[] _zeroSum = new double[ChannelCount];
        private int _zeroCount;
        private int _lastStatus = int.MinValue;

        private readonly float[,,] _parameters = new float[BoneCount, 3, 3];
        private readonly float[,] _angles = new float[BoneCount, 3];

        private short _rawX, _rawY;
        private double _centerX, _centerY, _minX = -DefaultStickRange, _maxX = DefaultStickRange, _minY = -DefaultStickRange, _maxY = DefaultStickRange;
        private bool _rangingStick;
        private bool _powerKey;

        private float _deadZone, _triggerValue, _triggerValueMin, _grabValue, _grabValueMax, _trackpadValue, _trackpadValueMax;
        private bool _thumbOn, _triggerOn, _grabOn, _trackpadOn;

        private InputData _inputData = new();

        public CalibrationDataModel(HandType handType)
        {
            _link = new GloveInputLink(handType == HandType.Left);
            ResetControllerValue();
            ResetDegreeParameter();
        }

        /// <summary>
        /// Reads one frame (see the class comment) under the given calibration status.
        /// </summary>
        public CalibrationStatus DataParse(string data, int calibStatus, string serialNum)
        {
            var parts = data.Split(',');
            if (parts.Length < FrameLength) return CalibrationStatus.DataError;
            var values = new short[FrameLength];
            for (int i = 0; i < FrameLength; i++)
            {
                if (!short.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out values[i]))
                    return CalibrationStatus.DataError;
            }

            CalibrationStatus status;
            lock (_sync)
            {
                _Version = serialNum ?? string.Empty;
                status = Capture(values, calibStatus);

                for (int i = 0; i < ChannelCount; i++)
                {
                    var span = _max[i] - _min[i];
                    _runtime[i] = span > 0 ? Math.Clamp((values[i] - _min[i]) / span, 0, 1) : 0;
                }
                UpdateAngles(values);

                _rawX = values[StickX];
                _rawY = values[StickY];
                if (_rangingStick)
                {
                    _minX = Math.Min(_minX, _rawX); _maxX = Math.Max(_maxX, _rawX);
                    _minY = Math.Min(_minY, _rawY); _maxY = Math.Max(_maxY, _rawY);
                }
                _powerKey = (values[Buttons] & 0x10) != 0;
                _inputData = BuildInputData(values[Buttons]);
            }

            if (_link.IsConnected) _link.Send(_inputData);
            return status;
        }

        private CalibrationStatus Capture(short[] values, int calibStatus)
        {
            bool fresh = calibStatus != _lastStatus;
            _lastStatus = calibStatus;
            switch (calibStatus)
            {
                case 0:
                    if (fresh)
                    {
                        Array.Clear(_zeroSum);
                        _zeroCount = 0;
                    }
                    _zeroCount++;
                    for (int i = 0; i < ChannelCount; i++)
                    {
                        _zeroSum[i] += values[i];
                        _offset[i] = _zeroSum[i] / _zeroCount;
                    }
                    return CalibrationStatus.ZeroPose;
                case 1:
                    for (int i = 0; i < ChannelCount; i++)
                    {
                        _min[i] = fresh ? values[i] : Math.Min(_min[i], values[i]);
                        _max[i] = fresh ? values[i] : Math.Max(_max[i], values[i]);
                    }
                    return CalibrationStatus.Range;
                default:
                    return calibStatus > 2 ? CalibrationStatus.Working : CalibrationStatus.Waiting;
            }
        }

        private void UpdateAngles(short[] values)
        {
            float Degrees(int channel) => (float)((values[channel] - _offset[channel]) / 10);

            for (int bone = 0; bone < BoneCount; bone++)
            {
                int finger = bone / 3, segment = bone % 3;
                for (int euler = 0; euler < 3; euler++)
                {
                    float measured = 0;
                    if (finger == 0)
                    {
                        if (segment == 0) measured = euler == 0 ? Degrees(2) : euler == 1 ? Degrees(1) : Degrees(0);
                        else if (euler == 0) measured = Degrees(3) * (segment == 2 ? TipRatio : 1);
                    }
                    else
                    {
                        int root = 4 + 2 * (finger - 1);
                        if (segment == 0 && euler == 0) measured = Degrees(root);
                        else if (segment == 0 && euler == 1) measured = values[12 + finger - 1] / 10f;
                        else if (euler == 0) measured = Degrees(root + 1) * (segment == 2 ? TipRatio : 1);
                    }
                    float target = _parameters[bone, euler, (int)ParamType.Coefficient] * measured + _parameters[bone, euler, (int)ParamType.Offset];
                    float balance = _parameters[bone, euler, (int)ParamType.Balance];
                    _angles[bone, euler] = balance * target + (1 - balance) * _angles[bone, euler];
                }
            }
        }

        private InputData BuildInputData(short buttons)
        {
            var input = new InputData();
            for (int finger = 0; finger < 5; finger++)
            {
                for (int joint = 0; joint < 4; joint++)
                {
                    input.flexion[finger * 4 + joint] = Math.Clamp(_angles[finger * 3 + Math.Min(joint, 2), (int)EulerType.Pitch] / 90f, 0, 1);
                }
                input.splay[finger] = Math.Clamp(_angles[finger * 3, (int)EulerType.Yaw] / 30f, -1, 1);
            }

            float x = Axis(_rawX, _centerX, _minX, _maxX), y = Axis(_rawY, _centerY, _minY, _maxY);
            if (_thumbOn && Math.Sqrt(x * x + y * y) >= _deadZone)
            {
                input.joyX = x;
                input.joyY = y;
            }
            input.joyButton = _thumbOn && (buttons & 0x01) != 0;
            input.aButton = (buttons & 0x02) != 0;
            input.bButton = (buttons & 0x04) != 0;
            input.menu = (buttons & 0x08) != 0;

            double trigger = (_runtime[4] + _runtime[5]) / 2;
            double grab = _runtime.Skip(6).Take(6).Average();
            double trackpad = (_runtime[2] + _runtime[3]) / 2;
            input.trgButton = _triggerOn && trigger >= _triggerValueMin && trigger <= _triggerValue;
            input.grabTouch = _grabOn && grab >= _grabValue && grab <= _grabValueMax;
            input.trackpad_touch = _trackpadOn && trackpad >= _trackpadValue && trackpad <= _trackpadValueMax;
            return input;
        }

        /// <summary>
        /// -1..1 around the centre, each side scaled by its own calibrated travel.
        /// </summary>
        private static float Axis(double raw, double center, double min, double max)
        {
            double value = raw >= center
                ? (max > center ? (raw - center) / (max - center) : 0)
                : (center > min ? (raw - center) / (center - min) : 0);
            return (float)Math.Clamp(value, -1, 1);
        }

        public InputData GetInputData() => _inputData;

        /// <summary>
        /// The fingers' pitch in the order middle, pinky, ring, index, each as root, middle and last
        /// bone (the order CalibrationManager.GetCalibrationData tells); then Thumb1 pitch, yaw and
        /// roll, Thumb2 and Thumb3 pitch; then the spread (yaw) of middle, pinky, ring and index.
        /// Comma-separated, invariant culture; degrees, or radians when inDegrees is false.
        /// </summary>
        public string GetEulerAngleData(bool inDegrees)
        {
            var fingers = new[] { BoneType.Middle1, BoneType.Pinky1, BoneType.Ring1, BoneType.Index1 };
            var values = fingers.SelectMany(f => new[] { (f, EulerType.Pitch), (f + 1, EulerType.Pitch), (f + 2, EulerType.Pitch) })
                .Concat(new[] { (BoneType.Thumb1, EulerType.Pitch), (BoneType.Thumb1, EulerType.Yaw), (BoneType.Thumb1, EulerType.Roll), (BoneType.Thumb2, EulerType.Pitch), (BoneType.Thumb3, EulerType.Pitch) })
                .Concat(fingers.Select(f => (f, EulerType.Yaw)));
            float[] angles;
            lock (_sync)
            {
                angles = values.Select(v => _angles[(int)v.Item1, (int)v.Item2]).ToArray();
            }
            return string.Join(",", angles.Select(a => ToUnit(a, inDegrees).ToString("F2", CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// 31 values: pitch and yaw of each bone in BoneType order, then Thumb1 roll (ShowData's
        /// angle arrays). Degrees, or radians when inDegrees is false.
        /// </summary>
        public float[] GetEulerAngleDataArray(bool inDegrees)
        {
            var result = new float[BoneCount * 2 + 1];
            lock (_sync)
            {
                for (int bone = 0; bone < BoneCount; bone++)
                {
                    result[bone * 2] = ToUnit(_angles[bone, (int)EulerType.Pitch], inDegrees);
                    result[bone * 2 + 1] = ToUnit(_angles[bone, (int)EulerType.Yaw], inDegrees);
                }
                result[BoneCount * 2] = ToUnit(_angles[(int)BoneType.Thumb1, (int)EulerType.Roll], inDegrees);
            }
            return result;
        }

        private static float ToUnit(float degrees, bool inDegrees) => inDegrees ? degrees : degrees * MathF.PI / 180f;

        public double[] GetCalibrationInfoOffset() { lock (_sync) return (double[])_offset.Clone(); }
        public double[] GetCalibrationInfoMin() { lock (_sync) return (double[])_min.Clone(); }
        public double[] GetCalibrationInfoMax() { lock (_sync) return (double[])_max.Clone(); }
        /// <summary> The last frame's bend of each channel between its min (0) and max (1). </summary>
        public double[] GetCalibrationInfoRuntime() { lock (_sync) return (double[])_runtime.Clone(); }

        public void ConnectGloveLink() => _link.Connect();
        public void DisconnectGloveLink() => _link.Disconnect();
        public bool GetGloveLinkStatus() => _link.IsConnected;

        /// <summary> The stick's last reading becomes its centre. </summary>
        public void CalibrationCenterData()
        {
            lock (_sync)
            {
                _centerX = _rawX;
                _centerY = _rawY;
            }
        }

        /// <summary> From here until StopCalibrationRangeData the stick's travel is measured anew. </summary>
        public void StartCalibrationRangeData()
        {
            lock (_sync)
            {
                _minX = _maxX = _centerX;
                _minY = _maxY = _centerY;
                _rangingStick = true;
            }
        }

        public void StopCalibrationRangeData() => _rangingStick = false;

        public void SetDeadZone(float value) => _deadZone = value;
        public float GetDeadZone() => _deadZone;
        public void SetThumbOn(bool value) => _thumbOn = value;
        public bool GetThumbOn() => _thumbOn;
        /// <summary> Trigger: index bend between TriggerValueMin and TriggerValue presses it. </summary>
        public void SetTriggerValue(float value) => _triggerValue = value;
        public float GetTriggerValue() => _triggerValue;
        public void SetTriggerValueMin(float value) => _triggerValueMin = value;
        public float GetTriggerValueMin() => _triggerValueMin;
        public void SetTriggerOn(bool value) => _triggerOn = value;
        public bool GetTriggerOn() => _triggerOn;
        /// <summary> Grab: middle, ring and pinky bend between GrabValue and GrabValueMax. </summary>
        public void SetGrabValue(float value) => _grabValue = value;
        public float GetGrabValue() => _grabValue;
        public void SetGrabValueMax(float value) => _grabValueMax = value;
        public float GetGrabValueMax() => _grabValueMax;
        public void SetGrabOn(bool value) => _grabOn = value;
        public bool GetGrabOn() => _grabOn;
        /// <summary> Trackpad touch: thumb bend between TrackpadValue and TrackpadValueMax. </summary>
        public void SetTrackpadValue(float value) => _trackpadValue = value;
        public float GetTrackpadValue() => _trackpadValue;
        public void SetTrackpadValueMax(float value) => _trackpadValueMax = value;
        public float GetTrackpadValueMax() => _trackpadValueMax;
        public void SetTrackpadOn(bool value) => _trackpadOn = value;
        public bool GetTrackpadOn() => _trackpadOn;

        public bool GetPowerKey() => _powerKey;

        /// <summary> The defaults that ControllerWindow shows for a hand with no data. </summary>
        public void ResetControllerValue()
        {
            _trackpadValue = 0.5f; _trackpadValueMax = 1.0f;
            _triggerValueMin = 0.25f; _triggerValue = 0.5f;
            _grabValue = 0.5f; _grabValueMax = 1.0f;
            _deadZone = 0.15f;
            _thumbOn = _triggerOn = _grabOn = _trackpadOn = true;
        }

        public void SetDegreeParameter(float param, BoneType boneType, EulerType eulerType, ParamType paramType)
        {
            lock (_sync) _parameters[(int)boneType, (int)eulerType, (int)paramType] = param;
        }

        public float GetDegreeParameter(BoneType boneType, EulerType eulerType, ParamType paramType)
        {
            lock (_sync) return _parameters[(int)boneType, (int)eulerType, (int)paramType];
        }

        /// <summary> Coefficient 1, offset 0, balance 1 on every bone and axis. </summary>
        public void ResetDegreeParameter()
        {
            lock (_sync)
            {
                for (int bone = 0; bone < BoneCount; bone++)
                {
                    for (int euler = 0; euler < 3; euler++)
                    {
                        _parameters[bone, euler, (int)ParamType.Coefficient] = 1;
                        _parameters[bone, euler, (int)ParamType.Offset] = 0;
                        _parameters[bone, euler, (int)ParamType.Balance] = 1;
                    }
                }
            }
        }
    }
}
