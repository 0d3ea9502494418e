/*
 * Routes view-model insert requests into ValueTextBox, although loading puts focus on FindTextBox.
 * The view subscribes to the DataContext's InsertRequested event on load and unsubscribes in its
 * finalizer. Requests are applied only for the Value property.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;

    using TagAccess.UI;
    using TagAccess.ViewModels.Dialog;

    public partial class ReplaceDialogView : UserControl {
        private IRequestInsert _requestInsert;
        public ReplaceDialogView() {
            InitializeComponent();
        }

        ~ReplaceDialogView() {
            if(_requestInsert != null) {
                _requestInsert.InsertRequested -= OnInsertRequested;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            FindTextBox.Focus();
            _requestInsert = (IRequestInsert)DataContext;
            _requestInsert.InsertRequested += OnInsertRequested;
        }

        private void OnInsertRequested(object sender, InsertRequestedEventArgs e) {
            ReplaceDialogViewModel viewModel = (ReplaceDialogViewModel)DataContext;

            if(e.PropertyName == "Value") {
                // While FindTextBox holds the initial focus, ValueTextBox is unfocused, so
                // inserted text goes to its end. Once the user focuses ValueTextBox, text goes in
                // at the caret: "ad" with the caret at 1 and "bc" gives "abcd" with the caret at
                // 3.
                if(!ValueTextBox.IsFocused) {
                    ValueTextBox.CaretIndex = ValueTextBox.Text.Length;
                }
                string frontText = ValueTextBox.Text.Substring(0, ValueTextBox.CaretIndex);
                string backText;
                backText = ValueTextBox.Text.Substring(ValueTextBox.CaretIndex, ValueTextBox.Text.Length - ValueTextBox.CaretIndex);
                ValueTextBox.Text = frontText + e.InsertValue + backText;
                ValueTextBox.CaretIndex = frontText.Length + e.InsertValue.Length;
            }
        }
    }
}
