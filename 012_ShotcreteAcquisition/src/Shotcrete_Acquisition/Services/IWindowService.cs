/*
 * Contract for showing a window bound to a data context, closing it, and raising Closed.
 */
using System;

namespace Shotcrete_Acquisition.Services
{
    interface IWindowService
    {
        event EventHandler Closed;
        void ShowWindow(object dataContext, string tag);
        void CloseWindow();
        bool IsCancelled { get; set; }
    }
}
