using System.Threading;
using System.Windows;
using TagAccess.Services;
using TagAccess.ViewModels;

namespace TagAccess
{
    /// <summary>
    /// Starts the program: one instance only, the main window with its tray icon, and the
    /// MainViewModel behind both. The MainViewModel is disposed on exit so its loops stop and the
    /// reader is released.
    /// </summary>
    public partial class App : Application
    {
        private static Mutex _singleInstance;
        private MainViewModel _mainViewModel;

        protected override void OnStartup(StartupEventArgs e)
        {
            _singleInstance = new Mutex(true, "TagAccess.SingleInstance", out bool createdNew);
            if (!createdNew)
            {
                Shutdown();
                return;
            }

            base.OnStartup(e);
            BaseViewModel.RegisterLoadedHandler();

            var window = new MainWindow();
            MainWindow = window;
            _mainViewModel = new MainViewModel(new NotifyIconNotificationService(window.TrayIcon));
            window.DataContext = _mainViewModel;
            window.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _mainViewModel?.Dispose();
            _singleInstance?.Dispose();
            base.OnExit(e);
        }
    }
}
