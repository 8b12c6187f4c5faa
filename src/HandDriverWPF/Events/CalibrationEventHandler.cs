/*
 * Delegate signature for handlers of calibration status events.
 */
namespace HandDriverWPF.Events
{
    public delegate void CalibrationEventHandler(object sender, CalibrationEventArgs e);
}
