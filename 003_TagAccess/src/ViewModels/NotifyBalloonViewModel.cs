/*
 * Holds a title and content for a notification balloon; neither property raises change
 * notification.
 */
using System.Windows;
using System.Windows.Controls;

namespace TagAccess.ViewModels
{
    public class NotifyBalloonViewModel : BaseViewModel
    {
        public string Title { set; get; }
        public string Content { set; get; }
        public NotifyBalloonViewModel()
        {
            
        }
    }
}
