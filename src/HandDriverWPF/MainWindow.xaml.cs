/*
 * Runs the main window of a glove driver. It polls the device manager every two seconds and shows
 * each hand's connection state, battery and frame rate. It also combines the two gloves' states
 * into status text and moves the calibration status on the shared CalibrationManager. The scan
 * runs on a timer thread and hands its result to UpdateDeviceCollection through the dispatcher. A
 * second timer, every 10 ms, watches the power key and opens calibration while the calibrate
 * button is showing. The window owns a tray icon and a system menu that opens the injected
 * setting, controller, VR setting, hand-setting and firmware windows, plus an optional embedded
 * hand-view process whose on/off state is saved under the appSettings key HandView. Closing the
 * window stops that process, the power-key timer, the links, the OSC manager and the device, and
 * then shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using HandDriverWPF;
using HandDriverWPF.Calibration;
using HandDriverWPF.Models;
using HandDriverWPF.Services;
using HandDriverWPF.Setting;
using Microsoft.Extensions.Logging;
using VelbeDor.libs;
using Application = System.Windows.Application;
using System.Drawing;
using HandDriverWPF.Views.HandWindow;
using VR_Driver.Views.VRSetting;
using VelbeDor.Views.Setting;
using System.Windows.Forms;
using HandDriverWPF.Views.Controller;
using MessageBox = System.Windows.MessageBox;
using Image = System.Windows.Controls.Image;
using MenuItem = System.Windows.Controls.MenuItem;
using ContextMenu = System.Windows.Controls.ContextMenu;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using AutoUpdaterDotNET;
using System.Net;
using System.Reflection;

namespace HandDriverWPF
{
    public partial class MainWindow
    {
        /// <summary>
        /// Executable in the HandWindow folder under the startup directory. It is started and
        /// embedded through AppContainer both at startup and from the system menu.
        /// </summary>
        private readonly string unityProcessPath = System.Windows.Forms.Application.StartupPath + "\\HandWindow\\HandView.exe";
        private readonly IDeviceManager _deviceManager;
        private DeviceModel? _device;
        private readonly ILogger<MainWindow> _logger;
        /// <summary>
        /// Tray icon kept for the whole run. Its menu and a left double-click bring the window back
        /// after it has been minimized.
        /// </summary>
        private NotifyIcon notifyIcon;

        private BitmapImage png_hand_l_connect;
        private BitmapImage png_hand_r_connect;
        private BitmapImage png_hand_l_off;
        private BitmapImage png_hand_r_off;
        private BitmapImage png_hand_l_ready;
        private BitmapImage png_hand_r_ready;
        private BitmapImage png_vr_off;
        private BitmapImage png_vr_on;

        private BitmapImage[] png_batteries;

        private string l_hand_name;
        private string r_hand_name;

        /// <summary>
        /// Embedded hand-view process. It is null whenever no hand view is running, and both
        /// CloseHandView and OnClosing close the process and set it back to null.
        /// </summary>
        AppContainer? container;

        private SettingWindow _SettingWindow;
        private HandSettingWindow _HandSettingWindow;
        private CalibrationWindow _CalibrationWindow;
        private CalibrationManager _CalibrationManager;
        private ControllerWindow _ControllerWindow;
        private VR_Driver.Views.VRSetting.VRSettingWindow _VRSettingWindow;
        private FirmwareUpdateWindow _FirmwareUpdateWindow;
        HandWindow _HandWindow;
        private GloveOutputLink output_link;
        private GloveShowLink show_link;
        private UDPClient _UdpClient;
        float time_out = 5.0f;
        /// <summary>
        /// Hand-setting item of the most recently opened system menu, and null until that menu has
        /// been opened once. UpdateDeviceCollection disables it on every tick and enables it again
        /// only while both gloves are working.
        /// </summary>
        MenuItem? menuHandSetting = null;
        /// <summary>
        /// Power-key poll timer. It is created at the end of the constructor and closed on exit.
        /// </summary>
        System.Timers.Timer _timer;

        public MainWindow(ILogger<MainWindow> logger, CalibrationWindow calibrationWindow, SettingWindow settingWindow, HandSettingWindow handSettingWindow, FirmwareUpdateWindow firmwareUpdateWindow, ControllerWindow controllerWindow, CalibrationManager calibrationManager, IDeviceManager deviceManager, VR_Driver.Views.VRSetting.VRSettingWindow vrSettingWindow)
        {
            // Must run first, so that the named XAML controls used below, such as
            // TextBlock_MainTitle and Container, exist.
            InitializeComponent();
            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            TextBlock_MainTitle.Text = $"VelbeDor {version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
            _CalibrationManager = calibrationManager;
            // The OSC manager and the UDP client both receive the same calibration manager that
            // this window uses for status checks.
            OSCManager.Instance.InitialSetup(_CalibrationManager);
            _UdpClient = new UDPClient(this, _CalibrationManager);
            _CalibrationWindow = calibrationWindow;
            _ControllerWindow = controllerWindow;
            _VRSettingWindow = vrSettingWindow;
            _FirmwareUpdateWindow = firmwareUpdateWindow;
            _deviceManager = deviceManager;
            _logger = logger;

            // OnClosing does the full teardown, so any path that closes this window also ends the
            // application.
            this.Closing += OnClosing;
            // set system tray content

            notifyIcon = new NotifyIcon();
            notifyIcon.Text = "VelbeDor";
            // The tray icon reuses the icon embedded in the running executable.
            notifyIcon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            notifyIcon.Visible = true;

            var menuStrip = new ContextMenuStrip();
            ToolStripMenuItem menuOpen = new ToolStripMenuItem((string)this.FindResource("Main_List_MainShow"), null, (object sender, EventArgs e) =>
            {
                ShowMain();
            });
            // The tray Exit item calls Close, which raises OnClosing with its own teardown; the
            // disposals and Shutdown after it run once Close returns.
            ToolStripMenuItem menuClose = new ToolStripMenuItem((string)this.FindResource("Main_List_Exit"), null, (object sender, EventArgs e) =>
            {
                this.Close();
                output_link?.Dispose();
                OSCManager.Instance.Dispose();
                System.Windows.Application.Current.Shutdown();
            });
            menuStrip.Items.Add(menuOpen);
            menuStrip.Items.Add(menuClose);
            notifyIcon.ContextMenuStrip = menuStrip;
            // Only a left-button double-click restores the window; other buttons are ignored.
            notifyIcon.MouseDoubleClick += (object? o, System.Windows.Forms.MouseEventArgs e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    ShowMain();
                }
            };

            // Refreshing makes ConfigurationManager read the section from the file again, so a
            // HandView value written earlier through config.Save is seen here.
            ConfigurationManager.RefreshSection("appSettings");
            // A missing or unparseable HandView value counts as false. The hand view is embedded
            // at startup only when the setting parses as true.
            if (bool.TryParse(ConfigurationManager.AppSettings["HandView"], out bool isToggled) && isToggled)
            {
                Container.Visibility = Visibility.Visible;
                // The XAML element host is the place where AppContainer embeds the process window.
                container = new AppContainer(this.host);
                container.StartAndEmbedProcess(unityProcessPath, true);
            }
            else
            {
                Container.Visibility = Visibility.Collapsed;
            }
            // UnityWin is set to "Min" while the hand view sits in the embedded pane;
            // UnityMaxButton_Click sets it to "Max".
            OSCManager.UnityWin = "Min";
            _SettingWindow = settingWindow;
            _HandSettingWindow = handSettingWindow;
            _HandSettingWindow.Init(_CalibrationManager);

            // HandWindow receives the container, which is still null here when the hand view was
            // not enabled at startup.
            _HandWindow = new HandWindow(container,this);
            // The as-cast gives null when the injected manager is an IDeviceManager that is not a
            // DeviceManager.
            output_link = new GloveOutputLink(logger,this,_deviceManager as DeviceManager);
            show_link = new GloveShowLink(logger,_CalibrationManager);
            // Icons are loaded before the scan timer starts, so UpdateDeviceCollection never
            // assigns an image that has not been created yet.
            InitBitmapImage();
            SetupScanDeviceTimer();
            // Update-check results arrive through this event and are answered by
            // AutoUpdaterOnCheckForUpdateEvent.
            AutoUpdaterDotNET.AutoUpdater.CheckForUpdateEvent += AutoUpdaterOnCheckForUpdateEvent;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, here every 10 ms. The
            // handler therefore only queries the calibration manager there and queues all UI work
            // on the dispatcher.
            _timer = new(10);
            _timer.Elapsed += (_, _) =>
            {
                // While the power key reads as on, every tick queues a dispatcher call.
                // Calibrate's isCalibrated guard keeps these repeated calls from opening
                // calibration more than once.
                if (_CalibrationManager.GetPowerKeyOn())
                {
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        // The button belongs to the UI thread, so it is read here, not on the timer's.
                        if (calib_button.Visibility == Visibility.Visible)
                            this.Calibrate();
                    }));
                }
            };
            _timer.Start();
        }

        /// <summary>
        /// Loads every state icon from the Icons folder beside the application assembly. A
        /// BitmapImage accepts UriSource only between BeginInit and EndInit and throws if it is
        /// changed after initialization, so each image follows the same three steps.
        /// </summary>
        private void InitBitmapImage()
        {
            png_hand_l_off = new BitmapImage();
            png_hand_l_off.BeginInit();
            png_hand_l_off.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + "\\Icons\\gloveL_icon_defualt.png", UriKind.RelativeOrAbsolute);
            png_hand_l_off.EndInit();

            png_hand_r_off = new BitmapImage();
            png_hand_r_off.BeginInit();
            png_hand_r_off.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/gloveR_icon_defualt.png", UriKind.RelativeOrAbsolute);
            png_hand_r_off.EndInit();

            png_hand_l_connect = new BitmapImage();
            png_hand_l_connect.BeginInit();
            png_hand_l_connect.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/gloveL_icon_conect.png", UriKind.RelativeOrAbsolute);
            png_hand_l_connect.EndInit();

            png_hand_r_connect = new BitmapImage();
            png_hand_r_connect.BeginInit();
            png_hand_r_connect.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/gloveR_icon_conect.png", UriKind.RelativeOrAbsolute);
            png_hand_r_connect.EndInit();

            png_hand_l_ready = new BitmapImage();
            png_hand_l_ready.BeginInit();
            png_hand_l_ready.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/gloveL_icon_active.png", UriKind.RelativeOrAbsolute);
            png_hand_l_ready.EndInit();

            png_hand_r_ready = new BitmapImage();
            png_hand_r_ready.BeginInit();
            png_hand_r_ready.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/gloveR_icon_active.png", UriKind.RelativeOrAbsolute);
            png_hand_r_ready.EndInit();


            png_vr_off = new BitmapImage();
            png_vr_off.BeginInit();
            png_vr_off.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/VR_icon_defualt.png", UriKind.RelativeOrAbsolute);
            png_vr_off.EndInit();
            png_vr_on = new BitmapImage();
            png_vr_on.BeginInit();
            png_vr_on.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/VR_icon_active.png", UriKind.RelativeOrAbsolute);
            png_vr_on.EndInit();


            png_batteries = new BitmapImage[5];
            BitmapImage battery_icon_5 = new BitmapImage();
            battery_icon_5.BeginInit();
            battery_icon_5.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/battery_icon_5.png", UriKind.RelativeOrAbsolute);
            battery_icon_5.EndInit();
            png_batteries[0] = battery_icon_5;

            BitmapImage battery_icon_4 = new BitmapImage();
            battery_icon_4.BeginInit();
            battery_icon_4.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/battery_icon_4.png", UriKind.RelativeOrAbsolute);
            battery_icon_4.EndInit();
            png_batteries[1] = battery_icon_4;

            BitmapImage battery_icon_3 = new BitmapImage();
            battery_icon_3.BeginInit();
            battery_icon_3.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/battery_icon_3.png", UriKind.RelativeOrAbsolute);
            battery_icon_3.EndInit();
            png_batteries[2] = battery_icon_3;

            BitmapImage battery_icon_2 = new BitmapImage();
            battery_icon_2.BeginInit();
            battery_icon_2.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/battery_icon_2.png", UriKind.RelativeOrAbsolute);
            battery_icon_2.EndInit();
            png_batteries[3] = battery_icon_2;

            BitmapImage battery_icon_1 = new BitmapImage();
            battery_icon_1.BeginInit();
            battery_icon_1.UriSource = new Uri(System.IO.Path.GetDirectoryName(Application.ResourceAssembly.Location) + @"/Icons/battery_icon_1.png", UriKind.RelativeOrAbsolute);
            battery_icon_1.EndInit();
            png_batteries[4] = battery_icon_1;
        }

        /// <summary>
        /// Scans every 2000 ms on a thread-pool thread, so the UI thread never waits on Scan; only
        /// the display update is posted to the dispatcher. The timer is kept only by its running
        /// state and the closure, not by a field.
        /// </summary>
        private void SetupScanDeviceTimer()
        {
            _logger.LogDebug("setup scan device timer");
            var timer = new System.Timers.Timer(2000);
            timer.Elapsed += (_,_) =>
            {
                // While FirmwareUpdateWindow.isFirmwareUpdating is true, a tick does nothing at
                // all, and the window keeps the last state it showed.
                if (!FirmwareUpdateWindow.isFirmwareUpdating)
                {
                    // The list is read on the timer thread and used on the UI thread later, so it
                    // reflects the devices at scan time, not at display time.
                    var devices = _deviceManager.Scan();
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        UpdateDeviceCollection(devices);
                    }));
                }
            };
            timer.Start();
        }

        /// <summary>
        /// Redraws the status from a list where index 0 is the left glove and index 1 the right. An
        /// entry may be null for a missing hand, but the list needs at least two entries. It may
        /// also change a device's HandConnectStatus.
        /// </summary>
        private void UpdateDeviceCollection(IList<DeviceModel> devices)
        {
            // Everything that depends on a connected glove is hidden first, so each tick shows
            // only what the current devices justify. A null list returns with all of it hidden and
            // the labels unchanged.
            image_lhand.Visibility = Visibility.Collapsed;
            image_rhand.Visibility = Visibility.Collapsed;
            calib_button.Visibility = Visibility.Collapsed;
            if (this.menuHandSetting != null)
                this.menuHandSetting.IsEnabled = false;
            if (devices is null) return;

            bool isLeft = false;
            bool isRight = false;

            if (devices[0] != null)
            {
                image_lhand.Visibility = Visibility.Visible;
                // Once the calibration status is above 2, a left glove still pending calibration
                // is moved to NormalWorking on the device object itself. This tick's switch and
                // the combined state below then treat it as working.
                if (_CalibrationManager.GetCalibrationStatus() > 2 && devices[0].HandConnectStatus == HandConnectStatus.PendingCalibration)
                {
                    devices[0].HandConnectStatus = HandConnectStatus.NormalWorking;
                }
                isLeft = true;
                Text_LeftName.Text = devices[0].DeviceName;
                // HandDisconnected hides the battery and shows the disconnect text. Pending and
                // working share the ready icon, and every other status shows the connected icon,
                // each with the battery and rate text.
                switch (devices[0].HandConnectStatus)
                {
                    case HandConnectStatus.HandDisconnected:
                        {
                            image_lhand.Source = png_hand_l_off;
                            Image_Battery_Left.Visibility = Visibility.Collapsed;
                            Text_LeftPing.Text = (string)this.FindResource("Main_Disconnect");
                            break;
                        }
                    case HandConnectStatus.PendingCalibration:
                    case HandConnectStatus.NormalWorking:
                        {
                            Image_Battery_Left.Visibility = Visibility.Visible;
                            if (devices[0].BatteryType > 0)
                            {
                                // BatteryType is 1-based and must stay within 1..5 because it
                                // indexes png_batteries. Index 0 holds battery_icon_5, so
                                // BatteryType 1 shows battery_icon_5 and 5 shows battery_icon_1. A
                                // value of 0 or below leaves the previous icon in place.
                                Image_Battery_Left.Source = png_batteries[devices[0].BatteryType - 1];
                            }
                            image_lhand.Source = png_hand_l_ready;
                            // The rate text joins Transfer_freq and the GetPacketLoss result;
                            // values of 60 and 2 give "FPS:60(2)".
                            Text_LeftPing.Text = $"FPS:{devices[0].Transfer_freq}({devices[0].GetPacketLoss()})";
                            break;
                        }
                    default:
                        {
                            Image_Battery_Left.Visibility = Visibility.Visible;
                            if (devices[0].BatteryType > 0)
                            {
                                Image_Battery_Left.Source = png_batteries[devices[0].BatteryType - 1];
                            }
                            image_lhand.Source = png_hand_l_connect;
                            Text_LeftPing.Text = $"FPS:{devices[0].Transfer_freq}({devices[0].GetPacketLoss()})";
                            break;
                        }
                }
            }
            // The right glove follows the same rules as the left, including promotion from
            // PendingCalibration once the calibration status is above 2.
            if (devices[1] != null)
            {
                image_rhand.Visibility = Visibility.Visible;
                isRight = true;
                Text_RightName.Text = devices[1].DeviceName;
                if (_CalibrationManager.GetCalibrationStatus() > 2 && devices[1].HandConnectStatus == HandConnectStatus.PendingCalibration)
                {
                    devices[1].HandConnectStatus = HandConnectStatus.NormalWorking;
                }
                switch (devices[1].HandConnectStatus)
                {
                    case HandConnectStatus.HandDisconnected:
                        {
                            image_rhand.Source = png_hand_r_off;
                            Image_Battery_Right.Visibility = Visibility.Collapsed;
                            Text_RightPing.Text = (string)this.FindResource("Main_Disconnect");
                            break;
                        }
                    case HandConnectStatus.PendingCalibration:
                    case HandConnectStatus.NormalWorking:
                        {
                            Image_Battery_Right.Visibility = Visibility.Visible;
                            if (devices[1].BatteryType > 0)
                            {
                                Image_Battery_Right.Source = png_batteries[devices[1].BatteryType - 1];
                            }
                            image_rhand.Source = png_hand_r_ready;
                            Text_RightPing.Text = $"FPS:{devices[1].Transfer_freq}({devices[1].GetPacketLoss()})";
                            break;
                        }
                    default:
                        {
                            Image_Battery_Right.Visibility = Visibility.Visible;
                            if (devices[1].BatteryType > 0)
                            {
                                Image_Battery_Right.Source = png_batteries[devices[1].BatteryType - 1];
                            }
                            image_rhand.Source = png_hand_r_connect;
                            Text_RightPing.Text = $"FPS:{devices[1].Transfer_freq}({devices[1].GetPacketLoss()})";
                            break;
                        }
                }
            }
            // The combined state needs both gloves. A single glove, or none, falls to the welcome
            // branch.
            if (isLeft && isRight)
            {
                // The two statuses are compared by their underlying integer values, and the
                // smaller one decides what the pair shows. A combined status that has no case
                // below leaves the labels as the previous tick set them.
                HandConnectStatus handAllStatus = (HandConnectStatus)Math.Min((int)devices[0].HandConnectStatus, (int)devices[1].HandConnectStatus);
                switch (handAllStatus)
                {
                    case HandConnectStatus.HandDisconnected:
                        {
                            // In each of these five states, a calibration status of 3 is set back
                            // to -2. PendingCalibration turns -2 into 3 again, so these two values
                            // follow the pair in and out of that state.
                            if (_CalibrationManager.GetCalibrationStatus() == 3) _CalibrationManager.SetCalibrationStatus(-2);
                            label_title.Content = this.FindResource("Main_State_NoCon");
                            label_content.Content = this.FindResource("Main_Tip_NoCon");
                            break;
                        }
                    case HandConnectStatus.HandConnected:
                        {
                            if (_CalibrationManager.GetCalibrationStatus() == 3) _CalibrationManager.SetCalibrationStatus(-2);
                            label_title.Content = this.FindResource("Main_State_Wait");
                            label_content.Content = this.FindResource("Main_Tip_ConnectWait");
                            break;
                        }
                    case HandConnectStatus.SerialNumError:
                        {
                            if (_CalibrationManager.GetCalibrationStatus() == 3) _CalibrationManager.SetCalibrationStatus(-2);
                            label_title.Content = this.FindResource("Main_State_Check");
                            label_content.Content = this.FindResource("Main_Tip_ErrSN");
                            break;
                        }
                    case HandConnectStatus.VersionError:
                        {
                            if (_CalibrationManager.GetCalibrationStatus() == 3) _CalibrationManager.SetCalibrationStatus(-2);
                            label_title.Content = this.FindResource("Main_State_Check");
                            label_content.Content = this.FindResource("Main_Tip_ErrVer");
                            break;
                        }
                    case HandConnectStatus.DataConnecting:
                        {
                            if (_CalibrationManager.GetCalibrationStatus() == 3) _CalibrationManager.SetCalibrationStatus(-2);
                            label_title.Content = this.FindResource("Main_State_Wait");
                            label_content.Content = this.FindResource("Main_Tip_Wait");
                            break;
                        }
                    case HandConnectStatus.PendingCalibration:
                        {
                            time_out = 5.0f;
                            if (_CalibrationManager.GetCalibrationStatus() == -2) _CalibrationManager.SetCalibrationStatus(3);
                            label_title.Content = this.FindResource("Main_State_WaitCalib");
                            label_content.Content = this.FindResource("Main_Tip_WaitCalib");
                            // The calibrate button, which the power-key timer also checks, becomes
                            // visible only in this state and in NormalWorking.
                            calib_button.Visibility = Visibility.Visible;
                            break;
                        }
                    case HandConnectStatus.NormalWorking:
                        {
                            label_title.Content = this.FindResource("Main_State_Working");
                            label_content.Content = this.FindResource("Main_Tip_Working");
                            calib_button.Visibility = Visibility.Visible;
                            // The VR icon changes only while both gloves are working. In other
                            // states it keeps whatever it showed last.
                            // Each tick links the gloves to the SteamVR driver again until both are up.
                            _CalibrationManager.ConnectGloveInputLink();
                            if (_CalibrationManager.GetGloveInputLinkStatus())
                            {
                                image_vr.Source = png_vr_on;
                            }
                            else
                            {
                                image_vr.Source = png_vr_off;
                            }
                            if (this.menuHandSetting != null)
                                this.menuHandSetting.IsEnabled = true;
                            break;
                        }
                }
            } // 2个手套是否匹配了
            else
            {
                // With fewer than two gloves, the welcome text is shown and the calibration status
                // is set to -1 on every such tick, whatever it was before.
                label_title.Content = this.FindResource("Main_State_Welcome");
                label_content.Content = this.FindResource("Main_Tip_Welcome");
                _CalibrationManager.SetCalibrationStatus(-1);
            }
        }

        /// <summary>
        /// Guard for Calibrate. It is set to true on the first power-key calibration, and within
        /// this class nothing sets it back to false.
        /// </summary>
        public bool isCalibrated = false;
        /// <summary>
        /// 显示主窗口
        /// </summary>
        private void ShowMain()
        {
            // Restores the window from the tray: it returns to the taskbar at normal size and is
            // brought to the front.
            this.ShowInTaskbar = true;
            this.WindowState = WindowState.Normal;
            this.Activate();
        }

        /// <summary>
        /// 程序退出
        /// </summary>
        private void OnClosing(object? sender, CancelEventArgs e)
        {
            // Teardown order: the embedded process is closed and the container cleared first, then
            // the power-key timer, output link and OSC manager, then the device. The close is
            // never cancelled, so it always ends with Shutdown.
            if (container != null)
            {
                container.CloseProcess();
                container = null;
            }
            _timer?.Close();
            output_link?.Dispose();
            OSCManager.Instance.Dispose();
            _deviceManager.CloseDevice();
            System.Windows.Application.Current.Shutdown();
        }

        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only the left button starts a drag of the window.
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // The close button only minimizes; the window stays reachable from the tray icon.
            this.WindowState = WindowState.Minimized;
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Builds a new context menu below the clicked button on each click. Item states, such as
        /// whether the VR setting entry is enabled, therefore reflect the moment the menu opens.
        /// </summary>
        private void SystemButton_Click(object sender, RoutedEventArgs e)
        {
            var contextMenu = new ContextMenu();
            contextMenu.Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(63, 63, 63));
            contextMenu.PlacementTarget = sender as System.Windows.Controls.Button;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.ItemContainerStyle = Application.Current.FindResource("DefaultMenuItem") as Style;
            contextMenu.Style = Application.Current.FindResource("DefaultContextMenu") as Style;
            contextMenu.HorizontalAlignment = HorizontalAlignment.Center;
            var menuHandView = new MenuItem();
            menuHandView.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            menuHandView.Click += MenuHandView_Click;
            // Reads the saved HandView value fresh, so the hand-view entry's header matches the
            // file.
            ConfigurationManager.RefreshSection("appSettings");
            // With the hand view enabled, the entry shows the open icon beside its text; otherwise
            // it shows the plain resource text.
            if (bool.TryParse(ConfigurationManager.AppSettings["HandView"], out bool isToggled) && isToggled)
            {
                StackPanel stackPanelHandView = new StackPanel();
                stackPanelHandView.Orientation = System.Windows.Controls.Orientation.Horizontal;
                TextBlock textBlockHandView = new TextBlock();
                textBlockHandView.Text = this.FindResource("Main_List_Capture").ToString();
                textBlockHandView.VerticalAlignment = VerticalAlignment.Center;
                stackPanelHandView.Children.Add(textBlockHandView);
                Image imageHandView = new Image();
                imageHandView.Source = new BitmapImage(new Uri("pack://application:,,,/Icons/open.png", UriKind.RelativeOrAbsolute));
                imageHandView.Width = 20;
                imageHandView.Height = 20;
                imageHandView.HorizontalAlignment = HorizontalAlignment.Right;
                // The negative right margin pushes the icon past the right edge of the panel that
                // holds the text.
                imageHandView.Margin = new Thickness(0, 0, -50, 0);
                stackPanelHandView.Children.Add(imageHandView);
                menuHandView.Header = stackPanelHandView;
            }
            else
            {
                menuHandView.Header = this.FindResource("Main_List_Capture");
            }

            MenuItem menuControllerWindow = new MenuItem { Header = this.FindResource("Main_List_Controller") };
            menuControllerWindow.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            menuControllerWindow.Click += menuControllerWindow_Click;

            MenuItem MenuItemSpace = new MenuItem { Header = this.FindResource("Main_List_Space") };
            MenuItemSpace.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            // The VR setting entry is usable only while the calibration manager reports the glove
            // input link as up.
            if (!_CalibrationManager.GetGloveInputLinkStatus())
            {
                MenuItemSpace.IsEnabled = false;
            }
            else
            {
                MenuItemSpace.IsEnabled = true;
            }
            MenuItemSpace.Click += MenuSpace_Click;

            // Stored in the field so UpdateDeviceCollection can enable it. It starts disabled and
            // waits for a tick in which both gloves are working.
            this.menuHandSetting = new MenuItem { Header = this.FindResource("Main_List_HandSetting") };
            menuHandSetting.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            menuHandSetting.Click += menuHandSetting_Click;
            menuHandSetting.IsEnabled = false;

            MenuItem menuSettingWindow = new MenuItem { Header = this.FindResource("Main_List_Setting") };
            menuSettingWindow.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            menuSettingWindow.Click += menuSettingWindow_Click;

            MenuItem menuFirmwareWindow = new MenuItem { Header = this.FindResource("Main_List_Firmware") };
            menuFirmwareWindow.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            menuFirmwareWindow.Click += menuFirmwareWindow_Click;

            var menuHelp = new MenuItem();
            menuHelp.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            StackPanel stackPanelHelp = new StackPanel();
            stackPanelHelp.Orientation = System.Windows.Controls.Orientation.Horizontal;
            TextBlock textBlock = new TextBlock();
            textBlock.Text = this.FindResource("Main_List_Help").ToString();
            textBlock.VerticalAlignment = VerticalAlignment.Center;
            stackPanelHelp.Children.Add(textBlock);
            menuHelp.Click += MenuHelp_Click;
            Image image = new Image();
            image.Source = new BitmapImage(new Uri("pack://application:,,,/Icons/help.png", UriKind.RelativeOrAbsolute));
            image.Width = 20;
            image.Height = 20;
            image.HorizontalAlignment = HorizontalAlignment.Right;
            image.Margin = new Thickness(0, 0, -70, 0);
            stackPanelHelp.Children.Add(image);
            menuHelp.Header = stackPanelHelp;

            MenuItem menuClose = new MenuItem { Header = this.FindResource("Main_List_Exit") };
            menuClose.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 255, 255));
            menuClose.Click += MenuClose_Click;

            contextMenu.Items.Add(menuHandView);
            contextMenu.Items.Add(menuControllerWindow);
            contextMenu.Items.Add(MenuItemSpace);
            contextMenu.Items.Add(menuHandSetting);
            contextMenu.Items.Add(menuSettingWindow);
            contextMenu.Items.Add(menuFirmwareWindow);
            contextMenu.Items.Add(menuHelp);
            contextMenu.Items.Add(menuClose);
            // Opening the menu in code shows it at once below the button, without a right-click.
            contextMenu.IsOpen = true;

            
        }
        private void MenuHandView_Click(object sender, RoutedEventArgs e)
        {
            // With no container yet, the click creates one and starts the hand view. A failed
            // start drops the container, collapses the pane again and leaves the saved setting
            // untouched, so the next click tries again.
            if (container == null)
            {
                container = new AppContainer(this.host);
                // The process is started only when the pane is collapsed, and the pane is made
                // visible before the start.
                if (Container.Visibility == Visibility.Collapsed)
                {
                    Container.Visibility = Visibility.Visible;
                    if (!container.StartAndEmbedProcess(unityProcessPath, true))
                    {
                        container = null;
                        Container.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        OSCManager.UnityWin = "Min";
                        Configuration config = ConfigurationManager.OpenExeConfiguration(
                            ConfigurationUserLevel.None);
                        // The HandView key must already exist in the config file, because the
                        // Settings indexer gives null for a missing key. A true value makes the
                        // next start embed the hand view again.
                        config.AppSettings.Settings["HandView"].Value = "true";
                        config.Save();
                    }
                }
            }
            else
            {
                // With a container present, a true setting means the view is showing, so the click
                // closes it. Otherwise the pane is shown again and the setting is saved as true.
                if (bool.TryParse(ConfigurationManager.AppSettings["HandView"], out bool isToggled) && isToggled)
                {
                    CloseHandView();
                }
                else
                {
                    HandViewShow();
                    Configuration config = ConfigurationManager.OpenExeConfiguration(
                        ConfigurationUserLevel.None);
                    config.AppSettings.Settings["HandView"].Value = "true";
                    config.Save();
                }
            }


        }

        private void MenuHelp_Click(object sender, RoutedEventArgs e)
        {
            // The help address comes from a localized resource. Shell execute lets the system open
            // it with its default handler.
            string url = (string)this.FindResource("Main_Help_Url");
            var startInfo = new ProcessStartInfo(url)
            {
                FileName = url,
                UseShellExecute = true
            };
            Process.Start(startInfo);
        }
        /// <summary>
        /// Shows the collapsed pane again and hands the host back to the running container. It
        /// needs container to be non-null and does nothing while the pane is visible.
        /// </summary>
        public void HandViewShow()
        {
            if (Container.Visibility == Visibility.Collapsed)
            {
                Container.Visibility = Visibility.Visible;
                container.ResetHost(this.host);
            }
        }
        private void menuControllerWindow_Click(object sender, RoutedEventArgs e)
        {
            // Each menu handler reuses its injected window instance, owned by and centered on the
            // application's main window.
            _ControllerWindow.Owner = System.Windows.Application.Current.MainWindow;
            _ControllerWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _ControllerWindow.Show();
        }
        private void MenuSpace_Click(object sender, RoutedEventArgs e)
        {
            _VRSettingWindow.Owner = System.Windows.Application.Current.MainWindow;
            _VRSettingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _VRSettingWindow.Show();
        }
        private void menuSettingWindow_Click(object sender, RoutedEventArgs e)
        {
            _SettingWindow.Owner = System.Windows.Application.Current.MainWindow;
            _SettingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _SettingWindow.Show();
            // Init runs after Show and passes the hand-setting window on to the setting window.
            _SettingWindow.Init(_HandSettingWindow);
        }
        private void menuHandSetting_Click(object sender, RoutedEventArgs e)
        {
            _HandSettingWindow.Owner = System.Windows.Application.Current.MainWindow;
            _HandSettingWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _HandSettingWindow.Show();
        }
        private void menuFirmwareWindow_Click(object sender, RoutedEventArgs e)
        {
            _FirmwareUpdateWindow.Owner = System.Windows.Application.Current.MainWindow;
            _FirmwareUpdateWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _FirmwareUpdateWindow.Show();
            // The firmware window receives the device manager through an as-cast, which gives null
            // when the manager is not a DeviceManager.
            _FirmwareUpdateWindow.Init(_deviceManager as DeviceManager);
        }
        private void MenuClose_Click(object sender, RoutedEventArgs e)
        {
            // Stops the power-key timer before Close, whose OnClosing handler does the rest of the
            // teardown.
            _timer.Close();
            this.Close();
            System.Windows.Application.Current.Shutdown();
        }
        private void UnityMaxButton_Click(object sender, RoutedEventArgs e)
        {
            // Moves the hand view from the pane into HandWindow: "Max" marks the state, the pane
            // collapses, and HandWindow shows the same container.
            OSCManager.UnityWin = "Max";
            this.Container.Visibility = Visibility.Collapsed;
            _HandWindow.Owner = System.Windows.Application.Current.MainWindow;
            _HandWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (_HandWindow != null)
            {
                _HandWindow.Show(container);
            }
        }

        private void UnityCloseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseHandView();
        }
        /// <summary>
        /// Ends the hand view and does nothing without a container. Saving false makes the next
        /// start skip embedding, and a HandWindow showing the view outside the pane is hidden.
        /// </summary>
        public void CloseHandView()
        {
            if (container == null) return;
            container.CloseProcess();
            container = null;
            this.Container.Visibility = Visibility.Collapsed;
            Configuration config = ConfigurationManager.OpenExeConfiguration(
                        ConfigurationUserLevel.None);
            config.AppSettings.Settings["HandView"].Value = "false";
            config.Save();
            if (_HandWindow != null)
            {
                _HandWindow.Hide();
            }
        }
        private void CalibButton_Click(object sender, RoutedEventArgs e)
        {
            // A closed WPF window cannot be shown again, so a fresh CalibrationWindow is built
            // unless the current one is still shown; an open window that lacks focus is reused.
            if (!_CalibrationWindow.IsVisible)
            {
                _CalibrationWindow = new CalibrationWindow(_CalibrationManager);
            }
            _CalibrationWindow.Owner = System.Windows.Application.Current.MainWindow;
            _CalibrationWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The manual button passes false; the power-key path in Calibrate passes true.
            _CalibrationWindow.Show(false);
        }
        public void Calibrate()
        {
            // The power-key path runs only once while isCalibrated stays true, even though the
            // timer may queue many calls.
            if(isCalibrated)
            {
                return;
            }
            isCalibrated = true;
            // As in CalibButton_Click, a window that is no longer visible is replaced by a new one
            // before Show.
            if (!_CalibrationWindow.IsVisible)
            {
                _CalibrationWindow = new CalibrationWindow(_CalibrationManager);
            }
            _CalibrationWindow.Owner = System.Windows.Application.Current.MainWindow;
            _CalibrationWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _CalibrationWindow.Show(true);
        }
        private void ConnectSteamVR_Click(System.Object sender, RoutedEventArgs e)
        {
        }
        private void HandleMouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering over the left glove area opens its popup until the mouse leaves; the right
            // side works the same way with popup_right.
            this.popup_left.IsOpen = true;
        }
        private void HandleMouseLeave(object sender, MouseEventArgs e)
        {
            this.popup_left.IsOpen = false;
        }
        private void RightHandleMouseEnter(object sender, MouseEventArgs e)
        {
            this.popup_right.IsOpen = true;
        }
        private void RightHandleMouseLeave(object sender, MouseEventArgs e)
        {
            this.popup_right.IsOpen = false;
        }
        void AutoUpdaterOnCheckForUpdateEvent(UpdateInfoEventArgs args)
        {
            // On a successful check with an update available, a mandatory update offers only OK,
            // and an optional one offers Yes and No.
            if (args.Error == null)
            {
                if (args.IsUpdateAvailable)
                {
                    MessageBoxResult dialogResult;
                    if (args.Mandatory.Value)
                    {
                        dialogResult = MessageBox.Show(string.Format(this.FindResource("Main_UpdateVersion1").ToString(), args.CurrentVersion, args.InstalledVersion), this.FindResource("Main_UpdateVersion2").ToString(), MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }
                    else
                    {
                        dialogResult =
                            MessageBox.Show(string.Format(this.FindResource("Main_UpdateVersion3").ToString(), args.CurrentVersion, args.InstalledVersion), this.FindResource("Main_UpdateVersion2").ToString(), MessageBoxButton.YesNo,
                                MessageBoxImage.Information);
                    }

                    // Either accepting answer starts the download. When DownloadUpdate returns
                    // true, the application shuts down; a thrown exception is shown in a message
                    // box instead, and the app keeps running.
                    if (dialogResult.Equals(MessageBoxResult.Yes) || dialogResult.Equals(MessageBoxResult.OK))
                    {
                        try
                        {
                            if (AutoUpdaterDotNET.AutoUpdater.DownloadUpdate(args))
                            {
                                System.Windows.Application.Current.Shutdown();
                            }
                        }
                        catch (Exception exception)
                        {
                            MessageBox.Show(exception.Message, exception.GetType().ToString(), MessageBoxButton.OK,
                                MessageBoxImage.Error);
                        }
                    }
                }
            }
            else
            {
                // Network failures show a localized message. Any other error shows its own
                // message, with its type name as the title.
                if (args.Error is WebException)
                {
                    MessageBox.Show($@"{this.FindResource("Main_UpdateVersion4")}", $@"{this.FindResource("Main_UpdateVersion5")}",
                        MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
                else
                {
                    MessageBox.Show(args.Error.Message,
                        args.Error.GetType().ToString(), MessageBoxButton.OK,
                        MessageBoxImage.Error);
                }
            }
        }
    }
}
