/*
 * Shows live input from the left and right glove controllers and edits each hand's calibration
 * settings. A thread-pool timer polls the CalibrationManager every 16 ms and posts UI updates to
 * the dispatcher. Those updates redraw whichever page the nav bar has made visible. Slider,
 * checkbox and reset handlers write changes back into the same CalibrationManager, and
 * InitSettingValues reads them back into the controls when the window is shown and after a reset.
 * Vibration toggles go to the DeviceManager and are saved in the executable's app settings. A
 * space-calibration button checks a local HTTP service, posts a start request, runs a five-step
 * on-screen countdown, then posts a stop.
 */
using System;
using System.Net;
using System.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using VelbeDor.Views.Controller;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using HandDriverWPF.Services;
using System.Configuration;
using Newtonsoft.Json;
using System.Text;
using System.IO;
using Console = System.Console;

namespace HandDriverWPF.Views.Controller
{
    /// <summary>
    /// ControllerWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ControllerWindow : Window
    {
        /// <summary>
        /// Each time it is shown, this window is made its Owner and centred on it. A visible
        /// instance is reused rather than rebuilt.
        /// </summary>
        private ControllerCalibrationWindow _ControllerCalibrationWindow;
        /// <summary>
        /// The single source and sink for calibration values. StartGloveDataGet reads input from it
        /// on a timer thread, while the slider, checkbox and reset handlers write to it from the UI
        /// thread.
        /// </summary>
        private CalibrationManager _CalibrationManager;
        /// <summary>
        /// Held as the interface, but every vibration call casts it to the concrete DeviceManager.
        /// The casts in InitSettingValues and the vibration test buttons are not null-conditional,
        /// so the injected object must be that type.
        /// </summary>
        private IDeviceManager _DeviceManager;

        /// <summary>
        /// Keeps the polling timer referenced for the window's lifetime. A System.Threading.Timer
        /// with no live reference can be garbage-collected and stop firing.
        /// </summary>
        private Timer gloveDataTimer;

        /// <summary>
        /// The active and default images are created once and assigned by reference on every tick.
        /// Each 16 ms redraw only swaps Source between these shared objects.
        /// </summary>
        private readonly BitmapImage JoyActiveImg = new BitmapImage(new Uri("/Icons/circle-but-active-132x132.png", UriKind.Relative));
        private readonly BitmapImage ABtnActiveImg = new BitmapImage(new Uri("/Icons/a-but-active-62x55.png", UriKind.Relative));
        private readonly BitmapImage BBtnActiveImg = new BitmapImage(new Uri("/Icons/b-but-active-62x39.png", UriKind.Relative));
        private readonly BitmapImage BtnActiveImg = new BitmapImage(new Uri("/Icons/but-active-132x55.png", UriKind.Relative));
        /// <summary>
        /// Idle counterparts of the four active images above. Each input's image control toggles
        /// between one active/default pair.
        /// </summary>
        private readonly BitmapImage JoyDefaultImg = new BitmapImage(new Uri("/Icons/circle-but-defualt-132x132.png", UriKind.Relative));
        private readonly BitmapImage ABtnDefaultImg = new BitmapImage(new Uri("/Icons/a-but-defualt-62x55.png", UriKind.Relative));
        private readonly BitmapImage BBtnDefaultImg = new BitmapImage(new Uri("/Icons/b-but-defualt-62x39.png", UriKind.Relative));
        private readonly BitmapImage BtnDefaultImg = new BitmapImage(new Uri("/Icons/but-defualt-132x55.png", UriKind.Relative));
        /// <summary>
        /// FromScRgb takes alpha first, so this is white at 0.8 alpha. It strokes the connector
        /// lines of active inputs; DefaultColor is the opaque grey used when an input is idle.
        /// </summary>
        private readonly SolidColorBrush ActiveColor = new SolidColorBrush(Color.FromScRgb(0.8f, 1f, 1f, 1f));
        private readonly SolidColorBrush DefaultColor = new SolidColorBrush(Color.FromRgb(102, 102, 102));

        /// <summary>
        /// The calibration window passed in is only a starting instance; ButtonCalibration replaces
        /// it when it is not shown.
        /// </summary>
        public ControllerWindow(ControllerCalibrationWindow controllerCalibrationWindow, CalibrationManager calibrationManager, IDeviceManager deviceManager)
        {
            // InitializeComponent runs before the three fields below are assigned. Any handler
            // that XAML raises during it, such as a slider ValueChanged or a checkbox Checked,
            // therefore sees null managers. This is why those handlers guard with null checks or
            // ?. calls.
            this.InitializeComponent();
            _ControllerCalibrationWindow = controllerCalibrationWindow;
            _CalibrationManager = calibrationManager;
            _DeviceManager = deviceManager;

			// A due time of 0 with a 16 ms period starts polling at once, before the window is
			// shown. Each callback runs on a thread-pool thread, not the UI thread.
			gloveDataTimer = new Timer(StartGloveDataGet, null, 0, 16);
			
        }

        /// <summary>
        /// Switches pages. Index 0 shows the three live-input parts, 1 the setting page and 2 the
        /// vibration page. Any other index, such as -1 when nothing is selected, leaves visibility
        /// unchanged.
        /// </summary>
        private void NavBar_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deferred at Background priority so it runs after the selection change has been
            // processed. StartGloveDataGet decides what to draw by reading these Visibility
            // values, so a page change takes effect on its next tick.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                switch (NavBar.SelectedIndex)
                {
                    case 0:
                        this.ControllerPart1.Visibility = Visibility.Visible;
                        this.ControllerPart2.Visibility = Visibility.Visible;
                        this.ControllerPart3.Visibility = Visibility.Visible;
                        this.ControllerSetting.Visibility = Visibility.Hidden;
                        this.VibrationFeedback.Visibility = Visibility.Hidden;
                        break;
                    case 1:
                        this.ControllerPart1.Visibility = Visibility.Hidden;
                        this.ControllerPart2.Visibility = Visibility.Hidden;
                        this.ControllerPart3.Visibility = Visibility.Hidden;
                        this.VibrationFeedback.Visibility = Visibility.Hidden;
                        this.ControllerSetting.Visibility = Visibility.Visible;
                        break;
                    case 2:
                        this.ControllerPart1.Visibility = Visibility.Hidden;
                        this.ControllerPart2.Visibility = Visibility.Hidden;
                        this.ControllerPart3.Visibility = Visibility.Hidden;
                        this.ControllerSetting.Visibility = Visibility.Hidden;
                        this.VibrationFeedback.Visibility = Visibility.Visible;
                        break;
                    default:
                        break;
                }
            }));
        }

        /// <summary>
        /// Timer callback. It reads both hands' InputData off the UI thread, then posts one
        /// Background-priority action that redraws only the visible page. The vibration page
        /// receives no input updates.
        /// </summary>
        private void StartGloveDataGet(object state)
        {
            // Both hands are read before dispatching. The posted lambda then works only on these
            // captured locals and never calls into the CalibrationManager from the UI thread.
            GloveInputLib.InputData LeftGlove = _CalibrationManager.GetGloveInputData(Models.HandType.Left);
            GloveInputLib.InputData RightGlove = _CalibrationManager.GetGloveInputData(Models.HandType.Right);
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                float x = 0, y = 0;
                // Maps the stick onto a 110-unit square centred at 55. joyX of -1, 0 and 1 gives x
                // of 0, 55 and 110. y is inverted because screen y grows downward, so joyY 0.5
                // gives y 27.5, above the centre.
                x = 55 * (1 + LeftGlove.joyX);
                y = 55 * (1 - LeftGlove.joyY);

                // The page checks are if/else-if, so at most one page is drawn per tick. When the
                // vibration page is visible, neither branch runs and the hidden controls keep
                // their last state.
                if (ControllerPart1.Visibility == Visibility.Visible)
                {

                    LJoystickPoint.Center = new Point(x, y);
                    // The coordinate label is anchored 9 units left of and 4 below the dot, so it
                    // moves with the stick.
                    LJoystickTextFollow.Center = new Point(x - 9, y + 4);
                    // Each axis is rounded to two places and joined with a comma. For example joyX
                    // 0.456 and joyY 0 shows "0.46, 0", because a whole value prints without
                    // decimals.
                    LJoystickText.Text = Math.Round(LeftGlove.joyX, 2) + ", " + Math.Round(LeftGlove.joyY, 2);


                    // True when the stick is off centre on either axis or pressed.
                    if (LeftGlove.joyX != 0 || LeftGlove.joyY != 0 || LeftGlove.joyButton)
                    {
                        // Moving without pressing shows the default image; the line colour and
                        // overlay show the movement.
                        if (LeftGlove.joyButton)
                        {
                            LJoystickImg.Source = JoyActiveImg;
                        }
                        else
                        {
                            LJoystickImg.Source = JoyDefaultImg;
                        }
                        // The stroke and overlay follow movement or press, whichever image was
                        // picked just above.
                        LJoystickLine.Stroke = ActiveColor;
                        LJoystickActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LJoystickImg.Source = JoyDefaultImg;
                        LJoystickLine.Stroke = DefaultColor;
                        LJoystickActive.Visibility = Visibility.Hidden;
                    }

                    // Each button block sets three things together: its image, its connector
                    // stroke and its highlight overlay. The active and idle branches must change
                    // all three, or the display drifts out of step.
                    if (LeftGlove.aButton)
                    {
                        LBtnAImg.Source = ABtnActiveImg;
                        LBtnALine.Stroke = ActiveColor;
                        LBtnAActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LBtnAImg.Source = ABtnDefaultImg;
                        LBtnALine.Stroke = DefaultColor;
                        LBtnAActive.Visibility = Visibility.Hidden;
                    }
                    if (LeftGlove.bButton)
                    {
                        LBtnBImg.Source = BBtnActiveImg;
                        LBtnBLine.Stroke = ActiveColor;
                        LBtnBActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LBtnBImg.Source = BBtnDefaultImg;
                        LBtnBLine.Stroke = DefaultColor;
                        LBtnBActive.Visibility = Visibility.Hidden;
                    }
                    // Must stay after the A and B blocks. Menu forces both A and B to the active
                    // look, overriding a released state drawn just above. Placed earlier, the A/B
                    // else branches would undo it.
                    if (LeftGlove.menu)
                    {
                        LBtnAImg.Source = ABtnActiveImg;
                        LBtnALine.Stroke = ActiveColor;
                        LBtnAActive.Visibility = Visibility.Visible;
                        LBtnBImg.Source = BBtnActiveImg;
                        LBtnBLine.Stroke = ActiveColor;
                        LBtnBActive.Visibility = Visibility.Visible;
                    }
                    // The trigger, grip and trackpad share the same wide button images. They
                    // differ only in which image, line and overlay controls they drive.
                    if (LeftGlove.trgButton)
                    {
                        LTriggerImg.Source = BtnActiveImg;
                        LTriggerLine.Stroke = ActiveColor;
                        LTriggerActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LTriggerImg.Source = BtnDefaultImg;
                        LTriggerLine.Stroke = DefaultColor;
                        LTriggerActive.Visibility = Visibility.Hidden;
                    }
                    if (LeftGlove.grabTouch)
                    {
                        LGripImg.Source = BtnActiveImg;
                        LGripLine.Stroke = ActiveColor;
                        LGripActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LGripImg.Source = BtnDefaultImg;
                        LGripLine.Stroke = DefaultColor;
                        LGripActive.Visibility = Visibility.Hidden;
                    }

                    // trackpad_touch drives only an active/idle look here; no trackpad position is
                    // drawn.
                    if (LeftGlove.trackpad_touch)
                    {
                        LTrackPadImg.Source = BtnActiveImg;
                        LTrackPadLine.Stroke = ActiveColor;
                        LTrackPadActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        LTrackPadImg.Source = BtnDefaultImg;
                        LTrackPadLine.Stroke = DefaultColor;
                        LTrackPadActive.Visibility = Visibility.Hidden;
                    }

                }
                else if (ControllerSetting.Visibility == Visibility.Visible)
                {
                    // The setting page mirrors only the joystick, trigger, grip and trackpad, and
                    // only through images. It has no lines, overlays or A/B controls, so the A, B
                    // and menu inputs are not shown there.
                    LJoystickPoint2.Center = new Point(x, y);
                    LJoystickTextFollow2.Center = new Point(x - 9, y + 4);
                    LJoystickText2.Text = Math.Round(LeftGlove.joyX, 2) + ", " + Math.Round(LeftGlove.joyY, 2);


                    // Same moving-or-pressed test as the main page. Here only the press changes
                    // the image; movement alone still leaves the default image.
                    if (LeftGlove.joyX != 0 || LeftGlove.joyY != 0 || LeftGlove.joyButton)
                    {
                        if (LeftGlove.joyButton)
                        {
                            LJoystickImg2.Source = JoyActiveImg;
                        }
                        else
                        {
                            LJoystickImg2.Source = JoyDefaultImg;
                        }
                    }
                    else
                    {
                        LJoystickImg2.Source = JoyDefaultImg;
                    }
                    if (LeftGlove.trgButton)
                    {
                        LTriggerImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        LTriggerImg2.Source = BtnDefaultImg;
                    }
                    if (LeftGlove.grabTouch)
                    {
                        LGripImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        LGripImg2.Source = BtnDefaultImg;
                    }
                    if (LeftGlove.trackpad_touch)
                    {
                        LTrackPadImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        LTrackPadImg2.Source = BtnDefaultImg;
                    }
                }

                // x and y are recomputed for the right hand with the same mapping. The right-hand
                // blocks repeat the left's logic on the R-prefixed controls, so a change on one
                // side usually needs the mirror change on the other.
                x = 55 * (1 + RightGlove.joyX);
                y = 55 * (1 - RightGlove.joyY);
                if (ControllerPart1.Visibility == Visibility.Visible)
                {
                    RJoystickPoint.Center = new Point(x, y);
                    RJoystickTextFollow.Center = new Point(x - 9, y + 4);
                    RJoystickText.Text = Math.Round(RightGlove.joyX, 2) + ", " + Math.Round(RightGlove.joyY, 2);


                    // As on the left, the right stick counts as active when off centre on either
                    // axis or pressed.
                    if (RightGlove.joyX != 0 || RightGlove.joyY != 0 || RightGlove.joyButton)
                    {
                        if (RightGlove.joyButton)
                        {
                            RJoystickImg.Source = JoyActiveImg;
                        }
                        else
                        {
                            RJoystickImg.Source = JoyDefaultImg;
                        }
                        RJoystickLine.Stroke = ActiveColor;
                        RJoystickActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RJoystickImg.Source = JoyDefaultImg;
                        RJoystickLine.Stroke = DefaultColor;
                        RJoystickActive.Visibility = Visibility.Hidden;
                    }

                    if (RightGlove.aButton)
                    {
                        RBtnAImg.Source = ABtnActiveImg;
                        RBtnALine.Stroke = ActiveColor;
                        RBtnAActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RBtnAImg.Source = ABtnDefaultImg;
                        RBtnALine.Stroke = DefaultColor;
                        RBtnAActive.Visibility = Visibility.Hidden;
                    }
                    if (RightGlove.bButton)
                    {
                        RBtnBImg.Source = BBtnActiveImg;
                        RBtnBLine.Stroke = ActiveColor;
                        RBtnBActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RBtnBImg.Source = BBtnDefaultImg;
                        RBtnBLine.Stroke = DefaultColor;
                        RBtnBActive.Visibility = Visibility.Hidden;
                    }

                    // Same ordering rule as the left hand: this block must follow the right A and
                    // B blocks so that menu can override them.
                    if (RightGlove.menu)
                    {
                        RBtnAImg.Source = ABtnActiveImg;
                        RBtnALine.Stroke = ActiveColor;
                        RBtnAActive.Visibility = Visibility.Visible;
                        RBtnBImg.Source = BBtnActiveImg;
                        RBtnBLine.Stroke = ActiveColor;
                        RBtnBActive.Visibility = Visibility.Visible;
                    }
                    if (RightGlove.trgButton)
                    {
                        RTriggerImg.Source = BtnActiveImg;
                        RTriggerLine.Stroke = ActiveColor;
                        RTriggerActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RTriggerImg.Source = BtnDefaultImg;
                        RTriggerLine.Stroke = DefaultColor;
                        RTriggerActive.Visibility = Visibility.Hidden;
                    }
                    if (RightGlove.grabTouch)
                    {
                        RGripImg.Source = BtnActiveImg;
                        RGripLine.Stroke = ActiveColor;
                        RGripActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RGripImg.Source = BtnDefaultImg;
                        RGripLine.Stroke = DefaultColor;
                        RGripActive.Visibility = Visibility.Hidden;
                    }

                    if (RightGlove.trackpad_touch)
                    {
                        RTrackPadImg.Source = BtnActiveImg;
                        RTrackPadLine.Stroke = ActiveColor;
                        RTrackPadActive.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RTrackPadImg.Source = BtnDefaultImg;
                        RTrackPadLine.Stroke = DefaultColor;
                        RTrackPadActive.Visibility = Visibility.Hidden;
                    }
                }
                else if (ControllerSetting.Visibility == Visibility.Visible)
                {
                    // Right-hand counterpart of the setting-page update, with the same reduced set
                    // of inputs.
                    RJoystickPoint2.Center = new Point(x, y);
                    RJoystickTextFollow2.Center = new Point(x - 9, y + 4);
                    RJoystickText2.Text = Math.Round(RightGlove.joyX, 2) + ", " + Math.Round(RightGlove.joyY, 2);


                    if (RightGlove.joyX != 0 || RightGlove.joyY != 0 || RightGlove.joyButton)
                    {
                        if (RightGlove.joyButton)
                        {
                            RJoystickImg2.Source = JoyActiveImg;
                        }
                        else
                        {
                            RJoystickImg2.Source = JoyDefaultImg;
                        }
                    }
                    else
                    {
                        RJoystickImg2.Source = JoyDefaultImg;
                    }
                    if (RightGlove.trgButton)
                    {
                        RTriggerImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        RTriggerImg2.Source = BtnDefaultImg;
                    }
                    if (RightGlove.grabTouch)
                    {
                        RGripImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        RGripImg2.Source = BtnDefaultImg;
                    }
                    if (RightGlove.trackpad_touch)
                    {
                        RTrackPadImg2.Source = BtnActiveImg;
                    }
                    else
                    {
                        RTrackPadImg2.Source = BtnDefaultImg;
                    }
                }
            }));

        }

        /// <summary>
        /// Lets the borderless window be dragged by its border. DragMove is only called for the
        /// left button because WPF's DragMove requires the left mouse button to be pressed.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Hides rather than closes. This instance and its polling timer live on, and the window
        /// can be shown again through Show, which reloads the setting values.
        /// </summary>
        private void Exit_Btn(object sender, MouseButtonEventArgs e)
        {
            this.Hide();
        }
        private void Minimize_Btn(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Opens the calibration window only when the manager reports at least one calibration.
        /// With a count of zero the click does nothing.
        /// </summary>
        private void ButtonCalibration(object sender, RoutedEventArgs e)
        {
            if (_CalibrationManager.GetCalibrationCount() == 0)
            {
                return;
            }
            // A fresh calibration window replaces the field whenever the current one is not shown;
            // an open window that lacks focus is reused.
            if (_ControllerCalibrationWindow.IsVisible == false)
            {
                _ControllerCalibrationWindow = new ControllerCalibrationWindow(_CalibrationManager);
            }

            // CenterOwner applies only when a window first opens. A reused, already visible window
            // is just shown again and keeps its position.
            _ControllerCalibrationWindow.Owner = this;
            _ControllerCalibrationWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _ControllerCalibrationWindow.Show();
        }

        /// <summary>
        /// Starts left pose calibration against a service on local port 52060. The sequence is a
        /// GET of /settings, then a POST that starts calibration, then a countdown timer that later
        /// posts the stop.
        /// </summary>
        private void SpaceCalib_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception in this try block skips the rest of the click and lands in the
                // catch below. Causes include nothing listening on the port, a body that is not
                // JSON, or a section or field read or cast throwing.
                var httpWebRequest = (HttpWebRequest)WebRequest.Create("http://localhost:52060/settings");
                httpWebRequest.Method = "GET";
                httpWebRequest.ContentType = "application/json";
                // GetResponse is synchronous, so the UI thread blocks until the service answers or
                // the request fails. The using declarations dispose the response and reader when
                // the try block ends, whether it completes or throws.
                using var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                using var streamReader = new StreamReader(httpWebResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
                var responseText = streamReader.ReadToEnd();
                // Deserializing without a target type yields a Json.NET token tree. The string
                // indexers and explicit casts below therefore bind dynamically and are checked
                // only at run time.
                dynamic Settings = JsonConvert.DeserializeObject(responseText);
                var driver_opengloves = Settings["driver_opengloves"];
                var communication_namedpipe = Settings["communication_namedpipe"];
                var pose_settings = Settings["pose_settings"];

                // Each read throws into the catch if its field cannot be converted, so calibration
                // proceeds only when every listed field converts to the type it is cast to.
                bool enable = (bool)driver_opengloves["enable"];
                bool left_enabled = (bool)driver_opengloves["left_enabled"];
                bool right_enabled = (bool)driver_opengloves["right_enabled"];
                bool feedback_enabled = (bool)driver_opengloves["feedback_enabled"];

                bool namedpipe_enabled = (bool)communication_namedpipe["enabled"];

                float right_x_offset_position = (float)pose_settings["right_x_offset_position"];
                float right_y_offset_position = (float)pose_settings["right_y_offset_position"];
                float right_z_offset_position = (float)pose_settings["right_z_offset_position"];
                float right_x_offset_degrees = (float)pose_settings["right_x_offset_degrees"];
                float right_y_offset_degrees = (float)pose_settings["right_y_offset_degrees"];
                float right_z_offset_degrees = (float)pose_settings["right_z_offset_degrees"];

                float left_x_offset_position = (float)pose_settings["left_x_offset_position"];
                float left_y_offset_position = (float)pose_settings["left_y_offset_position"];
                float left_z_offset_position = (float)pose_settings["left_z_offset_position"];
                float left_x_offset_degrees = (float)pose_settings["left_x_offset_degrees"];
                float left_y_offset_degrees = (float)pose_settings["left_y_offset_degrees"];
                float left_z_offset_degrees = (float)pose_settings["left_z_offset_degrees"];

                float pose_time_offset = (float)pose_settings["pose_time_offset"];

                bool controller_override = (bool)pose_settings["controller_override"];
                float controller_override_left = (float)pose_settings["controller_override_left"];
                float controller_override_right = (float)pose_settings["controller_override_right"];

            }
            catch (Exception ex)
            {
                // Puts a status text on the button and writes the exception message to standard
                // output. The button keeps that text until a later countdown completes and
                // restores the label.
                SpaceCalib.Content = "VR未启动";
                Console.Write(ex.Message);
                return;
            }
            // The countdown starts only when this POST succeeds.
            try
            {
                HttpRequestHelper.Post("http://127.0.0.1:52060/functions/pose_calibration/left", "{\"start\":true}");
            }
            catch (Exception ex)
            {
                return;
            }
            // Progress is reset before the new timer starts, because the counter is static and
            // keeps its last value. A countdown still running from an earlier click is stopped.
            countdownProgress = 0;
            countdownTimer?.Dispose();
            // Ticks every 16 ms. At 0.00333 per tick, progress needs 301 ticks to reach 1, about
            // 4.8 seconds at the nominal period.
            countdownTimer = new Timer(StartSpaceCalibCountDown, null, 0, 16);
        }

        /// <summary>
        /// Static, so it is shared by every ControllerWindow instance. Timer threads increment it
        /// and the dispatched actions read it.
        /// </summary>
        private static double countdownProgress = 0;
        /// <summary>
        /// Replaced on each successful click. It is disposed by the dispatched action once progress
        /// reaches 1, or by the next click if one comes first.
        /// </summary>
        private Timer countdownTimer;
        /// <summary>
        /// Countdown tick on a thread-pool thread. It advances the shared progress, then posts the
        /// label update and the end check to the UI thread.
        /// </summary>
        private void StartSpaceCalibCountDown(object state)
        {
            //更新数据
            countdownProgress += 0.00333;
            // The posted action reads the static progress when it runs, not when it was posted.
            // The number shown therefore reflects the latest increment at render time.
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // Counts up from 1 to 5. For example, countdownProgress 0.5 shows 3. The 6 reached
                // at the end is replaced by the finally in the same dispatch, so it never renders.
                SpaceCalib.Content = (int)(countdownProgress * 5) + 1;
                // Once progress reaches 1, the timer is disposed before the stop POST, so no
                // further ticks are scheduled. A failed stop POST is swallowed by the catch.
                if (countdownProgress >= 1)
                {
                    countdownTimer.Dispose();
                    try
                    {
                        HttpRequestHelper.Post("http://127.0.0.1:52060/functions/pose_calibration/left", "{\"start\":false}");
                    }
                    catch (Exception ex)
                    {
                        return;
                    }
                    finally
                    {
                        // A finally still runs after the catch's return, so the button label is
                        // restored whether or not the stop request succeeded.
                        SpaceCalib.Content = "空间标定";
                    }
                }
            }));
        }

        /// <summary>
        /// Hides Window.Show with new, so InitSettingValues runs only when Show is called through a
        /// ControllerWindow-typed reference. A call through a Window reference shows the window
        /// without reloading values. The window is shown first, then its controls are filled.
        /// </summary>
        public new void Show() {
            base.Show();
            InitSettingValues();
        }

        /// <summary>
        /// Loads each hand's trackpad, trigger and grip ranges and its dead zone from the
        /// CalibrationManager into the setting page. A hand without calibration data gets fixed
        /// defaults. It then sets the enable checkboxes and the vibration toggles from app
        /// settings.
        /// </summary>
        private void InitSettingValues()
        {
            //Left
            float LeftTrackpad = 0.5f, LeftTrackpadMax = 1.0f, LeftTriggerMin = 0.25f, LeftTrigger = 0.5f, LeftGrabMin = 0.5f, LeftGripMax = 1.0f, deadzone = 0.15f;
            // The defaults above apply only when GetDeviceCalibrationData returns null. Otherwise
            // all seven values come from the manager.
            if (_CalibrationManager.GetDeviceCalibrationData(Models.HandType.Left) != null)
            {
                LeftTrackpad = _CalibrationManager.GetTrackpadValue(Models.HandType.Left);
                LeftTrackpadMax = _CalibrationManager.GetTrackpadValueMax(Models.HandType.Left);
                LeftTriggerMin = _CalibrationManager.GetTriggerValueMin(Models.HandType.Left);
                LeftTrigger = _CalibrationManager.GetTriggerValue(Models.HandType.Left);
                LeftGrabMin = _CalibrationManager.GetGrabValue(Models.HandType.Left);
                LeftGripMax = _CalibrationManager.GetGrabValueMax(Models.HandType.Left);
                deadzone = _CalibrationManager.GetDeadZone(Models.HandType.Left);
            }
            // The percent text rounds to two places before scaling. For example 0.25 shows 25% and
            // 1.0 shows 100%, so the trackpad defaults display as 50%-100%.
            this.TriggerRate_LTP.Text = Convert.ToInt32(Math.Round(LeftTrackpad, 2) * 100) + "%" + "-" + Convert.ToInt32(Math.Round(LeftTrackpadMax, 2) * 100) + "%";
            // Slider positions are indexes i that stand for the value (i+1)/10, the inverse of
            // OnStartValueChanged's 0.1 + i/10. The cast truncates and results at or below 0
            // become 0. So 0.5 gives 4, 1.0 gives 9 and 0.25 gives (int)1.5, which is 1.
            this.SliderArrange_LTP.StartValue = (int)(LeftTrackpad * 10 - 1) > 0 ? (int)(LeftTrackpad * 10 - 1) : 0;
            this.SliderArrange_LTP.EndValue = (int)(LeftTrackpadMax * 10 - 1) > 0 ? (int)(LeftTrackpadMax * 10 - 1) : 0;

            // Trigger pairs TriggerValueMin as the lower thumb with TriggerValue as the upper,
            // matching the setters used by the two slider handlers.
            this.TriggerRate_LTrg.Text = Convert.ToInt32(Math.Round(LeftTriggerMin, 2) * 100) + "%" + "-" + Convert.ToInt32(Math.Round(LeftTrigger, 2) * 100) + "%";
            this.SliderArrange_LTrg.StartValue = (int)(LeftTriggerMin * 10 - 1) > 0 ? (int)(LeftTriggerMin * 10 - 1) : 0;
            this.SliderArrange_LTrg.EndValue = (int)(LeftTrigger * 10 - 1) > 0 ? (int)(LeftTrigger * 10 - 1) : 0;

            // The grip range reads GetGrabValue for the lower thumb and GetGrabValueMax for the
            // upper.
            this.TriggerRate_LGrp.Text = Convert.ToInt32(Math.Round(LeftGrabMin, 2) * 100) + "%" + "-" + Convert.ToInt32(Math.Round(LeftGripMax, 2) * 100) + "%";
            this.SliderArrange_LGrp.StartValue = (int)(LeftGrabMin * 10 - 1) > 0 ? (int)(LeftGrabMin * 10 - 1) : 0;
            this.SliderArrange_LGrp.EndValue = (int)(LeftGripMax * 10 - 1) > 0 ? (int)(LeftGripMax * 10 - 1) : 0;

            // The dead-zone text is the rounded percent, and the slider holds value × 20, so each
            // slider step is 0.05. The default 0.15 shows 15% and sets the slider to 3.
            this.DeadZone_L.Text = Convert.ToInt32(Math.Round(deadzone, 2) * 100) + "%";
            this.DeadZoneSlider_L.Value = deadzone * 20;

			 //Right
			 float RightTrackpad = 0.5f, RightTrackpadMax = 1.0f, RightTriggerMin = 0.25f, RightTrigger = 0.5f, RightGrabMin = 0.5f, RightGripMax = 1.0f, deadzoneR = 0.15f;
            // Repeats the left-hand block for the right hand, with its own defaults, calibration
            // check and controls.
            if (_CalibrationManager.GetDeviceCalibrationData(Models.HandType.Right) != null)
            {
                RightTrackpad = _CalibrationManager.GetTrackpadValue(Models.HandType.Right);
                RightTrackpadMax = _CalibrationManager.GetTrackpadValueMax(Models.HandType.Right);
                RightTriggerMin = _CalibrationManager.GetTriggerValueMin(Models.HandType.Right);
                RightTrigger = _CalibrationManager.GetTriggerValue(Models.HandType.Right);
                RightGrabMin = _CalibrationManager.GetGrabValue(Models.HandType.Right);
                RightGripMax = _CalibrationManager.GetGrabValueMax(Models.HandType.Right);
                deadzoneR = _CalibrationManager.GetDeadZone(Models.HandType.Right);
            }
            this.TriggerRate_RTP.Text = Convert.ToInt32(Math.Round(RightTrackpad, 2) * 100) + "%" + "-" + Convert.ToInt32(Math.Round(RightTrackpadMax, 2) * 100) + "%";
            this.SliderArrange_RTP.StartValue = (int)(RightTrackpad * 10 - 1) > 0 ? (int)(RightTrackpad * 10 - 1) : 0;
            this.SliderArrange_RTP.EndValue = (int)(RightTrackpadMax * 10 - 1) > 0 ? (int)(RightTrackpadMax * 10 - 1) : 0;

            this.TriggerRate_RTrg.Text = Convert.ToInt32(Math.Round(RightTriggerMin, 2) * 100) + "%" + "-" + Convert.ToInt32(Math.Round(RightTrigger, 2) * 100) + "%";
            this.SliderArrange_RTrg.StartValue = (int)(RightTriggerMin * 10 - 1) > 0 ? (int)(RightTriggerMin * 10 - 1) : 0;
            this.SliderArrange_RTrg.EndValue = (int)(RightTrigger * 10 - 1) > 0 ? (int)(RightTrigger * 10 - 1) : 0;

            this.TriggerRate_RGrp.Text = Convert.ToInt32(Math.Round(RightGrabMin, 2) * 100) + "%" + "-" + Convert.ToInt32(Math.Round(RightGripMax, 2) * 100) + "%";
            this.SliderArrange_RGrp.StartValue = (int)(RightGrabMin * 10 - 1) > 0 ? (int)(RightGrabMin * 10 - 1) : 0;
            this.SliderArrange_RGrp.EndValue = (int)(RightGripMax * 10 - 1) > 0 ? (int)(RightGripMax * 10 - 1) : 0;

            this.DeadZone_R.Text = Convert.ToInt32(Math.Round(deadzoneR, 2) * 100) + "%";
            this.DeadZoneSlider_R.Value = deadzoneR * 20;


			// Assigning IsChecked raises Checked or Unchecked when the value changes. These lines
			// therefore run OnChecked or OnUnChecked, which recolour labels and write the same
			// flag back to the manager.
			this.CheckBox_LTP.IsChecked = _CalibrationManager.GetTrackpadOn(Models.HandType.Left);
            this.CheckBox_LTb.IsChecked = _CalibrationManager.GetThumbOn(Models.HandType.Left);
            this.CheckBox_LTrg.IsChecked = _CalibrationManager.GetTriggerOn(Models.HandType.Left);
            this.CheckBox_LGrp.IsChecked = _CalibrationManager.GetGrabOn(Models.HandType.Left);
            this.CheckBox_RTP.IsChecked = _CalibrationManager.GetTrackpadOn(Models.HandType.Right);
            this.CheckBox_RTb.IsChecked = _CalibrationManager.GetThumbOn(Models.HandType.Right);
            this.CheckBox_RTrg.IsChecked = _CalibrationManager.GetTriggerOn(Models.HandType.Right);
            this.CheckBox_RGrp.IsChecked = _CalibrationManager.GetGrabOn(Models.HandType.Right);

           // TryParse leaves false when the setting is missing or not a boolean, so vibration then
           // starts disabled. Changing IsChecked can fire the vibration Checked/UnChecked
           // handlers, which also save the value. The direct SetVibrationEnable call below applies
           // it even when no event fired.
           bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["L_Vibartion_Enable"], out bool l_vibrationEnable);
            this.CheckBox_LeftVibration.IsChecked = l_vibrationEnable;
            (_DeviceManager as HandDriverWPF.Services.DeviceManager).SetVibrationEnable(Models.HandType.Left, l_vibrationEnable);

            // Same load-and-apply sequence for the right hand, using the R_Vibartion_Enable key.
            bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["R_Vibartion_Enable"], out bool r_vibrationEnable);
            this.CheckBox_RightVibration.IsChecked = r_vibrationEnable;
            (_DeviceManager as HandDriverWPF.Services.DeviceManager).SetVibrationEnable(Models.HandType.Right, r_vibrationEnable);
        }


        /// <summary>
        /// Both dead-zone sliders share this handler and are told apart by Name. A slider value v
        /// shows as v × 5 percent and is stored as v / 20, so v 3 shows 15% and stores 0.15. The
        /// guards cover ValueChanged firing during InitializeComponent, before the text blocks or
        /// the manager exist.
        /// </summary>
        private void DeadZoneSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            string name = (sender as Slider).Name;
            switch (name)
            {
                case "DeadZoneSlider_L":
                    if (DeadZone_L != null)
                    {
                        DeadZone_L.Text = this.DeadZoneSlider_L.Value * 5 + "%";
                        _CalibrationManager?.SetDeadZone(Models.HandType.Left, (float)(this.DeadZoneSlider_L.Value / 20));
                    }
                    break;
                case "DeadZoneSlider_R":
                    if (DeadZone_R != null)
                    {
                        DeadZone_R.Text = this.DeadZoneSlider_R.Value * 5 + "%";
                        _CalibrationManager?.SetDeadZone(Models.HandType.Right, (float)(this.DeadZoneSlider_R.Value / 20));
                    }
                    break;
                default:
                    break;
            }
        }

		/// <summary>
		/// Jumps the slider to the clicked point. The x offset within the slider is divided by 8.89
		/// and rounded, so a click at x 26.67 gives value 3. Setting Value raises ValueChanged,
		/// which then updates the text and the manager.
		/// </summary>
		private void DeadZoneSlider_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var slider = sender as Slider;
			if (slider != null)
			{
				var pos = e.GetPosition(slider);
				slider.Value = Math.Round(pos.X / 8.89f);
				                
			}
		}

		/// <summary>
		/// Vibration test for the left hand. The Btn1 handlers pass 2 and the Btn2 handlers pass 1
		/// as SendVibration's first value, both followed by 10, 10.
		/// </summary>
		private void LeftVibrationBtn1(object sender, RoutedEventArgs e)
        {
            (_DeviceManager as HandDriverWPF.Services.DeviceManager).SendVibration(Models.HandType.Left, 2, 10, 10);
        }

        private void LeftVibrationBtn2(object sender, RoutedEventArgs e)
        {
            (_DeviceManager as HandDriverWPF.Services.DeviceManager).SendVibration(Models.HandType.Left, 1, 10, 10);
        }
        /// <summary>
        /// Right-hand counterparts of the two left test buttons, with the same arguments.
        /// </summary>
        private void RightVibrationBtn1(object sender, RoutedEventArgs e)
        {
            (_DeviceManager as HandDriverWPF.Services.DeviceManager).SendVibration(Models.HandType.Right, 2, 10, 10);
        }
        private void RightVibrationBtn2(object sender, RoutedEventArgs e)
        {
            (_DeviceManager as HandDriverWPF.Services.DeviceManager).SendVibration(Models.HandType.Right, 1, 10, 10);
        }

		/// <summary>
		/// Handles a range slider's lower thumb. The slider's Name picks the hand and setting,
		/// index i is stored as 0.1 + i/10, and the label shows (i+1) × 10 percent for both thumbs.
		/// For example start 2 and end 7 store 0.3 and show 30%-80%.
		/// </summary>
		private void OnStartValueChanged(object sender, double newValue)
        {
            SliderArrange sliderArrange = sender as SliderArrange;
            if (sliderArrange != null)
            {
                switch (sliderArrange.Name)
                {
                    // Lower thumbs map to SetTrackpadValue, SetTriggerValueMin and SetGrabValue,
                    // the setters matching the getters InitSettingValues uses for StartValue.
                    case "SliderArrange_LTP":
                        _CalibrationManager?.SetTrackpadValue(Models.HandType.Left, (float)(0.1 + sliderArrange.StartValue / 10f));
                        this.TriggerRate_LTP.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_LTrg":
                        _CalibrationManager?.SetTriggerValueMin(Models.HandType.Left, (float)(0.1 + sliderArrange.StartValue / 10f));
                        this.TriggerRate_LTrg.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_LGrp":
                        _CalibrationManager?.SetGrabValue(Models.HandType.Left, (float)(0.1 + sliderArrange.StartValue / 10f));
                        this.TriggerRate_LGrp.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_RTP":
                        _CalibrationManager?.SetTrackpadValue(Models.HandType.Right, (float)(0.1 + sliderArrange.StartValue / 10f));
                        this.TriggerRate_RTP.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_RTrg":
                        _CalibrationManager?.SetTriggerValueMin(Models.HandType.Right, (float)(0.1 + sliderArrange.StartValue / 10f));
                        this.TriggerRate_RTrg.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_RGrp":
                        _CalibrationManager?.SetGrabValue(Models.HandType.Right, (float)(0.1 + sliderArrange.StartValue / 10f));
                        this.TriggerRate_RGrp.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Upper-thumb counterpart, storing through SetTrackpadValueMax, SetTriggerValue and
        /// SetGrabValueMax. For example end 9 stores 1.0 and shows 100%. This pairing must stay in
        /// step with OnStartValueChanged and InitSettingValues, or a saved value would load onto
        /// the other thumb.
        /// </summary>
        private void OnEndValueChanged(object sender, double newValue)
        {
            SliderArrange sliderArrange = sender as SliderArrange;
            if (sliderArrange != null)
            {
                switch (sliderArrange.Name)
                {
                    case "SliderArrange_LTP":
                        _CalibrationManager?.SetTrackpadValueMax(Models.HandType.Left, (float)(0.1 + sliderArrange.EndValue / 10f));
                        this.TriggerRate_LTP.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_LTrg":
                        _CalibrationManager?.SetTriggerValue(Models.HandType.Left, (float)(0.1 + sliderArrange.EndValue / 10f));
                        this.TriggerRate_LTrg.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_LGrp":
                        _CalibrationManager?.SetGrabValueMax(Models.HandType.Left, (float)(0.1 + sliderArrange.EndValue / 10f));
                        this.TriggerRate_LGrp.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_RTP":
                        _CalibrationManager?.SetTrackpadValueMax(Models.HandType.Right, (float)(0.1 + sliderArrange.EndValue / 10f));
                        this.TriggerRate_RTP.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_RTrg":
                        _CalibrationManager?.SetTriggerValue(Models.HandType.Right, (float)(0.1 + sliderArrange.EndValue / 10f));
                        this.TriggerRate_RTrg.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    case "SliderArrange_RGrp":
                        _CalibrationManager?.SetGrabValueMax(Models.HandType.Right, (float)(0.1 + sliderArrange.EndValue / 10f));
                        this.TriggerRate_RGrp.Text = (sliderArrange.StartValue + 1) * 10 + "%" + "-" + (sliderArrange.EndValue + 1) * 10 + "%";
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Shared by all eight enable checkboxes. The Name selects the hand and input, the input's
        /// label turns white and the manager flag is set. The thumb boxes have no label to
        /// recolour. The guards cover Checked firing before the named controls and the manager are
        /// assigned.
        /// </summary>
        public void OnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                switch (checkBox.Name)
                {
                    case "CheckBox_LTP":
                        if (TextBlock_LTP != null)
                        {
                            TextBlock_LTP.Foreground = Brushes.White;
                        }
                        _CalibrationManager?.SetTrackpadOn(Models.HandType.Left, true);
                        break;
                    case "CheckBox_LTb":
                        _CalibrationManager?.SetThumbOn(Models.HandType.Left, true);
                        break;
                    case "CheckBox_LTrg":
                        if (TextBlock_LTrg != null)
                        {
                            TextBlock_LTrg.Foreground = Brushes.White;
                        }
                        _CalibrationManager?.SetTriggerOn(Models.HandType.Left, true);
                        break;
                    case "CheckBox_LGrp":
                        if (TextBlock_LGrp != null)
                        {
                            TextBlock_LGrp.Foreground = Brushes.White;
                        }
                        _CalibrationManager?.SetGrabOn(Models.HandType.Left, true);
                        break;

                    case "CheckBox_RTP":
                        if (TextBlock_RTP != null)
                        {
                            TextBlock_RTP.Foreground = Brushes.White;
                        }
                        _CalibrationManager?.SetTrackpadOn(Models.HandType.Right, true);
                        break;
                    case "CheckBox_RTb":
                        _CalibrationManager?.SetThumbOn(Models.HandType.Right, true);
                        break;
                    case "CheckBox_RTrg":
                        if (TextBlock_RTrg != null)
                        {
                            TextBlock_RTrg.Foreground = Brushes.White;
                        }
                        _CalibrationManager?.SetTriggerOn(Models.HandType.Right, true);
                        break;
                    case "CheckBox_RGrp":
                        if (TextBlock_RGrp != null)
                        {
                            TextBlock_RGrp.Foreground = Brushes.White;
                        }
                        _CalibrationManager?.SetGrabOn(Models.HandType.Right, true);
                        break;
                    default:
                        break;
                }

            }

        }
        /// <summary>
        /// Mirror of OnChecked: it greys the input's label and clears the manager flag for the
        /// named input.
        /// </summary>
        public void OnUnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                switch (checkBox.Name)
                {
                    case "CheckBox_LTP":
                        TextBlock_LTP.Foreground = Brushes.Gray;
                        _CalibrationManager?.SetTrackpadOn(Models.HandType.Left, false);
                        break;
                    case "CheckBox_LTb":
                        _CalibrationManager?.SetThumbOn(Models.HandType.Left, false);
                        break;
                    case "CheckBox_LTrg":
                        TextBlock_LTrg.Foreground = Brushes.Gray;
                        _CalibrationManager?.SetTriggerOn(Models.HandType.Left, false);
                        break;
                    case "CheckBox_LGrp":
                        TextBlock_LGrp.Foreground = Brushes.Gray;
                        _CalibrationManager?.SetGrabOn(Models.HandType.Left, false);
                        break;

                    case "CheckBox_RTP":
                        TextBlock_RTP.Foreground = Brushes.Gray;
                        _CalibrationManager?.SetTrackpadOn(Models.HandType.Right, false);
                        break;
                    case "CheckBox_RTb":
                        _CalibrationManager?.SetThumbOn(Models.HandType.Right, false);
                        break;
                    case "CheckBox_RTrg":
                        TextBlock_RTrg.Foreground = Brushes.Gray;
                        _CalibrationManager?.SetTriggerOn(Models.HandType.Right, false);
                        break;
                    case "CheckBox_RGrp":
                        TextBlock_RGrp.Foreground = Brushes.Gray;
                        _CalibrationManager?.SetGrabOn(Models.HandType.Right, false);
                        break;
                    default:
                        break;
                }

            }

        }

        /// <summary>
        /// Enables left vibration on the device manager and saves "true" under L_Vibartion_Enable
        /// in the executable's config file, which InitSettingValues reads on the next Show. While
        /// _DeviceManager is still null, nothing is applied or saved.
        /// </summary>
        public void OnLeftVibrationChecked(object sender, RoutedEventArgs e)
        {

            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (_DeviceManager == null) { return; }
            (_DeviceManager as HandDriverWPF.Services.DeviceManager)?.SetVibrationEnable(Models.HandType.Left, true);
            config.AppSettings.Settings["L_Vibartion_Enable"].Value = "true";
            // Save writes the config file on every toggle.
            config.Save();
        }

        /// <summary>
        /// Right-hand counterpart that writes R_Vibartion_Enable.
        /// </summary>
        public void OnRightVibrationChecked(object sender, RoutedEventArgs e)
        {

            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (_DeviceManager == null) { return; }
            (_DeviceManager as HandDriverWPF.Services.DeviceManager)?.SetVibrationEnable(Models.HandType.Right, true);
            config.AppSettings.Settings["R_Vibartion_Enable"].Value = "true";
            config.Save();
        }



        /// <summary>
        /// Disables left vibration and saves "false". Together with the Checked handler, this keeps
        /// the stored value in step with the checkbox.
        /// </summary>
        public void OnLeftVibrationUnChecked(object sender, RoutedEventArgs e)
        {

            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (_DeviceManager == null) { return; }
            (_DeviceManager as HandDriverWPF.Services.DeviceManager)?.SetVibrationEnable(Models.HandType.Left , false);
            config.AppSettings.Settings["L_Vibartion_Enable"].Value = "false";
            config.Save();
        }

        /// <summary>
        /// Right-hand counterpart that disables vibration and saves "false".
        /// </summary>
        public void OnRightVibrationUnChecked(object sender, RoutedEventArgs e)
        {

            var config = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (_DeviceManager == null) { return; }
            (_DeviceManager as HandDriverWPF.Services.DeviceManager)?.SetVibrationEnable(Models.HandType.Right, false);
            config.AppSettings.Settings["R_Vibartion_Enable"].Value = "false";
            config.Save();
        }

		/// <summary>
		/// Asks the manager to reset its controller values, then reloads the whole setting page
		/// from it. The sliders, texts and checkboxes then show the reset values, and the checkbox
		/// assignments may write those values back.
		/// </summary>
		private void ControllerSetting_Reset(object sender, RoutedEventArgs e)
        {
            _CalibrationManager?.ResetControllerValue();
            InitSettingValues();
        }
    }
}
