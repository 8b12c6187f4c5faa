namespace HandDriverWPF.Models
{
    /// <summary> 手套类型 </summary>
    public enum HandType
    {
        /// <summary> 无 </summary>
        None = 0,
        /// <summary>
        /// 左手
        /// </summary>
        Left = 1,
        /// <summary>
        /// 右手
        /// </summary>
        Right = 2
    }
    /// <summary> 手套连接状态 </summary>
    public enum HandConnectStatus : int
    {
        /// <summary>
        /// 手套未连接
        /// </summary>
        HandDisconnected = -1,
        /// <summary>
        /// 手套连接状态
        /// </summary>
        HandConnected = 0,
        /// <summary>
        /// 包含非法（未定义或者型号错误）型号用户端软件
        /// </summary>
        SerialNumError = 1,
        /// <summary>
        /// 用户端与手套数据协议错误，固件升级提醒
        /// </summary>
        VersionError = 2,
        /// <summary> 尝试连接 </summary>
        DataConnecting = 3,
        /// <summary> 待校准 </summary>
        PendingCalibration = 4,
        /// <summary> 正常工作 </summary>
        NormalWorking = 5,
    }
}
