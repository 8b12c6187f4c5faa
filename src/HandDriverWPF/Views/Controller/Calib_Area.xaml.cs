using System.Windows;
using System.Windows.Controls;

namespace HandDriverWPF.Views.Controller
{
    /// <summary>
    /// Stick calibration, second page: the first call starts measuring the sticks' travel while
    /// they are circled at full tilt, the second stops it and closes the window.
    /// </summary>
    public partial class Calib_Area : Page
    {
        private bool _measuring;

        public Calib_Area()
        {
            InitializeComponent();
        }

        public void Calibration()
        {
            var window = Window.GetWindow(this) as ControllerCalibrationWindow;
            _measuring = !_measuring;
            window?.JoyCalibRange(_measuring);
            if (_measuring)
            {
                Text_Area.SetResourceReference(TextBlock.TextProperty, "ControllerCalib_AreaStop");
                Button_Area.SetResourceReference(ContentProperty, "ControllerCalib_Finish");
            }
            else
            {
                window?.Close();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e) => Calibration();
    }
}
