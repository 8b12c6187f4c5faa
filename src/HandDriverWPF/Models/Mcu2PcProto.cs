/*
 * Holds the header fields, payload values and checksum of one incoming frame; ReadBuffAnalysis
 * fills a new instance for each frame.
 */
using System;

namespace HandDriverWPF.Models
{
    class Mcu2PcProto
    {
        public byte DeviceID = Pc2McuProto.DeviceID.MCU;

        public byte Address = 0x01;

        public byte CommandType = 0x01;

        public byte DataType = 0x01;

        public byte DataLength = 0x3C;

        public Int16[] AngleDatas;

        public Int16[] AbduceDatas;

        public byte crc;
    }
}
