/*
 * Code-behind for the home view; it only loads its XAML-defined content.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;

    using TagAccess.ViewModels;

    public partial class HomeView : UserControl {
        public HomeView() {
            InitializeComponent();
        }
    }
}
