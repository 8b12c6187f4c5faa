/*
 * Event data for one joint-data frame from a hand device. DeviceModel.ReadData builds it from the
 * comma-joined values, read time, hand side and serial number. Items starts as an empty array and
 * is only filled when ParseData runs.
 */
using System;
using HandDriverWPF.Models;

namespace HandDriverWPF.Events
{
    public class DeviceReadEventArgs : EventArgs
    {
        public string Data { get; }
        public DateTime ReadTime { get; }

        public HandType HandType { get; }

        public string SerialNum { get; }

        public int[] Items { get; private set; } = Array.Empty<int>();

        public DeviceReadEventArgs(string data, DateTime read_time, HandType handType, string serialNum)
        {
            Data = data;
            ReadTime = read_time;
            HandType = handType;
            SerialNum = serialNum;
        }

        /// <summary>
        /// Splits Data at each comma and parses every piece as an integer into a rented pool array.
        /// It then copies the first count values into a new Items array and returns the rented
        /// array. For example, "12,-5,300" gives Items {12, -5, 300}. An empty piece, as in an
        /// empty string or "1,,2", makes int.Parse throw.
        /// </summary>
        private void ParseData()
        {
            ReadOnlySpan<char> data = Data.AsSpan();
            int[] data_array = System.Buffers.ArrayPool<int>.Shared.Rent(32);

            var count = 0;

            while (true)
            {
                int comma_index = data.IndexOf(',');

                if (comma_index < 0)
                {
                    var val = int.Parse(data, System.Globalization.NumberStyles.Integer);
                    data_array[count] = val;
                    count++;
                    break;
                }
                else
                {
                    var val = int.Parse(data.Slice(0, comma_index), System.Globalization.NumberStyles.Integer);
                    data_array[count] = val;
                    count++;
                    data = data[(comma_index + 1)..];
                }
            }

            Items = new int[count];
            Array.Copy(data_array, Items, count);

            System.Buffers.ArrayPool<int>.Shared.Return(data_array);
        }
    }
}
