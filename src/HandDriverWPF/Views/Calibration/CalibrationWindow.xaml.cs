/*
 * Navigation window hosting the calibration pages, shown either normally or in automatic mode,
 * which plays the step-one prompt and jumps straight to step one; AutoCalibrate and the Space key
 * start calibration only while the main page is shown. Three preview mouse handlers share
 * _pressedPosition and _isDragMoved so that a press near the top edge followed by movement drags
 * the window, and the release ending that drag is swallowed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using HandDriverWPF.Services;
using HandDriverWPF.Setting;

namespace HandDriverWPF.Calibration
{
    public partial class CalibrationWindow : NavigationWindow
    {
        private Point _pressedPosition;
        private bool _isDragMoved = false;
        /// <summary>
        /// Set once from the constructor argument and exposed as a public read-only field.
        /// </summary>
        public readonly CalibrationManager _CalibrationManager;

        public CalibrationWindow(CalibrationManager calibrationManager)
        {
            _CalibrationManager = calibrationManager;

            InitializeComponent();
        }

        public void Show(bool is_auto = false)
        {
            base.Show();
            // With is_auto false the window only appears, showing whatever page it currently
            // holds.
            if (is_auto)
            {
                var clickSound = new System.Media.SoundPlayer();
                switch (OSCManager.LanguageIndex)
                {
                    case "0":
                        clickSound.SoundLocation = System.AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_zh.wav";
                        break;
                    case "1":
                        clickSound.SoundLocation = System.AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_en.wav";
                        break;
                    case "2":
                        clickSound.SoundLocation = System.AppDomain.CurrentDomain.BaseDirectory + "/Icons/Media/Calib_Step1_jp.wav";
                        break;
                }
                clickSound.LoadAsync();
                clickSound.Play();
                this.Navigate(new Uri("Views/Calibration/Calib_Step1.xaml", UriKind.Relative));
                // The handler is added after Navigate is called and removes itself on the first
                // Navigated event it receives; it does nothing else.
                this.Navigated += CalibrationWindow_Navigated;
            }
        }

        private void CalibrationWindow_Navigated(object sender, NavigationEventArgs e)
        {
            this.Navigated -= CalibrationWindow_Navigated;
        }

        /// <summary>
        /// 外部触发进入自动校准
        /// </summary>
        public void AutoCalibrate()
        {
            // Acts only while the main page is shown; the page's handler ignores its sender and
            // arguments, so placeholder values are passed.
            if (this.Content is Calib_MainPage calibMainPage)
            {
                calibMainPage.ButtonCalibration_Click(new object(), new RoutedEventArgs());
            }
        }

        /// <summary>
        /// Store clicking location as current position
        /// </summary>
        private void NavigationWindow_PreviewMouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            _pressedPosition = e.GetPosition(this);
            // DragMove takes the release that ends a drag, so the flag is cleared at each press.
            _isDragMoved = false;
        }

        /// <summary>
        /// Allow dragging window if mouse position was registered on window frame
        /// </summary>
        private void NavigationWindow_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only if the pointer has moved since the press and the press was within
            // 60 units of the window's top edge: a press at Y = 40 followed by movement drags, one
            // at Y = 100 does not.
            if (Mouse.LeftButton == MouseButtonState.Pressed && _pressedPosition != e.GetPosition(this) && _pressedPosition.Y <= 60)
            {
                _isDragMoved = true;
                base.DragMove();
            }
        }

        /// <summary>
        /// Swallow the button release that ends a drag
        /// </summary>
        private void NavigationWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragMoved)
            {
                _isDragMoved = false;
                // Marking the release handled keeps it from reaching the control under the pointer
                // once a drag has ended.
                e.Handled = true;
            }
        }

        private void NavigationWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                // Space starts calibration only from the main page; other keys and other pages are
                // left alone.
                case Key.Space:
                    {
                        if (this.Content is Calib_MainPage calibMainPage)
                        {
                            calibMainPage.ButtonCalibration_Click(new object(), new RoutedEventArgs());
                        }
                    }
                    break;
            }
        }
    }
}
