/*
 * Holds per-hand calibration, runtime and angle values in sequential layout so the struct can be
 * marshaled to and from unmanaged memory; left and right hands use parallel fields of the same
 * sizes.
 */
using System.Runtime.InteropServices;

namespace VelbeDor.libs
{
    /// <summary>
    /// 返回给上层显示的数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ShowData
    {
        public int language;
        /// <summary>
        /// Marshaled as a one-byte value, so it takes one byte in the unmanaged layout instead of
        /// the default four-byte BOOL.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool min_max_flag; //是否必须进行了最大值最小值校准
        /// <summary>
        /// ByValArray copies the elements inline rather than as a pointer, so these arrays need
        /// twelve elements when the struct is marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] left_offset_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] right_offset_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] left_min_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] right_min_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] left_max_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] right_max_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] left_runtime_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public double[] right_runtime_data;
        /// <summary>
        /// Angle sets are thirty-one floats inline, unlike the twelve-double sets above.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public float[] left_angle_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public float[] right_angle_data;
        /// <summary>
        /// Marshaled as a BSTR pointer, so the text is not stored inline in the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        public string left_version;
        [MarshalAs(UnmanagedType.BStr)]
        public string right_version;
    }
}
