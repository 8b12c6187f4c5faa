using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace HandDriverWPF.Calibration
{
    /// <summary>
    /// The hand calibration: first the zero pose (calibration status 0: hands flat, fingers
    /// together), then the range (status 1: fists and open hands in turn). It ends with status -2,
    /// so the main window's next scan puts the gloves to work once both wait, and shows
    /// Calib_FinPage. Leaving the page before its end (Back, or closing the window) ends the
    /// capture the same way.
    /// </summary>
    public partial class Calib_Step1 : Page
    {
        public static readonly TimeSpan ZeroPoseTime = TimeSpan.FromSeconds(3);
        public static readonly TimeSpan RangeTime = TimeSpan.FromSeconds(6);
        private readonly DispatcherTimer _timer = new() { Interval = TimeSpan.FromMilliseconds(100) };
        private DateTime _phaseStart;
        private bool _inRange;
        private Services.CalibrationManager _manager;

        public Calib_Step1()
        {
            InitializeComponent();
            _timer.Tick += OnTick;
            Loaded += (_, _) => StartPhase(0);
            Unloaded += (_, _) => { if (_timer.IsEnabled) Manager.SetCalibrationStatus(-2); _timer.Stop(); };
        }

        // Kept from the first use: once the window has closed, Window.GetWindow(this) may be null.
        private Services.CalibrationManager Manager => _manager ??= ((CalibrationWindow)Window.GetWindow(this))._CalibrationManager;

        private void StartPhase(int status)
        {
            Manager.SetCalibrationStatus(status);
            _phaseStart = DateTime.Now;
            _timer.Start();
        }

        private void OnTick(object? sender, EventArgs e)
        {
            var phase = _inRange ? RangeTime : ZeroPoseTime;
            Progress_Step.Value = Math.Min(1, (DateTime.Now - _phaseStart) / phase);
            if (DateTime.Now - _phaseStart < phase) return;
            if (!_inRange)
            {
                _inRange = true;
                Text_Step.SetResourceReference(TextBlock.TextProperty, "Calib_Step1_Range");
                StartPhase(1);
                return;
            }
            _timer.Stop();
            Manager.SetCalibrationStatus(-2);
            NavigationService.Navigate(new Uri("/Views/Calibration/Calib_FinPage.xaml", UriKind.Relative));
        }
    }
}
