using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using TagAccess.Models.Events;

namespace TagAccess.ViewModels
{
    /// <summary>
    /// Base of the view models: change notification for bindings, the PropertyChangeEvent that
    /// parent view models subscribe to, the dispose pattern, and OnLoaded.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected bool _disposed = false;

        public event PropertyChangedEventHandler PropertyChanged;

        public EventHandler<PropertyChangeEventArgs> PropertyChangeEvent;

        /// <summary>
        /// Without an argument, the name of the calling property is used.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Does nothing when no handler is attached to PropertyChangeEvent.
        /// </summary>
        public void TriggerPropertyChangeEvent(PropertyChangeEventArgs e)
        {
            PropertyChangeEvent?.Invoke(this, e);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Called each time a view whose DataContext is this view model is loaded.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// Makes every UserControl call OnLoaded on its view model when WPF loads it. The
        /// application calls this once at startup.
        /// </summary>
        public static void RegisterLoadedHandler()
        {
            EventManager.RegisterClassHandler(typeof(UserControl), FrameworkElement.LoadedEvent,
                new RoutedEventHandler((sender, e) => (((FrameworkElement)sender).DataContext as BaseViewModel)?.OnLoaded()));
        }
    }
}
