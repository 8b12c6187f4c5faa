/*
 * Polls connected hardware every two seconds and shows it in four rows. Rows 1 and 2 are the two
 * receivers returned by DeviceManager.Scan. Rows 3 and 4 are the left and right gloves, found
 * through a WMI query on the USB ID and read over their serial ports. Each device's firmware
 * version is compared with target versions fetched over HTTP at most once an hour, and the row
 * shows either an Update button or a latest-version note. Each timer tick queues one pass on the
 * dispatcher, and _passPending keeps passes from piling up. The static isFirmwareUpdating flag
 * suspends passes while an update runs. The row buttons hand the scanned device model, or the
 * cached open SerialPort, to FirmwareUpdateSubWindow or ChannelSettingWindow.
 */
using AutoUpdaterDotNET;
using HandDriverWPF;
using HandDriverWPF.Extensions;
using HandDriverWPF.Models;
using HandDriverWPF.Services;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.IO.Ports;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using TouchSocket.Core;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// FirmwareUpdateWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FirmwareUpdateWindow : Window
    {
        /// <summary>
        /// 是否正在升级固件标记
        /// </summary>
        public static bool isFirmwareUpdating = false;
        /// <summary>
        /// Maps a port name such as "COM5" to a SerialPort that is configured once and reused by
        /// later passes. This class adds entries but never removes them, so a port stays cached
        /// after its glove is unplugged.
        /// </summary>
        private Dictionary<string, SerialPort> GlovePort;
        /// <summary>
        /// Each update click replaces this with a new instance.
        /// </summary>
        private FirmwareUpdateSubWindow _FirmwareUpdateSubWindow;
        /// <summary>
        /// The member names double as WMI class names for GetHardwareInfo; renaming one changes the
        /// query it produces.
        /// </summary>
        public enum HardwareEnum
        {
            Win32_Processor, // CPU 处理器 
            Win32_PhysicalMemory, // 物理内存条
            Win32_Keyboard, // 键盘
            Win32_PointingDevice, // 点输入设备，包括鼠标。
            Win32_FloppyDrive, // 软盘驱动器
            Win32_DiskDrive, // 硬盘驱动器
            Win32_CDROMDrive, // 光盘驱动器
            Win32_BaseBoard, // 主板
            Win32_BIOS, // BIOS 芯片
            Win32_ParallelPort, // 并口
            Win32_SerialPort, // 串口
            Win32_SerialPortConfiguration, // 串口配置
            Win32_SoundDevice, // 多媒体设置，一般指声卡。
            Win32_SystemSlot, // 主板插槽 (ISA & PCI & AGP)
            Win32_USBController, // USB 控制器
            Win32_NetworkAdapter, // 网络适配器
            Win32_NetworkAdapterConfiguration, // 网络适配器设置
            Win32_Printer, // 打印机
            Win32_PrinterConfiguration, // 打印机设置
            Win32_PrintJob, // 打印机任务
            Win32_TCPIPPrinterPort, // 打印机端口
            Win32_POTSModem, // MODEM
            Win32_POTSModemToSerialPort, // MODEM 端口
            Win32_DesktopMonitor, // 显示器
            Win32_DisplayConfiguration, // 显卡
            Win32_DisplayControllerConfiguration, // 显卡设置
            Win32_VideoController, // 显卡细节。
            Win32_VideoSettings, // 显卡支持的显示模式。
            Win32_TimeZone, // 时区
            Win32_SystemDriver, // 驱动程序
            Win32_DiskPartition, // 磁盘分区
            Win32_LogicalDisk, // 逻辑磁盘
            Win32_LogicalDiskToPartition, // 逻辑磁盘所在分区及始末位置。
            Win32_LogicalMemoryConfiguration, // 逻辑内存配置
            Win32_PageFile, // 系统页文件信息
            Win32_PageFileSetting, // 页文件设置
            Win32_BootConfiguration, // 系统启动配置
            Win32_ComputerSystem, // 计算机信息简要
            Win32_OperatingSystem, // 操作系统信息 
            Win32_StartupCommand, // 系统自动启动程序 
            Win32_Service, // 系统安装的服务 
            Win32_Group, // 系统管理组 
            Win32_GroupUser, // 系统组帐号
            Win32_UserAccount, // 用户帐号 
            Win32_Process, // 系统进程 
            Win32_Thread, // 系统线程 
            Win32_Share, // 共享 
            Win32_NetworkClient, // 已安装的网络客户端 
            Win32_NetworkProtocol, // 已安装的网络协议 
            /// <summary>
            /// The only member this class queries. GetHardwareInfo uses it to find glove serial
            /// ports by their USB ID.
            /// </summary>
            Win32_PnPEntity, //all device
        }
        /// <summary>
        /// Called once per pass to scan; assigned by Init.
        /// </summary>
        private DeviceManager _DeviceManager;
        /// <summary>
        /// Result of the latest Scan. Index 0 drives row 1 and index 1 drives row 2, and the row 1
        /// and 2 button handlers index into it directly.
        /// </summary>
        private IList<DeviceModel> _deviceModels;
        /// <summary>
        /// One shared instance, re-initialised on every Change click.
        /// </summary>
        private ChannelSettingWindow _ChannelSettingWindow;
        /// <summary>
        /// Fires OnUpdateDeviceInfo on a thread-pool thread every 2000 ms. It is null after
        /// Exit_Btn and until Init creates it again.
        /// </summary>
        private Timer _Timer;
        /// <summary>
        /// Set while a pass is queued or running, so a slow pass never has others queue behind it.
        /// </summary>
        private volatile bool _passPending;
        /// <summary>
        /// Glove_Channel_L belongs to the left glove (row 3) and Glove_Channel_R to the right glove
        /// (row 4), as last read from the glove.
        /// </summary>
        private short Glove_Channel_L;
        private short Glove_Channel_R;

        /// <summary>
        /// In seconds, so the target versions are fetched at most once per 3600 s.
        /// </summary>
        private const int VERSION_CHECK_INTERVAL = 3600;

        /// <summary>
        /// Null until a fetch succeeds. Version.CompareTo(null) returns a positive value, so while
        /// a target is null every parsed device version counts as latest.
        /// </summary>
        private System.Version? targetVersion_Receiver = null;
        private System.Version? targetVersion_Left = null;
        private System.Version? targetVersion_Right = null;

        /// <summary>
        /// MinValue makes the first check run at once, since Now minus MinValue is far above the
        /// interval.
        /// </summary>
        private DateTime _lastVersionCheck = DateTime.MinValue;
        /// <summary>
        /// Port names of the gloves identified as left and right. They stay null until a glove
        /// reply is parsed, and the row 3 and 4 buttons and the row-blanking logic use them.
        /// </summary>
        private string Glove_Port_Name_L;
        private string Glove_Port_Name_R;
        /// <summary>
        /// One client shared by every instance of this window for all version requests.
        /// </summary>
        private static readonly System.Net.Http.HttpClient httpClient = new System.Net.Http.HttpClient();

        public FirmwareUpdateWindow()
        {
            InitializeComponent();
            GlovePort = new Dictionary<string, SerialPort>();
            // Initial instances. The sub-window is replaced per update click, while the channel
            // window is reused.
            _FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
            _ChannelSettingWindow = new ChannelSettingWindow();
        }
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="deviceManager"></param>
        public void Init(HandDriverWPF.Services.DeviceManager deviceManager)
        {

            // Sets every row to its label followed by "-" until a pass fills it in.
            Text_Name_1.Text = $"{FindResource("FirmwareUpdate_Name")}-";
            Text_SerialNum_1.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
            Text_Channel_1.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
            Text_FirmwareVersion_1.Text = $"{FindResource("FirmwareUpdate_Version")}-";
            Text_Name_2.Text = $"{FindResource("FirmwareUpdate_Name")}-";
            Text_SerialNum_2.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
            Text_Channel_2.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
            Text_FirmwareVersion_2.Text = $"{FindResource("FirmwareUpdate_Version")}-";

            Text_Name_3.Text = $"{FindResource("FirmwareUpdate_VRName")}-";
            Text_SerialNum_3.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
            Text_Channel_3.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
            Text_FirmwareVersion_3.Text = $"{FindResource("FirmwareUpdate_Version")}-";
            Text_Name_4.Text = $"{FindResource("FirmwareUpdate_VRName")}-";
            Text_SerialNum_4.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
            Text_Channel_4.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
            Text_FirmwareVersion_4.Text = $"{FindResource("FirmwareUpdate_Version")}-";

            // Clearing the targets and the check time makes each Init fetch fresh target versions
            // on its first pass.
            targetVersion_Receiver = null;
            targetVersion_Left = null;
            targetVersion_Right = null;
            _lastVersionCheck = DateTime.MinValue;

            // Exit_Btn nulls the timer, so reopening creates a new one, and calling Init again
            // while the window is open keeps a single timer. A due time of 0 runs the first tick
            // immediately.
            if (_Timer == null)
            {
                _Timer = new Timer(OnUpdateDeviceInfo, null, 0, 2000);
            }
            // The timer starts before this assignment. Each pass, though, runs through the
            // dispatcher on the UI thread, which is still executing Init, so the first pass sees
            // the manager already set.
            _DeviceManager = deviceManager;

        }
        /// <summary>
        /// Returns the response body unchanged. Any network failure or non-success status becomes
        /// null.
        /// </summary>
        private async Task<string?> GetVersionAsync(string url)
        {
            try
            {
                var response = await httpClient.GetAsync(url);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
            catch
            {
                return null;
            }
        }
        private async Task CheckVersionsAsync()
        {
            // Within an hour of the last successful check, the current targets are kept.
            if ((DateTime.Now - _lastVersionCheck).TotalSeconds < VERSION_CHECK_INTERVAL)
                return;

            try
            {
                // The three requests run concurrently, and WhenAll waits for all of them before
                // any is parsed.
                var versions = await Task.WhenAll(
                    GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_receiver"),
                    GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_left"),
                    GetVersionAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_version_right"));

                // 更新版本信息
                targetVersion_Receiver = new Version(versions[0]);
                // A null or malformed body makes the Version constructor throw, which the catch
                // absorbs. Targets assigned earlier in this block keep their new values, and the
                // later ones keep their old values. _lastVersionCheck is not updated, so the next
                // pass, two seconds later, fetches again.
                targetVersion_Left = new Version(versions[1]);
                targetVersion_Right = new Version(versions[2]);
                _lastVersionCheck = DateTime.Now;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Changes only the enabled state of the Update and Change buttons in all four rows, not
        /// their visibility.
        /// </summary>
        private void UpdateDeviceButtons(bool enabled)
        {
            Btn_Update_1.IsEnabled = enabled;
            Btn_Update_2.IsEnabled = enabled;
            Btn_Update_3.IsEnabled = enabled;
            Btn_Update_4.IsEnabled = enabled;
            Btn_Change_1.IsEnabled = enabled;
            Btn_Change_2.IsEnabled = enabled;
            Btn_Change_3.IsEnabled = enabled;
            Btn_Change_4.IsEnabled = enabled;
        }
        /// <summary>
        /// 更新设备信息方法
        /// </summary>
        /// <param name="state"></param>
        private void OnUpdateDeviceInfo(object? state)
        {
            // The tick does nothing while an update runs or while an earlier pass is still queued
            // or awaiting.
            if (!isFirmwareUpdating && !_passPending)
            {
                // Set on the timer thread before queuing, so the next tick sees it. It is cleared
                // only in the finally block, after the awaited version check and the rest of the
                // pass have finished.
                _passPending = true;
                // Background priority lets input and rendering go first. The lambda runs on the UI
                // thread so it can touch controls, which means the WMI query and the serial reads
                // below run on that thread too.
                Dispatcher.BeginInvoke(DispatcherPriority.Background, new Func<Task>(async () =>
                {
                    try
                    {
                        // Awaiting frees the UI thread during the HTTP requests, and the rest of
                        // the pass resumes on the dispatcher.
                        await CheckVersionsAsync();

                        // All buttons are disabled at the start of each pass. Only rows that parse
                        // completely re-enable theirs, so an exception part-way through leaves the
                        // remaining rows disabled until a later pass succeeds. A glove port that
                        // fails leaves only its own row disabled.
                        UpdateDeviceButtons(false);
                        // Returns PnP names whose DeviceID contains the glove USB ID, for example
                        // "USB Serial Device (COM5)".
                        string[] GloveAll_PortName = GetHardwareInfo(HardwareEnum.Win32_PnPEntity, "Name", "VID_1915&PID_521F");
                        // With no glove present, both glove rows go back to placeholders.
                        if (GloveAll_PortName.Length == 0)
                        {
                            Text_Name_3.Text = $"{FindResource("FirmwareUpdate_VRName")}-";
                            Text_SerialNum_3.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
                            Text_Channel_3.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
                            Text_FirmwareVersion_3.Text = $"{FindResource("FirmwareUpdate_Version")}-";
                            Text_Name_4.Text = $"{FindResource("FirmwareUpdate_VRName")}-";
                            Text_SerialNum_4.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
                            Text_Channel_4.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
                            Text_FirmwareVersion_4.Text = $"{FindResource("FirmwareUpdate_Version")}-";
                        }
                        // With one glove present, the row that is not its own is blanked. For
                        // example, if Glove_Port_Name_L is "COM5" and the single name contains
                        // "COM5", row 4 is blanked. If no left glove has been seen yet, row 3 is
                        // blanked.
                        if (GloveAll_PortName.Length == 1)
                        {
                            if (!Glove_Port_Name_L.IsNullOrEmpty() && GloveAll_PortName[0].Contains(Glove_Port_Name_L))
                            {
                                Text_Name_4.Text = $"{FindResource("FirmwareUpdate_VRName")}-";
                                Text_SerialNum_4.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
                                Text_Channel_4.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
                                Text_FirmwareVersion_4.Text = $"{FindResource("FirmwareUpdate_Version")}-";
                            }
                            else
                            {
                                Text_Name_3.Text = $"{FindResource("FirmwareUpdate_VRName")}-";
                                Text_SerialNum_3.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
                                Text_Channel_3.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
                                Text_FirmwareVersion_3.Text = $"{FindResource("FirmwareUpdate_Version")}-";
                            }
                        }
                        for (int i = 0; i < GloveAll_PortName.Length; i++)
                        {
                            // A port that times out or replies malformed is skipped for this pass;
                            // the other gloves and the receivers are still read.
                            try
                            {
                                string p = GloveAll_PortName[i];
                                int first = p.IndexOf('(');
                                int last = p.IndexOf(')');
                                // Takes the text between the first '(' and the first ')'. For example,
                                // "USB Serial Device (COM5)" has '(' at 18 and ')' at 23, giving
                                // Substring(19, 4) = "COM5". A name without parentheses throws and
                                // skips the port.
                                string PortName = p.Substring(first + 1, last - first - 1);
                                // Ports are created on first sight at 115200 baud, 8 data bits, no
                                // parity and one stop bit, with CRLF lines, DTR raised and a 5000
                                // ms read timeout.
                                if (!GlovePort.ContainsKey(PortName))
                                {
                                    SerialPort s = new SerialPort(PortName);

                                    s.BaudRate = 115200;
                                    s.Parity = Parity.None;
                                    s.StopBits = StopBits.One;
                                    s.DataBits = 8;
                                    s.NewLine = "\r\n";
                                    s.DtrEnable = true;
                                    s.ReadTimeout = 5000;
                                    GlovePort.Add(PortName, s);
                                }
                                // If the port is not open, it is opened on each pass. A busy or
                                // vanished port throws here, and the pass skips it.
                                if (!GlovePort[PortName].IsOpen)
                                {
                                    GlovePort[PortName].Open();
                                }
                                byte[] command = new byte[4] { 0x44, 0x59, 0x04, 0xff };
                                // Sends a fixed four-byte query and expects three CRLF-terminated
                                // reply lines. Each ReadLine waits up to 5000 ms, so one silent
                                // glove can hold the UI thread for up to 15 s.
                                GlovePort[PortName].Write(command, 0, 4);
                                string? channelLine = GlovePort[PortName].ReadLine();
                                // The middle line is read only to keep the stream aligned, so that
                                // the third read gets the version line.
                                _ = GlovePort[PortName].ReadLine();
                                string? versionLine = GlovePort[PortName].ReadLine();
                                if (channelLine != null && channelLine.Contains("channel"))
                                {
                                    // The first reply line is comma-separated key=value pairs. Field 0
                                    // holds the channel and field 3 the serial number. A line with
                                    // fewer fields throws, and the port is skipped.
                                    var channelFields = channelLine.Split(',');
                                    string channel = channelFields[0].Split('=')[1];
                                    string SN = channelFields[3].Split('=')[1];
                                    // Takes five characters starting six from the end of SN, which
                                    // drops SN's final character. For example, SN "abcd1234Lx"
                                    // gives Substring(4, 5) = "1234L" and a glove name of
                                    // "UDST1234L". An SN shorter than 6 characters throws, and the
                                    // port is skipped.
                                    string gloveName = "UDST" + SN.Substring(SN.Length - 6, 5);

                                    string HWVersion = string.Empty;
                                    if (versionLine != null && versionLine.Contains("Version"))
                                    {
                                        // Takes the text after the first ':' in the first comma
                                        // field. For example, "Version:V1.2.3,x" gives "V1.2.3",
                                        // and Split('V').Last() later yields "1.2.3". A line
                                        // without ':' throws, and the port is skipped.
                                        HWVersion = versionLine.Split(',')[0].Split(':')[1];
                                    }
                                    // The glove name's last character, which is SN's
                                    // second-to-last, decides the side. 'L' fills row 3, and any
                                    // other character fills row 4.
                                    if (gloveName.Last() == 'L')
                                    {
                                        Glove_Port_Name_L = PortName;
                                        // The port name is recorded before parsing. A non-numeric
                                        // channel throws here, so the port is remembered as left
                                        // but row 3 keeps its old text and its buttons stay
                                        // disabled.
                                        Glove_Channel_L = short.Parse(channel);
                                        Text_Name_3.Text = $"{FindResource("FirmwareUpdate_VRName")}{gloveName}";
                                        Text_SerialNum_3.Text = $"{FindResource("FirmwareUpdate_SerialNum")}{SN}";
                                        Text_Channel_3.Text = $"{FindResource("FirmwareUpdate_Channel")}#{channel}";
                                        Text_FirmwareVersion_3.Text = $"{FindResource("FirmwareUpdate_Version")}{HWVersion}";
                                        // No await comes between these assignments, so the
                                        // "checking" text is replaced within the same step and
                                        // never shows on screen.
                                        Text_CheckUpdate_3.Visibility = Visibility.Visible;
                                        Text_CheckUpdate_3.Text = $"{FindResource("Setting_Checking")}";
                                        Btn_Update_3.Visibility = Visibility.Hidden;
                                        // A reply without a version leaves deviceVersion null, and the
                                        // glove gets the Update button.
                                        System.Version.TryParse(HWVersion.Split('V').Last(), out var deviceVersion);
                                        // If the device version is null, the lifted comparison is
                                        // null, and null >= 0 is false.
                                        if (deviceVersion?.CompareTo(targetVersion_Left) >= 0)
                                        {
                                            Btn_Update_3.Visibility = Visibility.Hidden;
                                            Text_CheckUpdate_3.Visibility = Visibility.Visible;
                                            Text_CheckUpdate_3.Text = $"{FindResource("Setting_LatestVersion")}";
                                        }
                                        else
                                        {
                                            Btn_Update_3.Visibility = Visibility.Visible;
                                            Text_CheckUpdate_3.Visibility = Visibility.Hidden;
                                        }
                                        // Row 3 is re-enabled only after its reply has been fully
                                        // parsed.
                                        Btn_Change_3.IsEnabled = true;
                                        Btn_Update_3.IsEnabled = true;
                                    }
                                    else
                                    {
                                        Glove_Port_Name_R = PortName;
                                        Glove_Channel_R = short.Parse(channel);
                                        Text_Name_4.Text = $"{FindResource("FirmwareUpdate_VRName")}{gloveName}";
                                        Text_SerialNum_4.Text = $"{FindResource("FirmwareUpdate_SerialNum")}{SN}";
                                        Text_Channel_4.Text = $"{FindResource("FirmwareUpdate_Channel")}#{channel}";
                                        Text_FirmwareVersion_4.Text = $"{FindResource("FirmwareUpdate_Version")}{HWVersion}";
                                        Text_CheckUpdate_4.Visibility = Visibility.Visible;
                                        Text_CheckUpdate_4.Text = $"{FindResource("Setting_Checking")}";
                                        Btn_Update_4.Visibility = Visibility.Hidden;
                                        // Same rules as the left glove, compared against the right
                                        // target.
                                        System.Version.TryParse(HWVersion.Split('V').Last(), out var deviceVersion);
                                        if (deviceVersion?.CompareTo(targetVersion_Right) >= 0)
                                        {
                                            Btn_Update_4.Visibility = Visibility.Hidden;
                                            Text_CheckUpdate_4.Visibility = Visibility.Visible;
                                            Text_CheckUpdate_4.Text = $"{FindResource("Setting_LatestVersion")}";
                                        }
                                        else
                                        {
                                            Btn_Update_4.Visibility = Visibility.Visible;
                                            Text_CheckUpdate_4.Visibility = Visibility.Hidden;
                                        }
                                        Btn_Change_4.IsEnabled = true;
                                        Btn_Update_4.IsEnabled = true;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                        // Only indices 0 and 1 are used. If Scan returns fewer than two entries,
                        // the missing rows keep their previous text and stay disabled.
                        _deviceModels = _DeviceManager.Scan();
                        for (int i = 0; i < _deviceModels.Count; i++)
                        {
                            if (_deviceModels[i] == null)
                            {
                                if (i == 0)
                                {
                                    Text_Name_1.Text = $"{FindResource("FirmwareUpdate_Name")}-";
                                    Text_SerialNum_1.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
                                    Text_Channel_1.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
                                    Text_FirmwareVersion_1.Text = $"{FindResource("FirmwareUpdate_Version")}-";
                                }
                                if (i == 1)
                                {
                                    Text_Name_2.Text = $"{FindResource("FirmwareUpdate_Name")}-";
                                    Text_SerialNum_2.Text = $"{FindResource("FirmwareUpdate_SerialNum")}-";
                                    Text_Channel_2.Text = $"{FindResource("FirmwareUpdate_Channel")}-";
                                    Text_FirmwareVersion_2.Text = $"{FindResource("FirmwareUpdate_Version")}-";
                                }
                            }
                            if (_deviceModels[i] != null)
                            {
                                if (i == 0)
                                {
                                    Text_CheckUpdate_1.Visibility = Visibility.Visible;
                                    Text_CheckUpdate_1.Text = $"{FindResource("Setting_Checking")}";
                                    Btn_Update_1.Visibility = Visibility.Hidden;
                                    // The 20 ms sleep, on the UI thread, spaces the channel
                                    // request from the device-info request before the model's
                                    // properties are read.
                                    _deviceModels[i].Pc2Mcu_GetChannel();
                                    Thread.Sleep(20);
                                    _deviceModels[i].Pc2Mcu_GetDeviceInfo();
                                    Text_Name_1.Text = $"{FindResource("FirmwareUpdate_Name")}{_deviceModels[i].DeviceName}";
                                    Text_SerialNum_1.Text = $"{FindResource("FirmwareUpdate_SerialNum")}{_deviceModels[i].SerialNum}";
                                    Text_Channel_1.Text = $"{FindResource("FirmwareUpdate_Channel")}#{_deviceModels[i].Channel}";
                                    Text_FirmwareVersion_1.Text = $"{FindResource("FirmwareUpdate_Version")}V{_deviceModels[i].FirmwareVersion}";

                                    // A null or malformed FirmwareVersion throws, ending the whole
                                    // pass. Row 1 buttons then stay disabled, and row 2 is not
                                    // refreshed.
                                    var deviceVersion = new System.Version(_deviceModels[i].FirmwareVersion);
                                    // Both receiver rows compare against the single receiver
                                    // target.
                                    if (deviceVersion.CompareTo(targetVersion_Receiver) >= 0)
                                    {
                                        Btn_Update_1.Visibility = Visibility.Hidden;
                                        Text_CheckUpdate_1.Visibility = Visibility.Visible;
                                        Text_CheckUpdate_1.Text = $"{FindResource("Setting_LatestVersion")}";
                                    }
                                    else
                                    {
                                        Btn_Update_1.Visibility = Visibility.Visible;
                                        Text_CheckUpdate_1.Visibility = Visibility.Hidden;
                                    }

                                    Btn_Change_1.IsEnabled = true;
                                    Btn_Update_1.IsEnabled = true;
                                }
                                if (i == 1)
                                {
                                    Text_CheckUpdate_2.Visibility = Visibility.Visible;
                                    Text_CheckUpdate_2.Text = $"{FindResource("Setting_Checking")}";
                                    Btn_Update_2.Visibility = Visibility.Hidden;
                                    _deviceModels[i].Pc2Mcu_GetChannel();
                                    Thread.Sleep(20);
                                    _deviceModels[i].Pc2Mcu_GetDeviceInfo();
                                    Text_Name_2.Text = $"{FindResource("FirmwareUpdate_Name")}{_deviceModels[i].DeviceName}";
                                    Text_SerialNum_2.Text = $"{FindResource("FirmwareUpdate_SerialNum")}{_deviceModels[i].SerialNum}";
                                    Text_Channel_2.Text = $"{FindResource("FirmwareUpdate_Channel")}#{_deviceModels[i].Channel}";
                                    Text_FirmwareVersion_2.Text = $"{FindResource("FirmwareUpdate_Version")}V{_deviceModels[i].FirmwareVersion}";

                                    // Unlike row 1, row 2's buttons are enabled before its version
                                    // is parsed, so they stay enabled even if that parse throws.
                                    Btn_Change_2.IsEnabled = true;
                                    Btn_Update_2.IsEnabled = true;

                                    var deviceVersion = new System.Version(_deviceModels[i].FirmwareVersion);

                                    if (deviceVersion.CompareTo(targetVersion_Receiver) >= 0)
                                    {
                                        Btn_Update_2.Visibility = Visibility.Hidden;
                                        Text_CheckUpdate_2.Visibility = Visibility.Visible;
                                        Text_CheckUpdate_2.Text = $"{FindResource("Setting_LatestVersion")}";
                                    }
                                    else
                                    {
                                        Btn_Update_2.Visibility = Visibility.Visible;
                                        Text_CheckUpdate_2.Visibility = Visibility.Hidden;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Cleared even when the pass throws. Without this, no later pass would
                        // ever run.
                        _passPending = false;
                    }
                }));
            }
        }
        /// <summary>
        /// 窗口拖拽事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // DragMove throws unless the left button is down, hence the check.
                DragMove();
            }
        }
        /// <summary>
        /// 退出按钮事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            Keyboard.ClearFocus();
            // Disposing stops future ticks, though a pass already queued on the dispatcher still
            // runs. Hide keeps the window for reuse, and Init starts a new timer.
            _Timer.Dispose();
            _Timer = null;
            Hide();
        }
        /// <summary>
        /// 最小化按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Minimize_Btn(object sender, MouseButtonEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }
        private void OnBtn_Update_1(object sender, RoutedEventArgs e)
        {
            // Reachable only while the button is enabled, which a pass allows only after reading
            // _deviceModels[0]. Setting isFirmwareUpdating suspends polling.
            _deviceModels[0].isLock = true;
            this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
            isFirmwareUpdating = true;
            this._FirmwareUpdateSubWindow.Show();
            // Init runs after Show. The bool passed is true for rows 1 and 3 and false for rows 2
            // and 4.
            _FirmwareUpdateSubWindow.Init(_deviceModels[0], true);
        }
        private void OnBtn_Update_2(object sender, RoutedEventArgs e)
        {
            _deviceModels[1].isLock = true;
            this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
            isFirmwareUpdating = true;
            this._FirmwareUpdateSubWindow.Show();
            _FirmwareUpdateSubWindow.Init(_deviceModels[1], false);
        }
        private void OnBtn_Update_3(object sender, RoutedEventArgs e)
        {
            // The update opens only if the cached left port is still open. Otherwise the click
            // does nothing.
            if (GlovePort.ContainsKey(Glove_Port_Name_L) && GlovePort[Glove_Port_Name_L].IsOpen)
            {
                this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
                isFirmwareUpdating = true;
                this._FirmwareUpdateSubWindow.Show();
                _FirmwareUpdateSubWindow.Init(GlovePort[Glove_Port_Name_L], true);
            }
        }
        /// <summary>
        /// Same as row 3, for the right glove's port.
        /// </summary>
        private void OnBtn_Update_4(object sender, RoutedEventArgs e)
        {
            if (GlovePort.ContainsKey(Glove_Port_Name_R) && GlovePort[Glove_Port_Name_R].IsOpen)
            {
                this._FirmwareUpdateSubWindow = new FirmwareUpdateSubWindow();
                isFirmwareUpdating = true;
                this._FirmwareUpdateSubWindow.Show();
                _FirmwareUpdateSubWindow.Init(GlovePort[Glove_Port_Name_R], false);
            }
        }
        private void OnBtn_Change_1(object sender, RoutedEventArgs e)
        {
            // Passes the scanned model and its last read channel to the shared channel window.
            _ChannelSettingWindow.Init(_deviceModels[0], _deviceModels[0].Channel);
            _ChannelSettingWindow.Show();
        }
        private void OnBtn_Change_2(object sender, RoutedEventArgs e)
        {
            _ChannelSettingWindow.Init(_deviceModels[1], _deviceModels[1].Channel);
            _ChannelSettingWindow.Show();
        }
        private void OnBtn_Change_3(object sender, RoutedEventArgs e)
        {
            // Passes the cached left port and the channel last parsed from its reply.
            _ChannelSettingWindow.Init(GlovePort[Glove_Port_Name_L], Glove_Channel_L);
            _ChannelSettingWindow.Show();
        }
        private void OnBtn_Change_4(object sender, RoutedEventArgs e)
        {
            if (GlovePort.ContainsKey(Glove_Port_Name_R))
            {
                _ChannelSettingWindow.Init(GlovePort[Glove_Port_Name_R], Glove_Channel_R);
                _ChannelSettingWindow.Show();
            }
        }
        /// <summary>
        /// 获取触觉手套的名称方法
        /// </summary>
        /// <param name="hardType"></param>
        /// <param name="propKey"></param>
        /// <param name="PID_VID"></param>
        /// <returns></returns>
        private string[] GetHardwareInfo(HardwareEnum hardType, string propKey, string PID_VID)
        {
            var values = new List<string>();
            try
            {
                // The query string comes from the enum name, here "select * from Win32_PnPEntity".
                using (var searcher = new ManagementObjectSearcher("select * from " + hardType))
                {
                    var hardInfos = searcher.Get();
                    foreach (var hardInfo in hardInfos)
                    {
                        // Keeps entries that have a value for propKey and whose DeviceID contains
                        // the USB ID. A null DeviceID throws and ends the search.
                        if (hardInfo.Properties[propKey].Value != null && hardInfo.Properties["DeviceID"].Value.ToString().Contains(PID_VID))
                        {
                            string name = hardInfo.Properties[propKey].Value.ToString();
                            // Names containing "Composite" are dropped, so the caller parses only
                            // the remaining names for a port.
                            if (!name.Contains("Composite"))
                            {
                                values.Add(name);
                            }
                        }
                    }
                }
                return values.ToArray();
            }
            catch (Exception e)
            {
                // On any WMI failure, returns whatever matched so far, possibly nothing, so the
                // caller sees fewer gloves instead of an error.
                return values.ToArray();
            }
        }

    }
}
