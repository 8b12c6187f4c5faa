/*
 * Event data carrying a calibration status together with the time it was read, raised through
 * CalibrationEventHandler.
 */
using HandDriverWPF.Models;
using System;

namespace HandDriverWPF.Events
{
    public class CalibrationEventArgs
    {
        public CalibrationEventArgs(CalibrationDataModel.CalibrationStatus status, DateTime readTime)
        {
            Status = status;
            ReadTime = readTime;
        }

        public CalibrationDataModel.CalibrationStatus Status { get; }
        public DateTime ReadTime { get; }
    }
}
