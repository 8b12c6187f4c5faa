using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace VelbeDor.Views.Controller
{
    public delegate void StepChangedEventHandler(object sender, double newValue);

    /// <summary>
    /// A range over the steps 0..9 with two handles, StartValue never past EndValue. Dragging a
    /// handle to another step raises its event; setting the values in code raises none.
    /// </summary>
    public partial class SliderArrange : UserControl
    {
        public const int MaxStep = 9;
        private int _startValue, _endValue = MaxStep;

        public event StepChangedEventHandler? StartValueChanged;
        public event StepChangedEventHandler? EndValueChanged;

        public SliderArrange()
        {
            InitializeComponent();
        }

        public int StartValue
        {
            get => _startValue;
            set { _startValue = Math.Clamp(value, 0, MaxStep); _endValue = Math.Max(_endValue, _startValue); Place(); }
        }

        public int EndValue
        {
            get => _endValue;
            set { _endValue = Math.Clamp(value, 0, MaxStep); _startValue = Math.Min(_startValue, _endValue); Place(); }
        }

        private double StepWidth => Math.Max(0, Track.ActualWidth - StartThumb.Width) / MaxStep;

        private void Place()
        {
            Canvas.SetLeft(StartThumb, _startValue * StepWidth);
            Canvas.SetLeft(EndThumb, _endValue * StepWidth);
            Rail.Width = Math.Max(0, Track.ActualWidth);
            Canvas.SetLeft(Range, _startValue * StepWidth + StartThumb.Width / 2);
            Range.Width = (_endValue - _startValue) * StepWidth;
        }

        private void Track_SizeChanged(object sender, SizeChangedEventArgs e) => Place();

        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (StepWidth <= 0) return;
            bool isStart = sender == StartThumb;
            // The change is measured from where the handle sits, so this is the pointer's step.
            int step = (int)Math.Round(((isStart ? _startValue : _endValue) * StepWidth + e.HorizontalChange) / StepWidth);
            // Where the handles meet only the top one can be grabbed: it becomes the start when
            // dragged down and the end when dragged up, so that the pair can always part again.
            if (_startValue == _endValue && step != _startValue && (step < _startValue) != isStart)
                (StartThumb, EndThumb, isStart) = (EndThumb, StartThumb, !isStart);
            if (isStart && Math.Clamp(step, 0, _endValue) != _startValue)
            {
                _startValue = Math.Clamp(step, 0, _endValue);
                Place();
                StartValueChanged?.Invoke(this, _startValue);
            }
            else if (!isStart && Math.Clamp(step, _startValue, MaxStep) != _endValue)
            {
                _endValue = Math.Clamp(step, _startValue, MaxStep);
                Place();
                EndValueChanged?.Invoke(this, _endValue);
            }
        }
    }
}
