/*
 * Splices text that the DataContext requests into ValueTextBox. Loading focuses ValueTextBox and
 * subscribes to the IRequestInsert event. Each request naming Value is inserted at the caret, or
 * appended when the box lacks focus. The finalizer unsubscribes if a subscription was made.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;

    using TagAccess.UI;
    using TagAccess.ViewModels.Dialog;

    public partial class PrefixSuffixDialogView : UserControl {
        private IRequestInsert _requestInsert;
        public PrefixSuffixDialogView() {
            InitializeComponent();
        }

        ~PrefixSuffixDialogView() {
            if(_requestInsert != null) {
                _requestInsert.InsertRequested -= OnInsertRequested;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            ValueTextBox.Focus();
            // Throws if DataContext does not implement IRequestInsert when the control loads.
            _requestInsert = (IRequestInsert)DataContext;
            _requestInsert.InsertRequested += OnInsertRequested;
        }

        private void OnInsertRequested(object sender, InsertRequestedEventArgs e) {
            PrefixSuffixDialogViewModel viewModel = (PrefixSuffixDialogViewModel)DataContext;

            if(e.PropertyName == "Value") {
                // An unfocused box takes the insert at its end rather than at an old caret
                // position, so "ab" plus "X" gives "abX".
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
