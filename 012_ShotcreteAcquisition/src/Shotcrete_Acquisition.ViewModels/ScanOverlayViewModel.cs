using System;

namespace Shotcrete_Acquisition.ViewModels
{
    #region Enumertions
    public enum ScanTypes
    {
        Reference,
        Comparison,
        ChangeDetection
    };

    /// <summary>
    /// The indices of the motors control tabs
    /// </summary>
    internal enum TabIndices
    {
        /// <summary>
        /// Implicit values start at 0, so member order must match the tab order.
        /// </summary>
        MotorControlTab,
        LaserMonitorTab
    };
    #endregion
}
