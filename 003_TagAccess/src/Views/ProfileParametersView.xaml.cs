/*
 * Code-behind for the profile parameters control; it hides an image when the bound view model's
 * profile is named Default.
 */
using TagAccess.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace TagAccess.Views
{
    /// <summary>
    /// Interaction logic for ProfileParametersView.xaml
    /// </summary>
    public partial class ProfileParametersView : UserControl
    {
        public ProfileParametersView()
        {
            InitializeComponent();
        }

        private void TextBoxEditLoaded(object sender, RoutedEventArgs e)
        {
            // A sender that is not an Image, or a missing view model, leaves visibility unchanged.
            var image = sender as Image;
            var vm = this.DataContext as ProfileParametersViewModel;

            // The comparison is exact and case-sensitive, so only "Default" collapses the image.
            if (vm != null && vm._profileName == "Default" && image != null)
            {
                image.Visibility = Visibility.Collapsed;
            }
        }
    }
}
