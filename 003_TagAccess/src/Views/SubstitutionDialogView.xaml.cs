/*
 * Loads the substitution dialog and, once it has loaded, puts keyboard focus in RegExpTextBox so
 * typing starts there.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;

    public partial class SubstitutionDialogView : UserControl {
        public SubstitutionDialogView() {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            RegExpTextBox.Focus();
        }
    }
}
