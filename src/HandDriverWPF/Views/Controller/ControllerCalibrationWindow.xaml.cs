using HandDriverWPF.Services;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;

namespace HandDriverWPF.Views.Controller
{
    /// <summary>
    /// ControllerCalibrationWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ControllerCalibrationWindow : NavigationWindow
    {
        Point _pressedPosition;
        bool _isDragMoved = false;
        private CalibrationManager _CalibrationManager;

        public ControllerCalibrationWindow(CalibrationManager calibrationManager)
        {
            InitializeComponent();
            _CalibrationManager = calibrationManager;
        }

        /// <summary>
        /// 마우스 왼쪽 버튼이 눌려지면 
        /// 눌려진 위치를 저장 
        /// </summary>
        private void NavigationWindow_PreviewMouseLeftDown(object sender, MouseButtonEventArgs e)
        {
            _pressedPosition = e.GetPosition(this);
            // DragMove takes the release that ends a drag, so the flag is cleared at each press.
            _isDragMoved = false;
        }

        /// <summary>
        /// 좌측 마우스 드래그 이벤.
        /// 창을 이동 한다 . 
        /// </summary>
        private void NavigationWindow_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Drag only while the left button is held, the pointer has moved since the press, and
            // the press was within the top 60 units of the window. A click without movement
            // therefore never starts DragMove.
            if ((Mouse.LeftButton == MouseButtonState.Pressed) && (_pressedPosition != e.GetPosition(this) && (_pressedPosition.Y <= 60)))
            {
                _isDragMoved = true;

                this.DragMove();

            }
        }
        /// <summary>
        /// 좌측 마우스 버튼 업 이벤트.
        /// 마우스 드래그의 이동을 막는다. 
        /// </summary>
        private void NavigationWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragMoved)
            {
                // dragMove 를 방지하기 위해 
                _isDragMoved = false;
                // Marking the release handled stops page controls from getting the button-up that
                // ended a drag.
                e.Handled = true;
            }

        }
        public void JoyCalibCenter()
        {
            _CalibrationManager.CalibrationCenterData();
        }
        /// <summary>
        /// true starts collecting range data and false stops it, so calls should come in pairs.
        /// </summary>
        public void JoyCalibRange(bool start)
        {
            if (start)
            {
                _CalibrationManager.StartCalibrationRangeData();
            }
            else
            {
                _CalibrationManager.StopCalibrationRangeData();
            }
        }

        private void NavigationWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {


                // Space runs only the calibration of the page being shown; any other content
                // ignores the key.
                if (this.Content is FrameworkElement content)
                {
                    if (content is Calib_CenterPoint calib_CenterPoint)
                        calib_CenterPoint.Calibration();
                    else if (content is Calib_Area calib_area)
                        calib_area.Calibration();
                }
            }


        }
    }
}
