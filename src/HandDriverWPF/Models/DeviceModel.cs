/*
 * Drives one hand device over a serial port. OpenDevice opens the port at 115200 baud and starts a
 * 10 ms timer whose ticks run OnRead, which collects incoming bytes into frames beginning 0xAA
 * 0x55 and hands each complete frame to ReadBuffAnalysis. That method verifies the checksum,
 * unmasks the payload and, depending on the command byte, updates firmware version, channel, link
 * state, serial number, hand side, battery level or joint data. Joint values are joined into a
 * comma-separated string and raised through OnDeviceRead, whose default handler keeps a bounded
 * history in ReadEvents. Outgoing commands go through SendMessage with the reversed header 0x55
 * 0xAA, and the is_closing and isLock flags halt both reading and sending.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using System.Linq;
using System.Text;
using System.Threading;
using Timer = System.Timers.Timer;
using HandDriverWPF.Events;
using HandDriverWPF.Services;

namespace HandDriverWPF.Models
{
    public class DeviceModel : ModelBase
    {
        /// <summary>
        /// Trimming size for ReadEvents: once the list reaches one and a half times this value (900
        /// entries), it is cut back to this many.
        /// </summary>
        private const int BufferLength = 600;
        private readonly ILogger<DeviceManager> _logger;
        private string _deviceIdentifier = "";

        string _deviceName = "";
        /// <summary>
        /// Each public setter in this class raises a change notification named after its property.
        /// Code that writes the backing fields directly, as ReadBuffAnalysis and OnRead do, raises
        /// none.
        /// </summary>
        public string DeviceIdentifier
        {
            get => _deviceIdentifier;
            set
            {
                _deviceIdentifier = value;
                OnPropertyChanged(new(nameof(DeviceIdentifier)));
            }
        }
        public string DeviceName
        {
            get => _deviceName;
            set
            {
                _deviceName = value;
                OnPropertyChanged(new(nameof(DeviceName)));
            }
        }

        private DeviceConnectStatus _connectStatus = DeviceConnectStatus.Init;
        public DeviceConnectStatus ConnectStatus
        {
            get => _connectStatus;
            set
            {
                _connectStatus = value;
                OnPropertyChanged(new(nameof(ConnectStatus)));
            }
        }

        private HandConnectStatus _handConnectStatus = HandConnectStatus.HandDisconnected;
        public HandConnectStatus HandConnectStatus
        {
            get => _handConnectStatus;
            set
            {
                _handConnectStatus = value;
                OnPropertyChanged(new(nameof(HandConnectStatus)));
            }
        }

        /// <summary>
        /// Battery level from 1 to 5, taken from BATTERY_VOLTAGE_DATA frames; it stays 0 until one
        /// arrives.
        /// </summary>
        private int _batteryType;
        public int BatteryType
        {
            get => _batteryType;
            set
            {
                _batteryType = value;
                OnPropertyChanged(new(nameof(BatteryType)));
            }
        }

        string serialNum;

        public string SerialNum
        {
            get => serialNum;
            set
            {
                serialNum = value;
                OnPropertyChanged(new(nameof(SerialNum)));
            }
        }

        string firmwareVersion;

        public string FirmwareVersion
        {
            get => firmwareVersion;
            set
            {
                firmwareVersion = value;
                OnPropertyChanged(new(nameof(FirmwareVersion)));
            }
        }

        private HandType _handType = HandType.Left;

        public HandType HandType
        {
            get => _handType;
            set
            {
                _handType = value;
                OnPropertyChanged(new(nameof(HandType)));
            }
        }

        Int16 channel;

        public Int16 Channel
        {
            get => channel;
            set
            {
                channel = value;
                OnPropertyChanged(new(nameof(Channel)));
            }
        }

        public DateTime FirstScanTime { get; set; }
        public DateTime LastScanTime { get; set; } = DateTime.Now;
        public DateTime LastReadTime { get; set; }
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Bytes of the frame currently being assembled. OnRead also uses this list as its lock
        /// object.
        /// </summary>
        private List<byte> frameBuffer = new List<byte>();

        /// <summary>
        /// Payload length of the current frame; Int32.MaxValue means the length byte has not
        /// arrived yet.
        /// </summary>
        int buff_len = Int32.MaxValue;

        public readonly List<DeviceReadEventArgs> ReadEvents = new();

        /// <summary>
        /// Stays null until OpenDevice runs, so SendMessage and Dispose need OpenDevice to have
        /// been called first.
        /// </summary>
        public SerialPort serialPort;
        Timer? readTimer;

        /// <summary>
        /// While set, OnRead and SendMessage both return without touching the port.
        /// </summary>
        public bool isLock;
        bool is_closing = false;
        /// <summary>
        /// Position of the next byte within the current frame; 0 means OnRead is waiting for a 0xAA
        /// start byte.
        /// </summary>
        int index = 0;
        /// <summary>
        /// Previous battery level, used by the raised thresholds that apply when the level would go
        /// up.
        /// </summary>
        int last_battery = 0;
        /// <summary>
        /// Set when a link status reply reports a connection, and cleared by CheckReadTime.
        /// </summary>
        public bool getLinkStatus = false;

        public event DeviceReadEventHandler? OnDeviceRead;

        /// <summary>
        /// count tallies joint frames in the current one-second window, and Transfer_freq holds the
        /// tally of the last finished window.
        /// </summary>
        int count = 0;
        DateTime checkTime = DateTime.Now;
        public int Transfer_freq = 0;
        DateTime last_time;
        /// <summary>
        /// stopwatch times the gap between joint frames, and packet_loss counts gaps over 30 ms
        /// within the current second.
        /// </summary>
        Stopwatch stopwatch;
        int packet_loss = 0;

        /// <summary>
        /// Adds the history handler first, so it runs before any handler added later. The port is
        /// not opened here.
        /// </summary>
        public DeviceModel(string deviceIdentifier,ILogger<DeviceManager> logger)
        {
            _logger = logger;
            OnDeviceRead += DefaultDataReadHandler;
            _deviceName = string.Empty;
            _deviceIdentifier = deviceIdentifier;
            IsOpen = false;
            stopwatch = new Stopwatch();
        }

        /// <summary>
        /// Sends the stop command before setting is_closing, because SendMessage returns without
        /// writing once is_closing is true. Later timer ticks then return early while the timer and
        /// port are closed.
        /// </summary>
        public void Dispose()
        {
            Pc2Mcu_StopReceive(0x01);
            is_closing = true;
            readTimer!.Close();
            readTimer!.Dispose();
            serialPort!.Close();
            serialPort!.Dispose();
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        void OnRead()
        {
            try
            {
                if (is_closing || isLock)
                {
                    return;
                }

                // A closed port marks the hand disconnected through the field only, so no change
                // notification is raised.
                if (!serialPort.IsOpen)
                {
                    _handConnectStatus = HandConnectStatus.HandDisconnected;
                    return;
                }

                // Timer ticks can overlap; the lock keeps reading, frame assembly and decoding on
                // one thread at a time, so bytes are assembled in the order they were read.
                lock (frameBuffer)
                {
                    // Reads only what is already buffered, so one tick may hold part of a frame,
                    // several frames or nothing. index and frameBuffer carry a partial frame over
                    // to the next tick.
                    int read_len = serialPort.BytesToRead;
                    byte[] read_buff = new byte[read_len];

                    serialPort!.Read(read_buff, 0, read_len);

                    for (int i = 0; i < read_len; i++)
                    {
                        // Bytes before a 0xAA start byte are dropped.
                        if (index == 0 && read_buff[i] != 0xAA)
                        {
                            continue;
                        }

                        // If the byte after 0xAA is not 0x55, the partial frame is discarded, and
                        // that byte is dropped too even when it is itself 0xAA.
                        if (index == 1 && read_buff[i] != 0x55)
                        {
                            frameBuffer.Clear();
                            index = 0;
                            continue;
                        }

                        frameBuffer.Add(read_buff[i]);

                        // Byte 5 is the payload length, so a frame is 7 + length bytes: two header
                        // bytes, address, command, data type, length, payload and checksum.
                        if (index == 5)
                        {
                            buff_len = read_buff[i];
                        }

                        // The second test is needed because buff_len + 6 wraps to a negative
                        // number while buff_len holds Int32.MaxValue, which would otherwise end a
                        // frame at once. Example: AA 55 01 09 01 01 followed by one payload byte
                        // and the checksum has length 1, so the frame closes at index 7 with 8
                        // bytes.
                        if (index >= (buff_len + 6) && buff_len != Int32.MaxValue)
                        {
                            index = 0;
                            buff_len = Int32.MaxValue;
                            ReadBuffAnalysis(frameBuffer);
                            frameBuffer.Clear();
                        }
                        else
                        {
                            index++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the port or from frame handling are logged, and the rest of this
                // tick's bytes are skipped.
                _logger.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Once more than five seconds have passed since checkTime, a hand in PendingCalibration or
        /// NormalWorking refreshes checkTime. In any other state getLinkStatus is cleared instead,
        /// and checkTime is left as it was.
        /// </summary>
        void CheckReadTime()
        {
            if (checkTime.AddSeconds(5) < DateTime.Now)
            {
                if (_handConnectStatus == HandConnectStatus.PendingCalibration || _handConnectStatus == HandConnectStatus.NormalWorking)
                {
                    checkTime = DateTime.Now;
                    return;
                }

                if (getLinkStatus)
                {
                    getLinkStatus = false;
                }
            }
        }

        /// <summary>
        /// Handles one complete frame. Each command test below is separate rather than else-if.
        /// LastReadTime is updated at the end only for frames that pass the checks and do not
        /// return early.
        /// </summary>
        void ReadBuffAnalysis(List<byte> read_buff_list)
        {
            var read_buff = read_buff_list.ToArray();

            StringBuilder sb = new StringBuilder();
            Mcu2PcProto mcu2Pc = new Mcu2PcProto();
            // The checksum covers the raw bytes and is checked before decrypt alters the payload.
            // A frame that fails it is dropped without a log entry.
            mcu2Pc.crc = read_buff[read_buff.Length - 1];

            if (mcu2Pc.crc != Pc2McuProto.check_num(read_buff, read_buff.Length))
            {
                return;
            }

            if (read_buff[0] != 0xAA)
            {
                System.Console.WriteLine("DeviceID 1 is Error!!");
                return;
            }
            if (read_buff[1] != 0x55)
            {
                System.Console.WriteLine("DeviceID 2 is Error!!");
                return;
            }

            mcu2Pc.Address = read_buff[2];
            mcu2Pc.CommandType = read_buff[3];
            mcu2Pc.DataType = read_buff[4];
            mcu2Pc.DataLength = read_buff[5];
            // The payload length comes from byte 5, the same value OnRead used to size the frame,
            // so the copy fits.
            var payload = new byte[mcu2Pc.DataLength];

            Array.Copy(read_buff, 6, payload, 0, payload.Length);

            decrypt(payload, (short)payload.Length);

            if (mcu2Pc.CommandType == Pc2McuProto.CommandType.GET_DEVICE_INFO)
            {
                // Payload byte 0 is skipped, and the remaining bytes are read as ASCII.
                firmwareVersion = System.Text.Encoding.ASCII.GetString(payload, 1, payload.Length - 1);
            }

            if (mcu2Pc.CommandType == Pc2McuProto.CommandType.GET_CHANNEL)
            {
                channel = payload[0];
            }
            if (mcu2Pc.CommandType == Pc2McuProto.CommandType.LINK_STATUS)
            {
                // A link byte other than 0 or 1 leaves the link state as it was, but the serial
                // number below is still read.
                var link = payload[0];
                switch (link)
                {
                    case 0: //没有执行过开启功能，断开
                        {
                            _handConnectStatus = HandConnectStatus.HandDisconnected;
                            packet_loss = 0;
                            break;
                        }

                    case 1: //连接成功
                        {
                            // HandConnected is overwritten right after the start command is sent,
                            // so the field ends as DataConnecting. The result of the start command
                            // is not checked.
                            getLinkStatus = true;
                            _handConnectStatus = HandConnectStatus.HandConnected;
                            Pc2Mcu_StartReceive(mcu2Pc.Address);
                            _handConnectStatus = HandConnectStatus.DataConnecting;
                            break;
                        }
                }
                // Read from payload byte 1 onward on every link status reply; this setter does
                // raise a notification.
                SerialNum = System.Text.Encoding.ASCII.GetString(payload, 1, payload.Length - 1);


                if (string.IsNullOrEmpty(SerialNum))
                {
                    _handConnectStatus = HandConnectStatus.SerialNumError;
                    return;
                }
                // A serial number must contain "UD" or "AC"; any other value marks a serial number
                // error and skips naming and hand detection.
                if (!SerialNum.Contains("UD") && !SerialNum.Contains("AC"))
                {
                    _handConnectStatus = HandConnectStatus.SerialNumError;
                    return;
                }

                // The last seven characters form the device name, so a shorter serial makes
                // Substring throw, which OnRead then logs. The name ends with the serial's last
                // character: 'L' selects Left, and anything else selects Right.
                string serialSuffix = serialNum.Substring(serialNum.Length - 7, 7);
                DeviceName = $"UDST{serialSuffix}";

                if (DeviceName.Last() == 'L')
                {
                    _handType = HandType.Left;

                }
                else
                {
                    _handType = HandType.Right;
                }
            }

            if (mcu2Pc.CommandType == Pc2McuProto.CommandType.BATTERY_VOLTAGE_DATA)
            {
                // Reads the first big-endian 16-bit value of the unmasked payload; for example,
                // bytes 0x08 0x98 give 2200.
                ConvertByte2Int16Array(payload, 0, 1, out Int16[] adc_datas);

                var battery_v = adc_datas[0];

                var batteryLevel = 0;

                // The raw value maps to a level: up to 2180 gives 1, up to 2290 gives 2, up to
                // 2350 gives 3, up to 2500 gives 4, and anything higher gives 5.
                if (battery_v <= 2180)
                {
                    batteryLevel = 1;
                }
                else if (battery_v <= 2290)
                {
                    batteryLevel = 2;
                }
                else if (battery_v <= 2350)
                {
                    batteryLevel = 3;
                }
                else if (battery_v <= 2500)
                {
                    batteryLevel = 4;
                }
                else
                {
                    batteryLevel = 5;
                }


                // When the level would rise, every threshold is raised by 20. Example: 2300 gives
                // level 3 from the first table, but with last_battery at 2 it is rechecked, and
                // 2300 ≤ 2310 gives 2. Because last_battery starts at 0, the first reading always
                // uses this second table.
                if (batteryLevel > last_battery)
                {
                    if (battery_v <= 2200)
                    {
                        batteryLevel = 1;
                    }
                    else if (battery_v <= 2310)
                    {
                        batteryLevel = 2;
                    }
                    else if (battery_v <= 2370)
                    {
                        batteryLevel = 3;
                    }
                    else if (battery_v <= 2520)
                    {
                        batteryLevel = 4;
                    }
                    else
                    {
                        batteryLevel = 5;
                    }
                }

                last_battery = batteryLevel;
                _batteryType = batteryLevel;
            }

            if (mcu2Pc.CommandType == Pc2McuProto.CommandType.ADC_IMU_16)
            {
                // The stopwatch was restarted after the previous joint frame, so this measures the
                // gap between frames. Before the first joint frame it has never run and reads 0.
                stopwatch.Stop();
                if (stopwatch.ElapsedMilliseconds > 30)
                {
                    packet_loss++;
                }
                // Until a serial number has been read, streaming is stopped and the frame is
                // dropped.
                if (string.IsNullOrEmpty(serialNum))
                {
                    Pc2Mcu_StopReceive(0x01);
                    return;
                }
                // DataLength is a byte, so this only catches a length of 0.
                if (mcu2Pc.DataLength <= 0)
                {
                    _handConnectStatus = HandConnectStatus.VersionError;
                    return;
                }
                _handConnectStatus = HandConnectStatus.PendingCalibration;

                // Reads DataLength / 2 values, so an odd length leaves the last byte unread; a
                // length of 30 gives 15 values.
                ConvertByte2Int16Array(payload, 0, mcu2Pc.DataLength / 2, out mcu2Pc.AngleDatas);

                // The values are joined with commas and no trailing comma, for example
                // "12,-5,300".
                for (int i = 0; i < mcu2Pc.AngleDatas.Length; i++)
                {
                    sb.Append(mcu2Pc.AngleDatas[i]);

                    if (i != mcu2Pc.AngleDatas.Length - 1)
                    {
                        sb.Append(",");
                    }
                }
                count++;
                // About once a second, Transfer_freq takes the frame count and packet_loss resets.
                // last_time starts at DateTime.MinValue, so the first joint frame sets
                // Transfer_freq to 1.
                if (DateTime.Now - last_time > TimeSpan.FromSeconds(1))
                {
                    Transfer_freq = count;
                    count = 0;
                    last_time = DateTime.Now;
                    packet_loss = 0;
                }
                stopwatch = Stopwatch.StartNew();
                // Uses the hand side set by the last link status reply, which is Left until one
                // arrives.
                ReadData(sb.ToString(), DateTime.Now, _handType);
            }
            LastReadTime = DateTime.Now;
        }

        /// <summary>
        /// XORs each byte with 0x01 and then 0x80, which equals XOR with 0x81. Applying it twice
        /// restores the input; for example, 0x81 becomes 0x00.
        /// </summary>
        void decrypt(byte[] arr, short len)
        {
            for (int i = 0; i < len; i++)
            {
                arr[i] ^= 1;
                arr[i] ^= (1 << 7);
            }
        }

        /// <summary>
        /// Swaps each byte pair in place and converts it with BitConverter, which on a
        /// little-endian host reads the pair as big-endian. Because the swap changes buff, reading
        /// the same bytes twice gives different values. buff must hold byte_index + 2 × int_length
        /// bytes, or Array.Reverse throws.
        /// </summary>
        public void ConvertByte2Int16Array(byte[] buff, int byte_index, int int_length, out Int16[] data)
        {
            data = new Int16[int_length];
            for (int i = 0; i < int_length; i++)
            {
                Array.Reverse(buff, byte_index, 2);
                data[i] = BitConverter.ToInt16(buff, byte_index);
                byte_index += 2;
            }
        }

        /// <summary>
        /// 开启设备
        /// </summary>
        public void OpenDevice()
        {
            serialPort = new SerialPort(_deviceIdentifier)
            {
                BaudRate = 115200,
                Parity = Parity.None,
                StopBits = StopBits.One,
                DataBits = 8,
                NewLine = "\r\n",
                DtrEnable = true,
                ReadTimeout = 5000,
            };

            // If Open throws, the status, IsOpen and the timer are left as they were.
            serialPort.Open();
            ConnectStatus = DeviceConnectStatus.AdapterConnected;
            IsOpen = true;
            // Polls every 10 ms. System.Timers.Timer raises Elapsed on thread-pool threads, not on
            // the UI thread.
            readTimer = new Timer(10D);
            readTimer.Elapsed += (_, _) => OnRead();
            readTimer.Start();
        }

        /// <summary>
        /// 开始获取数据
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_StartReceive(byte address)
        {
            byte[] payload = { 0x02, 0x41, 0x43};

            // Replies with the same command byte are the joint frames handled in ReadBuffAnalysis.
            return SendMessage(0x01, Pc2McuProto.CommandType.ADC_IMU_16, payload);
        }

        /// <summary>
        /// 停止数据获取
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_StopReceive(byte address)
        {
            byte[] payload = { 0x1 };

            // Called from Dispose, and from ReadBuffAnalysis when joint data arrives before a
            // serial number is known.
            return SendMessage(address, Pc2McuProto.CommandType.STOP_SEND_DATA_COMMAND, payload);
        }

        /// <summary>
        /// 获取序列号和链接状态
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_GetSerialNum(byte address)
        {
            byte[] payload = { 0x1 };

            return SendMessage(address, Pc2McuProto.CommandType.DEVICE_SERIAL_NUM, payload);
        }

        /// <summary>
        /// 获取工作频道
        /// </summary>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_GetChannel()
        {
            byte[] payload = { 0x1 };

            return SendMessage(0x01, Pc2McuProto.CommandType.GET_CHANNEL, payload);
        }

        /// <summary>
        /// 设置设备工作频道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_SetChannel(Int16 channel)
        {
            // The cast keeps only the low 8 bits, so channel 300 is sent as 44.
            byte[] payload = { (byte)channel };

            return SendMessage(0x01, Pc2McuProto.CommandType.SET_CHANNEL, payload);
        }

        /// <summary>
        /// 主动获取设备连接状态
        /// </summary>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_GetLinkStatus(byte address)
        {
            byte[] payload = { 0x1 };

            // The reply sets the link state, serial number, device name and hand side in
            // ReadBuffAnalysis.
            return SendMessage(address, Pc2McuProto.CommandType.LINK_STATUS, payload);
        }

        /// <summary>
        /// 设备震动
        /// </summary>
        /// <param name="address"></param>
        /// <param name="dataAddress"></param>
        /// <param name="time"></param>
        /// <param name="stren"></param>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_SendVibration(byte address, byte dataAddress, byte time, byte stren)
        {
            // Payload order is dataAddress, a zero byte, time, strength.
            byte[] payload = { dataAddress, 0x0, time, stren };

            return SendMessage(address, Pc2McuProto.CommandType.SHAKE_CONTROLLER_COMMAND, payload);
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        public ErrorCode Pc2Mcu_GetDeviceInfo()
        {
            byte[] payload = { 0x01 };

            // The reply fills firmwareVersion from payload byte 1 onward.
            return SendMessage(0x01, Pc2McuProto.CommandType.GET_DEVICE_INFO, payload);
        }

        /// <summary>
        /// 发送信息
        /// </summary>
        /// <param name="humanAddress"></param>
        /// <param name="commandType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public ErrorCode SendMessage(byte humanAddress, byte commandType, byte[] data)
        {
            // While closing or locked, nothing is written and success is returned.
            if (is_closing || isLock)
            {
                return ErrorCode.UDE_ERROR_SUCCESS;
            }

            // Layout is 0x55 0xAA, address, payload length, payload, then checksum, with the
            // command byte after the address and no data-type byte. GetChannel sends 55 AA 01 09
            // 01 01 0C, where 0x0C = 0x01 + 0x09 + 0x01 + 0x01.
            byte[] buf = new byte[6 + data.Length];

            buf[0] = 0x55;

            buf[1] = 0xAA;

            buf[2] = humanAddress;

            buf[3] = commandType;

            // A payload longer than 255 bytes has its length byte wrap.
            buf[4] = (byte)data.Length;

            for (int i = 0; i < data.Length; i++)
            {
                buf[5 + i] = data[i];
            }
            // check_num stops before the last slot, which is still zero at this point.
            var check = Pc2McuProto.check_num(buf, buf.Length);

            buf[buf.Length - 1] = check;

            // Checked again before writing, because is_closing can be set from another thread in
            // the meantime.
            if (is_closing) return ErrorCode.UDE_ERROR_UNKNOW;

            if (serialPort.IsOpen)
            {
                try
                {
                    serialPort.Write(buf, 0, buf.Length);
                    return ErrorCode.UDE_ERROR_SUCCESS;
                }
                catch (Exception)
                {
                    // Any exception from Write is turned into UDE_ERROR_UNKNOW.
                    return ErrorCode.UDE_ERROR_UNKNOW;
                }
            }
            else
            {
                return ErrorCode.UDE_ERROR_DEVICE_DISCONNECTED;
            }
        }
        /// <summary>
        /// The count covers the current one-second window. It is also reset when a link status
        /// reply reports a disconnect.
        /// </summary>
        public int GetPacketLoss()
        {
            return packet_loss;
        }

        private void DefaultDataReadHandler(object? sender, DeviceReadEventArgs e)
        {
            ReadEvents.Add(e);
            CheckReadEventsLength();
        }

        private void CheckReadEventsLength()
        {
            // Example: at 900 entries, the 300 oldest are removed, leaving 600.
            if (ReadEvents.Count < BufferLength * 1.5)
            {
                return;
            }

            int needRemove = ReadEvents.Count - BufferLength;
            ReadEvents.RemoveRange(0, needRemove);
        }

        /// <summary>
        /// Runs handlers synchronously on the caller's thread, which is a timer thread when called
        /// from ReadBuffAnalysis. The event carries whatever SerialNum holds at that moment.
        /// </summary>
        public void ReadData(string data, DateTime read_time, HandType handType)
        {
            LastReadTime = read_time;
            var evt = new DeviceReadEventArgs(data, read_time, handType, SerialNum);
            OnDeviceRead?.Invoke(this, evt);
        }
    }

    /// <summary>
    /// OpenDevice sets AdapterConnected after the port opens; until then the status is Init.
    /// </summary>
    public enum DeviceConnectStatus
    {
        Init = 0x0,

        AdapterConnected = 0x01,
    }

    /// <summary>
    /// SendMessage only returns UDE_ERROR_SUCCESS, UDE_ERROR_UNKNOW or
    /// UDE_ERROR_DEVICE_DISCONNECTED.
    /// </summary>
    public enum ErrorCode
    {

        UDE_ERROR_UNKNOW = -1,

        UDE_ERROR_SUCCESS = 0X0,

        UDE_ERROR_INIT_FAILED = 0x2711,

        UDE_ERROR_PARAMETERS_NULL = 0x2712,

        UDE_ERROR_DEVICE_CONNECTED = 0x2713,

        UDE_ERROR_DEVICE_DISCONNECTED = 0x2714,
    }
}
