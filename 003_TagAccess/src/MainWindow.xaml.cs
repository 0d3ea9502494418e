using System.Windows;
using TagAccess.UI;
using TagAccess.ViewModels;

namespace TagAccess
{
    /// <summary>
    /// The main window. It applies the view model's resize requests to its own size and reports
    /// its size back, since MainViewModel decides the extended layout from it. Closing hides it to
    /// the tray; the tray's Exit ends the program, and a shutdown ignores the cancel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Closing += (s, e) => { e.Cancel = true; Hide(); };
            SizeChanged += (s, e) => (DataContext as MainViewModel)?.SizeChanged((int)e.NewSize.Width, (int)e.NewSize.Height);
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is IRequestResize oldVm)
                oldVm.ResizeRequested -= OnResizeRequested;
            if (e.NewValue is IRequestResize newVm)
                newVm.ResizeRequested += OnResizeRequested;
        }

        private void OnResizeRequested(object sender, ResizeRequestedEventArgs e)
        {
            Width = e.Width;
            Height = e.Height;
        }
    }
}
