/*
 * Edits the twelve left and right pose offsets kept in a local driver's settings, over HTTP. The
 * constructor builds one labelled TextBox per key in PoseKeys. Each Show fetches the whole
 * settings JSON, keeps it in _settings and fills the boxes from its pose_settings object. Save
 * writes the parsed box values back into that same object and posts the whole document, so keys
 * this window does not edit go back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HandDriverWPF.Services;
using Newtonsoft.Json.Linq;

namespace VR_Driver.Views.VRSetting
{
    /// <summary>
    /// The SteamVR glove driver's pose offsets (the pose_settings that ControllerWindow's space
    /// calibration reads), read from the driver's local HTTP API when shown and posted back on save.
    /// </summary>
    public partial class VRSettingWindow : Window
    {
        public const string SettingsUrl = "http://127.0.0.1:52060/settings";
        /// <summary>
        /// This order sets the order of the rows. Every key must exist under pose_settings, or Show
        /// falls through to the no-driver message.
        /// </summary>
        public static readonly string[] PoseKeys =
        {
            "left_x_offset_position", "left_y_offset_position", "left_z_offset_position",
            "left_x_offset_degrees", "left_y_offset_degrees", "left_z_offset_degrees",
            "right_x_offset_position", "right_y_offset_position", "right_z_offset_position",
            "right_x_offset_degrees", "right_y_offset_degrees", "right_z_offset_degrees",
        };
        /// <summary>
        /// A single static HttpClient serves every fetch of every instance.
        /// </summary>
        private static readonly HttpClient Http = new();
        private readonly Dictionary<string, TextBox> _boxes = new();
        /// <summary>
        /// A null value means the last fetch failed, and Save then does nothing.
        /// </summary>
        private JObject? _settings;

        public VRSettingWindow()
        {
            InitializeComponent();
            foreach (var key in PoseKeys)
            {
                var row = new DockPanel { Margin = new Thickness(0, 2, 0, 2) };
                row.Children.Add(new TextBlock { Text = key, Width = 200 });
                var box = new TextBox();
                row.Children.Add(box);
                _boxes[key] = box;
                Panel_Pose.Children.Add(row);
            }
        }

        /// <summary> Hides Window.Show so that each showing reads the driver's settings again. </summary>
        public new void Show()
        {
            // The window becomes visible before the fetch, which runs synchronously on the calling
            // thread.
            base.Show();
            try
            {
                _settings = JObject.Parse(Http.GetStringAsync(SettingsUrl).GetAwaiter().GetResult());
                foreach (var key in PoseKeys)
                    _boxes[key].Text = ((float)_settings["pose_settings"][key]).ToString(CultureInfo.InvariantCulture);
                Text_Status.Text = "";
            }
            catch (Exception)
            {
                // Clearing _settings keeps Save from posting a partly read document.
                _settings = null;
                Text_Status.Text = $"{FindResource("VRSetting_NoDriver")}";
            }
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            if (_settings == null) return;
            foreach (var key in PoseKeys)
            {
                // A box that fails to parse keeps its fetched value instead of failing the save.
                // For example, "1,5" is rejected under the invariant culture's Float style, so the
                // old offset is posted.
                if (float.TryParse(_boxes[key].Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                    _settings["pose_settings"][key] = value;
            }
            try
            {
                HttpRequestHelper.Post(SettingsUrl, _settings.ToString());
                Text_Status.Text = $"{FindResource("VRSetting_Saved")}";
            }
            catch (Exception)
            {
                // When the post fails, the edits remain in _settings and in the boxes, so Save can
                // be pressed again.
                Text_Status.Text = $"{FindResource("VRSetting_NoDriver")}";
            }
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        /// <summary> Hidden, not closed, so the main window can show it again. </summary>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            Hide();
        }
    }
}
