/*
 * Shows the text box dialog and moves keyboard focus into ValueTextBox once the control has
 * loaded.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;

    public partial class TextBoxDialogView : UserControl {
        public TextBoxDialogView() {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            ValueTextBox.Focus();
        }
    }
}
