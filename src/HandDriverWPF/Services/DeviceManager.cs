/*
 * Finds glove adapters through WMI, keeps one DeviceModel per adapter identifier, and assigns open
 * ones to a left and a right slot. Scan queries Plug and Play entities whose DeviceID matches a
 * fixed string and cuts an identifier from the parentheses in each matching name. It then retires
 * adapters that have gone unseen for over two seconds, creates and opens new ones, and rebuilds
 * both hand slots from each open device's HandType. Every device's OnDeviceRead is re-raised
 * through DeviceRead with the device as sender. Vibration and packet-loss calls reach a device
 * only through the hand slots set by the latest Scan.
 */
using HandDriverWPF.Events;
using HandDriverWPF.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Management;

namespace HandDriverWPF.Services
{
    public class DeviceManager : ModelBase, IDeviceManager
    {

        public event DeviceReadEventHandler? DeviceRead;

        private readonly ILogger<DeviceManager> _logger;
        /// <summary>
        /// Always contains both the Left and the Right key, seeded in the constructor. A null value
        /// means that hand currently has no assigned device.
        /// </summary>
        private readonly ConcurrentDictionary<HandType, DeviceModel> _devices = new();
        /// <summary>
        /// Keyed by the identifier cut from the device name. A null value is a placeholder that
        /// reserves the key while its DeviceModel is being created.
        /// </summary>
        private readonly ConcurrentDictionary<string, DeviceModel> _devicesByDevId = new();

        /// <summary>
        /// Both flags start enabled. They only gate SendVibration and are changed only by
        /// SetVibrationEnable.
        /// </summary>
        private bool LeftVibration = true;
        private bool RightVibration = true;
        public DeviceManager(ILogger<DeviceManager> logger)
        {
            _logger = logger;
            // Seeding both keys lets the indexer reads in Scan, and TryGetValue in SendVibration
            // and GetPacketLoss, find the key before any device exists.
            _devices.TryAdd(HandType.Left, null);
            _devices.TryAdd(HandType.Right, null);
        }

        /// <summary>
        /// Scan for new devices, close and remove already known devices
        /// that are not detected anymore like if it were plugged off.
        /// </summary>
        /// <returns>new devices list</returns>
        public IList<DeviceModel>? Scan()
        {
            try
            {
                // Returns the Name of each matching Plug and Play entity.
                string[] deviceNames = GetHardwareInfo(HardwareEnum.Win32_PnPEntity, "Name");

                List<string> hardwareList = new List<string>();
                if (deviceNames != null)
                {
                    for (int i = 0; i < deviceNames.Length; i++)
                    {
                        // Only names containing this fixed substring are taken. The identifier is
                        // the text between the first '(' and the first ')', for example "Adapter
                        // (XYZ9)" gives start 8, end 13 and Substring(9, 4) = "XYZ9". A name with
                        // no ')' makes Substring throw, and the outer catch then returns null.
                        if (deviceNames[i].Contains("CH34"))
                        {
                            var startIndex = deviceNames[i].IndexOf('(');
                            var endIndex = deviceNames[i].IndexOf(')');
                            var targetStr = deviceNames[i].Substring(startIndex + 1, endIndex - startIndex - 1);
                            hardwareList.Add(targetStr);
                        }
                    }

                    if (hardwareList.Count > 0)
                    {
                        List<string> scanList = new List<string>();
                        foreach (var di in hardwareList)
                        {
                            scanList.Add(di);
                            _logger.LogDebug($"scanned device {di}");
                        }

                        // for each know device, with or without a hand slot, we check it still exists
                        foreach (var dev in _devicesByDevId)
                        {
                            var deviceModel = dev.Value;
                            // Only adapters in the AdapterConnected state are checked for removal;
                            // others stay.
                            if (deviceModel?.ConnectStatus == DeviceConnectStatus.AdapterConnected)
                            {
                                // A device present in this scan is skipped here. The next loop
                                // refreshes its LastScanTime instead.
                                if (!scanList.Contains(deviceModel.DeviceIdentifier))
                                {
                                    var lastScanTime = deviceModel.LastScanTime;
                                    // Gives a two-second grace period from the last time the
                                    // device was seen. If it was last seen 3 seconds ago it is
                                    // removed; if 1.5 seconds ago it is only logged and kept.
                                    if (lastScanTime.AddSeconds(2) < DateTime.Now)
                                    {
                                        _logger.LogDebug($"Device {deviceModel.DeviceName} not scanned for 15s, removing now");
                                        // remove event raising; the hand slot is emptied only if it
                                        // holds this device
                                        deviceModel.OnDeviceRead -= OnDeviceRead;
                                        // Disposed after unsubscribing, so no further readings
                                        // from it are forwarded through DeviceRead.
                                        deviceModel.Dispose();
                                        _devices.TryUpdate(deviceModel.HandType, null, deviceModel);
                                        // Removing entries while enumerating is allowed on a
                                        // ConcurrentDictionary, so the loop continues over the
                                        // remaining entries.
                                        _devicesByDevId.TryRemove(deviceModel.DeviceIdentifier, out _);
                                    }
                                    else
                                    {
                                        _logger.LogDebug($"Device {deviceModel.DeviceName} not scanned");
                                    }

                                }
                            }
                        }

                        // for each newly scanned device, we check if it's a known one
                        foreach (var ident in hardwareList)
                        {
                            // A known, non-null device only has its scan time refreshed. A key
                            // still holding a null placeholder, left behind when an earlier
                            // attempt threw before it was filled, is removed so that creation is
                            // retried.
                            if (_devicesByDevId.ContainsKey(ident))
                            {
                                if (_devicesByDevId[ident] != null)
                                {
                                    _devicesByDevId[ident].LastScanTime = DateTime.Now;
                                    continue;
                                }
                                else
                                {
                                    _devicesByDevId.Remove(ident, out _);
                                }
                            }
                            // The key is reserved with null before construction. If construction
                            // or OpenDevice throws, the placeholder remains, and the branch above
                            // removes it on the next Scan.
                            _devicesByDevId.TryAdd(ident, null);
                            // not known, so we ceate it, set the scan time to now
                            var device = new DeviceModel(ident, _logger)
                            {
                                FirstScanTime = DateTime.Now,
                                LastScanTime = DateTime.Now
                            };

                            // A device that stays closed after this is still stored and
                            // subscribed. It will not fill a hand slot, and later scans only
                            // refresh its scan time without reopening it.
                            if (!device.IsOpen)
                            {
                                device.OpenDevice();
                            }
                            device.OnDeviceRead += OnDeviceRead;
                            _devicesByDevId[ident] = device;
                        }

                        // Both slots are rebuilt from scratch. A device whose HandType is neither
                        // Left nor Right stays unassigned. If two open devices report the same
                        // hand, the one enumerated last wins.
                        _devices[HandType.Left] = null;
                        _devices[HandType.Right] = null;

                        foreach (var devs in _devicesByDevId)
                        {
                            if (devs.Value != null && devs.Value.IsOpen)
                            {
                                if (devs.Value.HandType == HandType.Left)
                                {
                                    _devices[HandType.Left] = devs.Value;
                                }
                                else if (devs.Value.HandType == HandType.Right)
                                {
                                    _devices[HandType.Right] = devs.Value;
                                }
                            }
                        }

                    }
                    else
                    {
                        // for each know device, we check it still exists
                        foreach (var dev in _devicesByDevId)
                        {
                            var deviceModel = dev.Value;
                            if (deviceModel?.ConnectStatus == DeviceConnectStatus.AdapterConnected)
                            {
                                var lastScanTime = deviceModel.LastScanTime;
                                if (lastScanTime.AddSeconds(2) < DateTime.Now)
                                {
                                    _logger.LogDebug($"Device {deviceModel.DeviceName} not scanned for 15s");
                                    // remove event raising
                                    deviceModel.OnDeviceRead -= OnDeviceRead;
                                    deviceModel.Dispose();
                                    _devices.TryUpdate(deviceModel.HandType, null, deviceModel);
                                    _devicesByDevId.TryRemove(deviceModel.DeviceIdentifier, out _);
                                }
                                else
                                {
                                    _logger.LogDebug($"Device {deviceModel.DeviceName} not scanned");
                                }
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }

                // The list always has two entries, Left then Right, and either may be null. It is
                // a new list, so changing it does not affect the slots.
                return new List<DeviceModel?>()
                {
                   _devices[HandType.Left],_devices[HandType.Right]
                };

            }
            catch (Exception ex)
            {
                // Any exception during the scan is logged and yields null. Callers cannot tell this
                // apart from the other null return.
                _logger.LogError(ex.ToString());
                return null;
            }

        }


        /// <summary>
        /// Builds a WQL query from the enum member's name, so each member must match a WMI class
        /// name exactly.
        /// </summary>
        private string[] GetHardwareInfo(HardwareEnum hardType, string propKey)
        {
            List<string> values = new List<string>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from " + hardType))
                {
                    // Both the result collection and each ManagementObject are disposed as the
                    // loop finishes with them.
                    using var devices = searcher.Get();
                    foreach (ManagementObject device in devices)
                    using (device)
                    {
                        // Keeps only entries whose requested property is non-null and whose
                        // DeviceID contains the fixed identifier. A null DeviceID or a missing
                        // property throws, which ends the loop.
                        if (device.Properties[propKey].Value != null && device.Properties["DeviceID"].Value.ToString().Contains("VID_1A86&PID_7523"))
                        {
                            values.Add(device.Properties[propKey].Value.ToString());

                        }
                    }
                }
                return values.ToArray();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.ToString());
                // After an exception, the names collected before it are still returned, so the
                // result may be partial but is never null.
                return values.ToArray();
            }
        }


        private void OnDeviceRead(object sender, DeviceReadEventArgs e)
        {
            // Forwards the original sender, which lets subscribers read the DeviceModel behind
            // each reading.
            this.DeviceRead?.Invoke(sender, e);
        }


        public void CloseDevice()
        {
            // Only devices in the two hand slots are unsubscribed, disposed and cleared. Entries
            // in _devicesByDevId are left as they are.
            foreach (var d in _devices)
            {
                if (d.Value != null)
                {
                    d.Value.OnDeviceRead -= OnDeviceRead;
                    d.Value.Dispose();
                    _devices[d.Key] = null;
                }
            }
        }

        /// <summary>
        /// 向上位机发送震动反馈命令
        /// </summary>
        /// <param name="hand">左右手</param>
        /// <param name="address">数据地址</param>
        /// <param name="time">脉冲次数</param>
        /// <param name="stren">马达电压值</param>
        /// <returns></returns>
        public bool SendVibration(HandType hand, byte address, byte time, byte stren)
        {
            // Both hand keys always exist, so for Left or Right this returns true whenever
            // vibration is enabled, even if the slot is empty and nothing is sent.
            if (_devices.TryGetValue(hand, out var deviceModel))
            {
                if (hand == HandType.Left && LeftVibration == false)
                {
                    return false;
                }

                if (hand == HandType.Right && RightVibration == false)
                {
                    return false;
                }
                deviceModel?.Pc2Mcu_SendVibration(1, address, time, stren);

                return true;
            }
            return false;
        }

        public void SetVibrationEnable(HandType handType, bool enable)
        {
            // Any hand other than Left changes the right-hand flag.
            if (handType == HandType.Left)
            {
                LeftVibration = enable;
            }
            else
            {
                RightVibration = enable;
            }
        }


        /// <summary>
        /// 获取左手或右手设备的丢包数量
        /// </summary>
        /// <param name="hand"></param>
        /// <returns></returns>
        public int GetPacketLoss(HandType hand)
        {
            // An empty slot or an unknown hand gives 0 lost packets.
            if (_devices.TryGetValue(hand, out var deviceModel))
            {
                return deviceModel?.GetPacketLoss() ?? 0;
            }
            return 0;
        }

        /// <summary>
        /// Only Win32_PnPEntity is queried in this class. Each member's name is put verbatim into
        /// the WQL query.
        /// </summary>
        public enum HardwareEnum
        {   // 硬件
            Win32_Processor,            // CPU 处理器
            Win32_PhysicalMemory,       // 物理内存条
            Win32_Keyboard,             // 键盘
            Win32_PointingDevice,       // 点输入设备，包括鼠标。
            Win32_FloppyDrive,          // 软盘驱动器
            Win32_DiskDrive,            // 硬盘驱动器
            Win32_CDROMDrive,           // 光盘驱动器
            Win32_BaseBoard,            // 主板
            Win32_BIOS,                 // BIOS 芯片
            Win32_ParallelPort,         // 并口
            Win32_SerialPort,           // 串口
            Win32_SerialPortConfiguration,  // 串口配置
            Win32_SoundDevice,          // 多媒体设置，一般指声卡。
            Win32_SystemSlot,           // 主板插槽 (ISA & PCI & AGP)
            Win32_USBController,        // USB 控制器
            Win32_NetworkAdapter,       // 网络适配器
            Win32_NetworkAdapterConfiguration,  // 网络适配器设置
            Win32_Printer,              // 打印机
            Win32_PrinterConfiguration, // 打印机设置
            Win32_PrintJob,             // 打印机任务
            Win32_TCPIPPrinterPort,     // 打印机端口
            Win32_POTSModem,            // MODEM
            Win32_POTSModemToSerialPort,// MODEM 端口
            Win32_DesktopMonitor,       // 显示器
            Win32_DisplayConfiguration, // 显卡
            Win32_DisplayControllerConfiguration,   // 显卡设置
            Win32_VideoController,      // 显卡细节。
            Win32_VideoSettings,        // 显卡支持的显示模式。

            // 操作系统
            Win32_TimeZone,             // 时区
            Win32_SystemDriver,         // 驱动程序
            Win32_DiskPartition,        // 磁盘分区
            Win32_LogicalDisk,          // 逻辑磁盘
            Win32_LogicalDiskToPartition,   // 逻辑磁盘所在分区及始末位置。   
            Win32_LogicalMemoryConfiguration,   // 逻辑内存配置
            Win32_PageFile,             // 系统页文件信息
            Win32_PageFileSetting,      // 页文件设置
            Win32_BootConfiguration,    // 系统启动配置
            Win32_ComputerSystem,       // 计算机信息简要
            Win32_OperatingSystem,      // 操作系统信息
            Win32_StartupCommand,       // 系统自动启动程序
            Win32_Service,              // 系统安装的服务
            Win32_Group,                // 系统管理组
            Win32_GroupUser,            // 系统组帐号
            Win32_UserAccount,          // 用户帐号
            Win32_Process,              // 系统进程
            Win32_Thread,               // 系统线程
            Win32_Share,                // 共享
            Win32_NetworkClient,        // 已安装的网络客户端
            Win32_NetworkProtocol,      // 已安装的网络协议

            Win32_PnPEntity             //all device
        }
    }
}
