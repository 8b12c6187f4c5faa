using System.ComponentModel;
using System.Windows;
using HandDriverWPF.Models;
using System.Collections.Generic;
using HandDriverWPF.Events;
namespace HandDriverWPF.Services {
    /// <summary> 设备管理服务接口 </summary>
    public interface IDeviceManager : INotifyPropertyChanged {
        /// <summary> 扫描设备 </summary>
        /// <returns></returns>
        IList<DeviceModel> Scan();

        /// <summary> 关闭设备 </summary>
        void CloseDevice();

        /// <summary>
        /// 设备读取事件
        /// </summary>
        event DeviceReadEventHandler DeviceRead;
    }
}
