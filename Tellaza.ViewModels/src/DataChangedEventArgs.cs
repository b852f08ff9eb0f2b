/*
 * Carries one flag sent with the view models' ChangedValue events.
 */
using System;

namespace Tellaza.ViewModels
{
    public class DataChangedEventArgs : EventArgs
    {
        public bool ChangedValue { get; set; }
    }
}
