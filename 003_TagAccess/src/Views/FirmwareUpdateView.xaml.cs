/*
 * Window whose OK and Cancel buttons both just close it; any close, including from the title bar,
 * asks a FirmwareUpdateViewModel data context to cancel uploading.
 */
using System.ComponentModel;
using System.Windows;
using TagAccess.ViewModels.DeviceInfo;

namespace TagAccess.Views;

public partial class FirmwareUpdateView : Window
{
    public FirmwareUpdateView()
    {
        InitializeComponent();
        Closing += ClosingWindow;
    }

    private void ClosingWindow(object? sender, CancelEventArgs e)
    {
        // A null or other DataContext is skipped, and the close is never cancelled.
        if (DataContext is FirmwareUpdateViewModel viewModel)
            viewModel.CancelUploading();
    }

    private void OKButtonClick(object sender, RoutedEventArgs e) => Close();

    private void CancelButtonClick(object sender, RoutedEventArgs e) => Close();
}
