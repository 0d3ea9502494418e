/*
 * Shows status in a WPF taskbar icon. Notify with a message swaps the tray icon for status types
 * and then shows a custom balloon built from NotifyBalloonView. Notify with only a type swaps the
 * icon or carries out the Exit and Open actions. Both overloads record LastNotificationType, and
 * all UI work is marshalled to the application dispatcher.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using TagAccess.ViewModels;
using TagAccess.Views;

namespace TagAccess.Services
{
    public class NotifyIconNotificationService : INotificationService
    {
        private readonly TaskbarIcon _notifyIcon;
        public NotificationType LastNotificationType { get; set; }
        /// <summary>
        /// The four icons are loaded once from application resources and reused, which lets
        /// NotifyIcon compare them by reference.
        /// </summary>
        private BitmapImage _noHomeDeviceImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Icon/NoHomeDevice.ico"));
        private BitmapImage _onlineImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Icon/NotifyOnline.ico"));
        private BitmapImage _offlineImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Icon/NotifyOffline.ico"));
        private BitmapImage _lowBatteryImage = new BitmapImage(new Uri("pack://application:,,,/Resources/Icon/NotifyLowBattery.ico"));

        public event Action<NotificationType> NotificationAccepted;

        public NotifyIconNotificationService(TaskbarIcon notifyIcon)
        {
            _notifyIcon = notifyIcon;
        }
        public void Notify(NotificationType notificationType, string message, int timeout = 3000)
        {
            LastNotificationType = notificationType;
            // Dispatcher.Invoke is synchronous, so the caller waits until the UI thread has shown
            // the balloon.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // The title uses the translated enum name, so a Disconnect notice reads "TagAccess
                // - " followed by the translation of "Disconnect".
                var title = "TagAccess - " + Utilities.General.Translate(LastNotificationType.ToString());
                // Closes any balloon still open, so only one is visible at a time.
                _notifyIcon.CloseBalloon();
                switch (notificationType)
                {
                    // A plain message changes no icon but still shows a balloon.
                    case NotificationType.Message:
                        break;
                    case NotificationType.NoHomeDevice:
                    case NotificationType.Connect:
                    case NotificationType.Disconnect:
                    case NotificationType.LowBatteryPower:
                        NotifyIcon(notificationType);
                        break;
                    // Other types, such as Exit or Open, return without showing a balloon.
                    default:
                        return;
                }

                var viewModel = new NotifyBalloonViewModel() { Title = title, Content = message };
                var notifyBalloonView = new NotifyBalloonView() { DataContext = viewModel };
                // timeout is in milliseconds and defaults to three seconds.
                _notifyIcon.ShowCustomBalloon(notifyBalloonView, System.Windows.Controls.Primitives.PopupAnimation.Fade, timeout);
            });
        }

        private void NotifyIcon(NotificationType notificationType)
        {
            BitmapImage notifyIconImage;
            switch (notificationType)
            {
                case NotificationType.NoHomeDevice:
                    notifyIconImage = _noHomeDeviceImage;
                    break;

                case NotificationType.Connect:
                    notifyIconImage = _onlineImage;
                    break;

                case NotificationType.Disconnect:
                    notifyIconImage = _offlineImage;
                    break;

                case NotificationType.LowBatteryPower:
                    notifyIconImage = _lowBatteryImage;
                    break;

                default:
                    return;
            }
            // When called from inside Notify's dispatcher call, this nested Invoke runs inline on
            // the UI thread; from other threads it blocks until the icon is set.
            Application.Current.Dispatcher.Invoke(() =>
            {
                try
                {
                    Utilities.Logger.Info(string.Format($"Notify Icon: {notificationType}"));
                    // The reference comparison skips reassigning the icon that is already shown.
                    if (_notifyIcon.IconSource != notifyIconImage)
                    {
                        _notifyIcon.IconSource = notifyIconImage;
                    }
                }
                catch (Exception ex)
                {
                    Utilities.Logger.Error(string.Format($"Notify icon exception {ex}"));
                }
            });
        }

        public void Notify(NotificationType notificationType)
        {
            // Recorded for every type, including types that do nothing here, such as SetProfile.
            LastNotificationType = notificationType;
            switch (notificationType)
            {
                case NotificationType.NoHomeDevice:
                case NotificationType.Connect:
                case NotificationType.Disconnect:
                case NotificationType.LowBatteryPower:
                    NotifyIcon(notificationType);
                    break;

                case NotificationType.Exit:
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Shutdown must run on the UI thread, hence the dispatcher call.
                        Application.Current.Shutdown();
                    });
                    break;

                case NotificationType.Open:
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // Activate after Show brings the main window to the foreground.
                        Application.Current.MainWindow.Show();
                        Application.Current.MainWindow.Activate();
                    });
                    break;

                case NotificationType.SetProfile:
                    break;

                default:
                    break;
            }
        }
    }
}
