/*
 * Holds the frame checksum routine and the byte constants of the serial protocol. check_num both
 * builds outgoing frames in SendMessage and verifies incoming ones in ReadBuffAnalysis.
 * CommandType values fill the command byte in both directions, and DeviceID supplies the default
 * for Mcu2PcProto.DeviceID.
 */
using System;

namespace HandDriverWPF.Models
{
    [Serializable]
    internal static class Pc2McuProto
    {
        /// <summary>
        /// Adds bytes from index 2 through size − 2 into a byte, so the sum wraps modulo 256; the
        /// two header bytes and the final checksum slot are left out. Example: 55 AA 01 09 01 01
        /// plus a checksum slot gives 0x0C. A size below 3 gives 0.
        /// </summary>
        public static byte check_num(byte[]buffer, int size)
        {
            byte chk = 0;
            for (int i = 2; i < size - 1; i++)
            {
                chk += buffer[i];
            }
            return chk;
        }

        /// <summary>
        /// Values for the command byte, which is at offset 3 in incoming frames and offset 3 in
        /// outgoing ones.
        /// </summary>
        public struct CommandType
        {
            public const byte ADC_IMU_16 = 0x01;

            public const byte IMU_16 = 0x02;

            public const byte BUTTON_STATUS_INFO = 0x03;

            public const byte SHAKE_CONTROLLER_COMMAND = 0x04;

            public const byte BATTERY_VOLTAGE_DATA = 0x05;

            public const byte DEVICE_SERIAL_NUM = 0x06;

            public const byte LINK_STATUS = 0x07;

            public const byte SET_CHANNEL = 0x08;

            public const byte GET_CHANNEL = 0x09;

            public const byte CalibrationState9 = 0x0A;

            public const byte GET_DEVICE_INFO = 0x0B;

            public const byte HEARTBEAT_INFO = 0x68;

            public const byte STOP_SEND_DATA_COMMAND = 0xA0;

            public const byte SetHz = 0xC8;

            public const byte DebugAngle1 = 0xC9;

            public const byte DebugAngle2 = 0xCA;

            public const byte DebugAngle3 = 0xCB;

            public const byte DebugAngle4 = 0xCC;

            public const byte DebugAngle5 = 0xCD;

            public const byte DebugAngle6 = 0xCE;

            public const byte DebugAngle7 = 0xCF;

            public const byte STRING_ADC_DATA = 0XD0;

            public const byte STRING_ADC_IMU_DATA = 0XD1;

            public const byte STRING_IMU_DATA = 0XD2;

            public const byte DebugAngle11 = 0XD3;

            public const byte DebugAngle12 = 0XD4;

            public const byte DebugAbduce1 = 0XD5;

            public const byte DebugAbduce2 = 0XD6;

            public const byte DebugAbduce3 = 0XD7;
        }

        /// <summary>
        /// Values for the data-type byte at offset 4 of incoming frames; ReadBuffAnalysis stores
        /// this byte but does not branch on it.
        /// </summary>
        public struct DataType
        {
            public const byte AngleAndAbduceData = 0x01;

            public const byte AngleData = 0x02;

            public const byte IMUData = 0x03;

            public const byte AbduceData = 0x04;

            public const byte AccelerationData = 0x05;

            public const byte GyroData = 0x06;

            public const byte OffsetData = 0x07;

            public const byte AllData = 0xC8;

            public const byte OtherData = 0xFF;
        }

        public struct DeviceID
        {
            public const byte PC = 0xA0;

            public const byte MCU = 0x0A;
        }

        /// <summary>
        /// Values for the address byte. The DeviceModel commands with a fixed address use 0x01, the
        /// General value.
        /// </summary>
        public struct HumanAddress
        {
            public const byte General = 0x01;

            public const byte LeftHand = 0x02;

            public const byte RightHand = 0x03;

            public const byte LeftKneecap = 0x04;

            public const byte RightKneecap = 0x05;

            public const byte OtherAddress = 0xFF;
        }
    }
}
