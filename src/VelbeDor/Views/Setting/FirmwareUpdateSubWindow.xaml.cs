using System;
using System.IO.Ports;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using HandDriverWPF.Extensions;
using HandDriverWPF.Models;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// One firmware update: fetches the receiver's, the left or the right glove's image from the
    /// update server, writes it to the device's port in blocks and shows the progress. At the end,
    /// done or failed, the receiver's model is unlocked and device polling may start again.
    /// </summary>
    public partial class FirmwareUpdateSubWindow : Window
    {
        public const int BlockSize = 256;
        private static readonly HttpClient Http = new();

        public FirmwareUpdateSubWindow()
        {
            InitializeComponent();
        }

        /// <summary> A receiver, locked by the caller; both receivers take the same image. </summary>
        public void Init(DeviceModel deviceModel, bool isLeft) => _ = Update(deviceModel.serialPort, "receiver", deviceModel);

        /// <summary> A glove on its own port; true is the left glove. </summary>
        public void Init(SerialPort serialPort, bool isLeft) => _ = Update(serialPort, isLeft ? "left" : "right", null);

        private async Task Update(SerialPort port, string part, DeviceModel? lockedModel)
        {
            try
            {
                var image = await Http.GetByteArrayAsync($"http://{ServiceCollectionExtensions.IP}/lorritra/get_firmware_{part}");
                Text_Status.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "FirmwareUpdate_Writing");
                for (int offset = 0; offset < image.Length; offset += BlockSize)
                {
                    int count = Math.Min(BlockSize, image.Length - offset), start = offset;
                    await Task.Run(() => port.Write(image, start, count));
                    Progress_Update.Value = (double)(offset + count) / image.Length;
                }
                Text_Status.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "FirmwareUpdate_Done");
            }
            catch (Exception ex)
            {
                Text_Status.Text = $"{FindResource("FirmwareUpdate_Failed")} {ex.Message}";
            }
            finally
            {
                if (lockedModel != null) lockedModel.isLock = false;
                FirmwareUpdateWindow.isFirmwareUpdating = false;
                Btn_Close.IsEnabled = true;
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void Close_Click(object sender, RoutedEventArgs e) => Close();
    }
}
