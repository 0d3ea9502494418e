// Stand-in for Hardcodet.Wpf.TaskbarNotification.TaskbarIcon of the Hardcodet tray icon library:
// hands on to the served H.NotifyIcon.Wpf package, whose TaskbarIcon keeps the members the callers
// use under the same names (IconSource, ToolTipText, ContextMenu, Visibility, the click commands,
// ShowCustomBalloon, CloseBalloon, ResetBalloonCloseTimer and GetParentTaskbarIcon).
namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// The tray icon. In XAML map it with
    /// clr-namespace:Hardcodet.Wpf.TaskbarNotification;assembly=Hardcodet.Wpf.TaskbarNotification;
    /// the package's own URI maps to its base class instead.
    /// </summary>
    public class TaskbarIcon : H.NotifyIcon.TaskbarIcon
    {
    }
}
