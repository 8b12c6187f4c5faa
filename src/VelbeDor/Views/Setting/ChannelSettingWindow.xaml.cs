/*
 * A window lets the user enter a channel number and send it to a device, either as a raw frame on
 * a serial port or through a DeviceModel, and then shows a confirmation panel. Init must run
 * before use. Each Init overload stores one target and clears the other, so OnStartChange acts on
 * one path. The text box handlers keep typed and pasted input to digits. Closing only hides the
 * window, so the same instance can be set up again with Init.
 */
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using System.Text.RegularExpressions;
using TouchSocket.Core;
using HandDriverWPF.Models;
using System.Threading;

namespace VelbeDor.Views.Setting
{
    /// <summary>
    /// ChannelSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelSettingWindow : Window
    {
        /// <summary>
        /// After either Init, one of these two fields holds the target and the other is null.
        /// </summary>
        private SerialPort _SerialPort;
        private DeviceModel _DeviceModel;

        public ChannelSettingWindow()
        {
            InitializeComponent();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary>
        /// Shows the entry panel prefilled with the current channel; the confirmation panel is
        /// hidden again by Exit_Btn or OnUpdated.
        /// </summary>
        public void Init(SerialPort serial_port, short channel)
        {
            _SerialPort = serial_port;
            _DeviceModel = null;
            TextBox_Channel.Text = channel.ToString();
            Grid_SelectChannel.Visibility = Visibility.Visible;
        }

        public void Init(DeviceModel device_model, short channel)
        {
            _DeviceModel = device_model;
            TextBox_Channel.Text = channel.ToString();
            _SerialPort = null;
            Grid_SelectChannel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Hiding the confirmation panel here and showing the entry panel in Init together reset
        /// the window for the next use.
        /// </summary>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            Grid_Updated.Visibility = Visibility.Hidden;
            this.Hide();
        }

        private void Minimize_Btn(object sender, MouseButtonEventArgs e)
        {
            //窗口最小化
            WindowState = WindowState.Minimized;
        }

        private void OnStartChange(object sender, RoutedEventArgs e)
        {
            if (TextBox_Channel.Text.IsNullOrEmpty())
                return;

            // A channel is one byte, so an entry above 255 (for example 300) sends nothing.
            if (!byte.TryParse(TextBox_Channel.Text, out byte channel))
                return;

            if (this._SerialPort != null)
            {
                // The eight-byte frame carries the entered channel at index 6; the other bytes are
                // fixed.
                this._SerialPort.Write(new byte[] { 68, 89, 3, 0, 2, 1, channel, 255 }, 0, 8);
                // With no reply line within the port's ReadTimeout the entry stays shown.
                string result = null;
                // ReadLine waits for a newline; only a timeout is caught here, so any other
                // exception from the port leaves this handler.
                try { result = this._SerialPort.ReadLine(); } catch (TimeoutException) { }
                if (result != null)
                {
                    this.Grid_SelectChannel.Visibility = Visibility.Hidden;
                    this.Grid_Updated.Visibility = Visibility.Visible;
                }
            }

            if (this._DeviceModel != null)
            {
                //关闭接收
                var result = _DeviceModel.Pc2Mcu_StopReceive(1);
                // Reception is stopped and this 200 ms pause passes before the channel is set,
                // blocking the UI thread meanwhile; only the second call's result decides the
                // outcome.
                Thread.Sleep(200);
                //设置信道
                result = _DeviceModel.Pc2Mcu_SetChannel(channel);
                // The confirmation is shown only when the new channel was sent.
                if (result == ErrorCode.UDE_ERROR_SUCCESS)
                {
                    this.Grid_SelectChannel.Visibility = Visibility.Hidden;
                    this.Grid_Updated.Visibility = Visibility.Visible;
                }
            }
        }

        private void OnUpdated(object sender, RoutedEventArgs e)
        {
            Grid_Updated.Visibility = Visibility.Hidden;
            this.Hide();
        }

        /// <summary>
        /// The check runs on each composed text chunk, so a letter such as "a" is rejected while
        /// "7" passes.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !IsTextAllowed(e.Text); //获取输入字符，并检查是否符合要求，如果符合，Handled = false 表示有效输入
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // A space is blocked here because it may not arrive through PreviewTextInput.
            if (e.Key == Key.Space)
            {
                e.Handled = true; //屏蔽空格键
            }
        }

        /// <summary>
        /// The pattern needs at least one digit, so an empty string is not allowed.
        /// </summary>
        private static bool IsTextAllowed(string text)
        {
            Regex re = new Regex("^[0-9]+$"); //匹配数字正则表达式
            return re.IsMatch(text); //返回 Ture 表示匹配成功，此时无需处理e.Handle，继续后续操作；如果匹配失败，e.Handled = true 禁止后续输入验证相关操作
        }

        /// <summary>
        /// A paste like "12a" is cancelled whole, and so is any paste without string data.
        /// </summary>
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            //解决粘贴问题
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!IsTextAllowed(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    }
}
