using System.Windows;

namespace TagAccess.Views
{
    /// <summary>
    /// Modal window that DialogService opens: the dialog's view on top and the OK/Cancel part on
    /// the dialog view model's OperationViewModel below it. Its size binds to the view model's
    /// Width and Height.
    /// </summary>
    public partial class DialogHostWindow : Window
    {
        /// <summary>
        /// The view and the window share the dialog view model as DataContext. A view with its own
        /// buttons is shown without the OK/Cancel part.
        /// </summary>
        public DialogHostWindow(string title, object viewModel, FrameworkElement view, bool showOperation)
        {
            InitializeComponent();
            Title = title;
            DataContext = viewModel;
            view.DataContext = viewModel;
            ContentHost.Content = view;
            if (!showOperation)
            {
                OperationView.Visibility = Visibility.Collapsed;
            }
        }
    }
}
