/*
 * Turns raw glove readings into per-hand calibration state and passes the results on as events.
 * The constructor subscribes to the device manager's DeviceRead. Each reading is routed by its
 * hand type to a CalibrationDataModel, created on that hand's first reading and parsed with the
 * shared calibration status. The handler then raises Calibration with the parse result and
 * GloveInputData with the model's input snapshot. Every other public method looks up one hand's
 * model and delegates to it, returning a fixed default when that hand has not reported yet. The
 * center and range calibration calls act only when both Left and Right are present.
 */
using GloveInputLib;
using HandDriverWPF.Events;
using HandDriverWPF.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using static HandDriverWPF.Models.CalibrationDataModel;

namespace HandDriverWPF.Services
{


    public class CalibrationManager : ModelBase
    {
        private readonly ILogger<CalibrationManager> _logger;

        private readonly IDeviceManager _deviceManager;

        /// <summary>
        /// Holds one model per hand. Entries are added only in OnDeviceRead, and this class never
        /// removes one, so a hand's model and settings outlive a disconnect.
        /// </summary>
        private readonly ConcurrentDictionary<HandType, CalibrationDataModel> _deviceCalibrationDatas;

        /// <summary>
        /// Starts at -1 until SetCalibrationStatus is called. Every DataParse call receives the
        /// value as it is at that moment, so a change takes effect from the next reading on.
        /// </summary>
        private int _calibrationStatus = -1;
        public CalibrationManager(ILogger<CalibrationManager> logger,
                                  IDeviceManager deviceManager)
        {
            _logger = logger;

            _deviceManager = deviceManager;

            _deviceCalibrationDatas = new ConcurrentDictionary<HandType, CalibrationDataModel>();
            // Subscribed in the constructor because the readings are what fill the dictionary; no
            // other code adds a hand.
            RegisterDeviceReadEvent();
        }

        #region Events
        /// <summary>
        /// Raised once per reading, before GloveInputData. The sender is the hand's
        /// CalibrationDataModel, not the device.
        /// </summary>
        public event CalibrationEventHandler? Calibration;

        /// <summary>
        /// Raised once per reading, after Calibration, with the input snapshot taken after that
        /// reading was parsed.
        /// </summary>
        public event GloveInputLinkEventHandler? GloveInputData;
        #endregion
        #region Method
        private void RegisterDeviceReadEvent()
        {
            _deviceManager.DeviceRead += OnDeviceRead;
        }
        /// <summary>
        /// Runs synchronously on whatever thread the device manager raises DeviceRead on, so slow
        /// subscribers to either event delay the processing of the next reading.
        /// </summary>
        private void OnDeviceRead(object sender, DeviceReadEventArgs e)
        {
            // The sender must be the DeviceModel that DeviceManager forwards unchanged; readings
            // raised with any other sender are dropped.
            if (sender is not DeviceModel deviceModel) { return; }
            if (_deviceCalibrationDatas == null) { return; }
            CalibrationDataModel deviceCalibrationData;
            // The first reading for a hand creates its model. Later readings reuse it, so
            // calibration state builds up across readings.
            if (!_deviceCalibrationDatas.ContainsKey(e.HandType))
            {
                deviceCalibrationData = new CalibrationDataModel(e.HandType);
                _deviceCalibrationDatas.TryAdd(e.HandType, deviceCalibrationData);
            }
            else
            {
                deviceCalibrationData = _deviceCalibrationDatas[e.HandType];
            }
            // The timestamp is taken before parsing, so the event carries the time of arrival
            // rather than the time parsing finished.
            var dt = DateTime.Now;
            // The model parses the raw bytes using the current shared status and the device serial
            // number. The status it returns is what subscribers see, not _calibrationStatus.
            var calibrationStatus = deviceCalibrationData.DataParse(e.Data, _calibrationStatus, e.SerialNum);
            Calibration?.Invoke(deviceCalibrationData, new CalibrationEventArgs(calibrationStatus, dt));

            // Read after DataParse, so the snapshot already includes this reading.
            var inputData = deviceCalibrationData.GetInputData();
            GloveInputData?.Invoke(deviceCalibrationData, new GloveInputLinkEventArgs(inputData));
        }
        public void SetCalibrationStatus(int status)
        {
            _calibrationStatus = status;
        }
        public int GetCalibrationStatus()
        {
            return _calibrationStatus;
        }

        /// <summary>
        /// 返回八个手指的角度数据：中指小指无名指食指，每个手指按 mtp、pip、dip顺序，再加上左右手腕的方向
        /// </summary>
        /// <param name="handType"></param>
        /// <returns></returns>
        public string? GetCalibrationData(HandType handType)
        {
            // An unknown hand yields an empty string, while the array variant below yields null
            // for the same case.
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                return _deviceCalibrationDatas[handType]?.GetEulerAngleData(true);
            }
            return "";
        }

        public float[]? GetCalibrationDataArray(HandType handType)
        {
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                // Passes the same true flag as GetCalibrationData.
                return _deviceCalibrationDatas[handType]?.GetEulerAngleDataArray(true);
            }
            return null;
        }
        public CalibrationDataModel? GetDeviceCalibrationData(HandType handType)
        {
            // Returns the stored model instance itself, so changes made through it change what
            // this manager reports.
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                return _deviceCalibrationDatas[handType];
            }
            return null;
        }
        public InputData GetGloveInputData(HandType handType)
        {
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                // An unknown hand gets a newly constructed default InputData rather than null.
                return _deviceCalibrationDatas[handType].GetInputData();
            }
            return new InputData();
        }
        /// <summary>
        /// 获取所有零位数据
        /// </summary>
        /// <param name="handType"></param>
        /// <returns></returns>
        public double[]? GetCalibrationInfoOffset(HandType handType)
        {
            // Null means the hand has not sent a reading yet. The Min, Max and Runtime getters
            // below follow the same rule.
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                return _deviceCalibrationDatas[handType]?.GetCalibrationInfoOffset();
            }
            return null;
        }

        public string? GetCalibrationVersion(HandType handType)
        {
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                // Reads the model's _Version field directly. An unknown hand gives string.Empty.
                return _deviceCalibrationDatas[handType]?._Version;
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取所有最小值数据
        /// </summary>
        /// <param name="handType"></param>
        /// <returns></returns>
        public double[]? GetCalibrationInfoMin(HandType handType)
        {
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                return _deviceCalibrationDatas[handType]?.GetCalibrationInfoMin();
            }
            return null;
        }
        /// <summary>
        /// 获取所有最大值数据
        /// </summary>
        /// <param name="handType"></param>
        /// <returns></returns>
        public double[]? GetCalibrationInfoMax(HandType handType)
        {
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                return _deviceCalibrationDatas[handType]?.GetCalibrationInfoMax();
            }
            return null;
        }

        /// <summary>
        /// 获取标定运行时数据
        /// </summary>
        /// <param name="handType"></param>
        /// <returns></returns>
        public double[]? GetCalibrationInfoRuntime(HandType handType)
        {
            if (_deviceCalibrationDatas.ContainsKey(handType))
            {
                return _deviceCalibrationDatas[handType]?.GetCalibrationInfoRuntime();
            }
            return null;
        }





        public int GetCalibrationCount()
        {
            // Equals the number of distinct hands that have sent at least one reading.
            return _deviceCalibrationDatas?.Count ?? 0;
        }

        public void ConnectGloveInputLink()
        {
            // Only hands already in the dictionary are connected. A hand whose first reading
            // arrives after this call is not connected until the method is called again.
            foreach (var item in _deviceCalibrationDatas)
            {
                item.Value.ConnectGloveLink();
            }
        }
        public void DisconnectGloveInputLink()
        {
            foreach (var item in _deviceCalibrationDatas)
            {
                item.Value.DisconnectGloveLink();
            }
        }
        public bool GetGloveInputLinkStatus()
        {
            // Reports true only when both Left and Right have models and both report their link as
            // up. One hand alone always gives false.
            if (!_deviceCalibrationDatas.ContainsKey(HandType.Left) ||
                !_deviceCalibrationDatas.ContainsKey(HandType.Right)) { return false; }
            if (_deviceCalibrationDatas[HandType.Left] == null ||
                _deviceCalibrationDatas[HandType.Left] == null) { return false; }

            return _deviceCalibrationDatas[HandType.Left].GetGloveLinkStatus() &&
                _deviceCalibrationDatas[HandType.Right].GetGloveLinkStatus();
        }
        public void CalibrationCenterData()
        {
            // Calibrates nothing unless both hands have reported, so one hand is never centered
            // without the other. Left is processed before Right.
            if (!_deviceCalibrationDatas.ContainsKey(HandType.Left) ||
                !_deviceCalibrationDatas.ContainsKey(HandType.Right)) { return; }
            if (_deviceCalibrationDatas[HandType.Left] == null ||
                _deviceCalibrationDatas[HandType.Left] == null) { return; }
            _deviceCalibrationDatas[HandType.Left]?.CalibrationCenterData();
            _deviceCalibrationDatas[HandType.Right]?.CalibrationCenterData();
        }
        public void StartCalibrationRangeData()
        {
            // Uses the same both-hands guard. Because entries are never removed here, a range
            // capture that passed this guard will also pass the guard in StopCalibrationRangeData.
            if (!_deviceCalibrationDatas.ContainsKey(HandType.Left) ||
                !_deviceCalibrationDatas.ContainsKey(HandType.Right)) { return; }
            if (_deviceCalibrationDatas[HandType.Left] == null ||
                _deviceCalibrationDatas[HandType.Left] == null) { return; }
            _deviceCalibrationDatas[HandType.Left]?.StartCalibrationRangeData();
            _deviceCalibrationDatas[HandType.Right]?.StartCalibrationRangeData();
        }
        public void StopCalibrationRangeData()
        {
            if (!_deviceCalibrationDatas.ContainsKey(HandType.Left) ||
                !_deviceCalibrationDatas.ContainsKey(HandType.Right)) { return; }
            if (_deviceCalibrationDatas[HandType.Left] == null ||
                _deviceCalibrationDatas[HandType.Left] == null) { return; }
            _deviceCalibrationDatas[HandType.Left]?.StopCalibrationRangeData();
            _deviceCalibrationDatas[HandType.Right]?.StopCalibrationRangeData();
        }

        public bool SetDeadZone(HandType hand_type, float dead_zone)
        {
            // Returns false when the hand has no model yet. The value is not stored anywhere in
            // that case, so a setting made before the hand's first reading must be applied again
            // later. All setters below follow this rule.
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetDeadZone(dead_zone);
                return true;
            }
            return false;
        }

        public bool SetThumbOn(HandType hand_type, bool thumb_on)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetThumbOn(thumb_on);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Float getters return 0 for a hand that has not reported. Zero is also a possible stored
        /// value, so it does not by itself show that the hand is absent.
        /// </summary>
        public float GetDeadZone(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetDeadZone();
            }
            return 0;
        }


        /// <summary>
        /// Flag getters such as this one return true for an unknown hand, so an absent hand reads
        /// as enabled.
        /// </summary>
        public bool GetThumbOn(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetThumbOn();
            }
            return true;
        }

        public bool SetTriggerValue(HandType hand_type, float trg_value)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetTriggerValue(trg_value);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Like the other setters, this reports only whether the hand's model exists, not whether
        /// the model accepted the value.
        /// </summary>
        public bool SetTriggerValueMin(HandType hand_type, float trg_value)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetTriggerValueMin(trg_value);
                return true;
            }
            return false;
        }
        public bool SetTriggerOn(HandType hand_type, bool trg_on)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetTriggerOn(trg_on);
                return true;
            }
            return false;
        }


        public float GetTriggerValue(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetTriggerValue();
            }
            return 0;
        }

        public float GetTriggerValueMin(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetTriggerValueMin();
            }
            return 0;
        }
        public bool GetTriggerOn(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetTriggerOn();
            }
            return true;
        }


        /// <summary>
        /// Follows the same rule as the trigger setters: true only if the hand's model exists.
        /// </summary>
        public bool SetGrabValue(HandType hand_type, float grab_value)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetGrabValue(grab_value);
                return true;
            }
            return false;
        }
        public bool SetGrabValueMax(HandType hand_type, float grab_value)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetGrabValueMax(grab_value);
                return true;
            }
            return false;
        }
        public bool SetGrabOn(HandType hand_type, bool grab_on)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetGrabOn(grab_on);
                return true;
            }
            return false;
        }

        public float GetGrabValue(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetGrabValue();
            }
            return 0;
        }

        public float GetGrabValueMax(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetGrabValueMax();
            }
            return 0;
        }
        public bool GetGrabOn(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetGrabOn();
            }
            return true;
        }

        /// <summary>
        /// Follows the same rule as the other setters: false, and nothing stored, for a hand
        /// without a model.
        /// </summary>
        public bool SetTrackpadValue(HandType hand_type, float trackpad_value)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetTrackpadValue(trackpad_value);
                return true;
            }
            return false;
        }

        public bool SetTrackpadValueMax(HandType hand_type, float trackpad_value)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetTrackpadValueMax(trackpad_value);
                return true;
            }
            return false;
        }
        public bool SetTrackpadOn(HandType hand_type, bool trackpad_on)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetTrackpadOn(trackpad_on);
                return true;
            }
            return false;
        }
        public bool GetPowerKeyOn()
        {
            var value = false;
            // Needs both hands present. The result is then true if either hand reports the power
            // key, so one pressed key is enough.
            if (_deviceCalibrationDatas.ContainsKey(HandType.Left) &&
                _deviceCalibrationDatas.ContainsKey(HandType.Right))
            {
                value = _deviceCalibrationDatas[HandType.Left].GetPowerKey() ||
                        _deviceCalibrationDatas[HandType.Right].GetPowerKey();
            }
            return value;
        }
        public float GetTrackpadValue(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetTrackpadValue();
            }
            return 0;
        }

        public float GetTrackpadValueMax(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetTrackpadValueMax();
            }
            return 0;
        }
        public bool GetTrackpadOn(HandType hand_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                return _deviceCalibrationDatas[hand_type].GetTrackpadOn();
            }
            return true;
        }
        public void ResetControllerValue()
        {
            // Resets every hand that has a model. There is no per-hand variant.
            foreach (var item in _deviceCalibrationDatas)
            {
                item.Value.ResetControllerValue();
            }
        }


        #region 手套核心数据处理参数
        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="bone_type"></param>
        /// <param name="euler_type"></param>
        /// <param name="param_type"></param>
        public void SetDegreeParameter(HandType hand_type, float param, BoneType bone_type, EulerType euler_type, ParamType param_type)
        {
            // An unknown hand is ignored silently. Unlike the other setters, this method returns
            // nothing, so the caller cannot detect that the value was not stored.
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                _deviceCalibrationDatas[hand_type].SetDegreeParameter(param, bone_type, euler_type, param_type);
            }
        }

        /// <summary>
        /// 读取参数
        /// </summary>
        /// <param name="bone_type"></param>
        /// <param name="euler_type"></param>
        /// <param name="param_type"></param>
        public float GetDegreeParameter(HandType hand_type, BoneType bone_type, EulerType euler_type, ParamType param_type)
        {
            if (_deviceCalibrationDatas.ContainsKey(hand_type))
            {
                // An unknown hand returns -1, whereas the controller-value getters return 0 for
                // the same case.
                return _deviceCalibrationDatas[hand_type].GetDegreeParameter(bone_type, euler_type, param_type);
            }
            return -1;
        }

        public void ResetDegreeParameter()
        {
            // Applies to every hand with a model, regardless of hand type.
            foreach (var item in _deviceCalibrationDatas)
            {
                item.Value.ResetDegreeParameter();
            }
        }
        #endregion



        #endregion
    }
}
