using System;
using System.Windows;

namespace TagAccess.Services
{
    /// <summary>
    /// Specifies all published notification types used in this application.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Numbered by position from Message = 0, so default(NotificationType) is Message.
        /// NotificationAccepted subscribers receive one of these values and act on it.
        /// </summary>
        Message, // Only a message (IsReversed = false ==> NotifyMessageTemplate,  IsReversed = true ==> ReversedNotifyMessageTemplate)
        Open, // Open application
        SetProfile, // Set profile
        NoHomeDevice, // If there is no home device, switch to device manager view and set the ResultView to HomeView
        Connect, // Device connected
        Disconnect, // Device disconnected
        LowBatteryPower, // Caution low battery power
        Exit, // Exit application

        Reconnect = Disconnect, // Home device disconnected, waiting to reconnect
    }

    /// <summary>
    /// This mediator service is an event aggregator that allows publish and subscribe style
    /// communication between view models.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// This is a non static event - so to register, you would call <![CDATA[NotificationService.NotificationAccepted += ...]]>
        /// </summary>
        event Action<NotificationType> NotificationAccepted;

        /// <summary>
        /// Send a notification to popup a dialog.
        /// </summary>
        /// <param name="notificationType">
        /// The <see cref="NotificationType"/> used to switch what kind of things you want to do in response to the notification.
        /// </param>
        /// <param name="message">
        /// The message you want to show.
        /// </param>
        /// <param name="timeout">
        /// The hide time.
        /// </param>
        void Notify(NotificationType notificationType, string message, int timeout = 3000);

        /// <summary>
        /// Send a notification without any message and with default hide time.
        /// </summary>
        /// <param name="notificationType">
        /// The <see cref="NotificationType"/> used to switch what kind of things you want to do in response to the notification.
        /// </param>
        void Notify(NotificationType notificationType);
    }
}
