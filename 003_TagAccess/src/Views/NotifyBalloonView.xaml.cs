/*
 * Balloon content for a tray icon that stays open while the pointer is over it and closes as soon
 * as the pointer leaves.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hardcodet.Wpf.TaskbarNotification;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for NotifyBalloonView.xaml
    /// </summary>
    public partial class NotifyBalloonView : UserControl
    {
        public NotifyBalloonView()
        {
            InitializeComponent();
        }

        private void grid_MouseEnter(object sender, MouseEventArgs e)
        {
            // Restarting the parent icon's close timer keeps the balloon from timing out while
            // hovered.
            var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.ResetBalloonCloseTimer();
        }

        private void grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving closes the balloon at once instead of waiting for the timer.
            var taskbarIcon = TaskbarIcon.GetParentTaskbarIcon(this);
            taskbarIcon.CloseBalloon();
        }
    }
}
