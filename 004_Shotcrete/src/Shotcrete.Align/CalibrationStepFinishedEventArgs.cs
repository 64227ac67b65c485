/*
 * Carries a workflow step's outcome to event handlers: a success flag and, when the step fails, an
 * error message.
 */
using System;

namespace Shotcrete.Align
{
    public class CalibrationStepFinishedEventArgs : EventArgs
    {
        public bool Successful { get; set; }
        public string ErrorMessage { get; set; }

        public CalibrationStepFinishedEventArgs(bool success, string errorMessage)
        {
            Successful = success;
            ErrorMessage = errorMessage;
        }
    }
}
