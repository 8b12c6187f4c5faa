using System;
using System.Windows;
using System.Windows.Controls;

namespace HandDriverWPF.Views.Controller
{
    /// <summary>
    /// Stick calibration, first page: with both sticks left at rest, their readings become the
    /// centre; then the range page follows.
    /// </summary>
    public partial class Calib_CenterPoint : Page
    {
        public Calib_CenterPoint()
        {
            InitializeComponent();
        }

        public void Calibration()
        {
            (Window.GetWindow(this) as ControllerCalibrationWindow)?.JoyCalibCenter();
            NavigationService.Navigate(new Uri("/Views/Controller/Calib_Area.xaml", UriKind.Relative));
        }

        private void Button_Click(object sender, RoutedEventArgs e) => Calibration();
    }
}
