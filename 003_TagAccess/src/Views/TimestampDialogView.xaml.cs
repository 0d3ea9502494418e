/*
 * Inserts text that the view model requests into FormatTextBox. Loading focuses the box, parks the
 * caret at the end of any existing text and subscribes to the DataContext's InsertRequested event.
 * The finalizer removes the handler if it was added.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;

    using TagAccess.UI;
    using TagAccess.ViewModels.Dialog;

    public partial class TimestampDialogView : UserControl {
        private IRequestInsert _requestInsert;
        public TimestampDialogView() {
            InitializeComponent();
        }

        ~TimestampDialogView() {
            if(_requestInsert != null) {
                _requestInsert.InsertRequested -= OnInsertRequested;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            FormatTextBox.Focus();
            FormatTextBox.CaretIndex = FormatTextBox.Text.Length;
            // DataContext must implement IRequestInsert at load time, and a null DataContext makes
            // the subscription throw.
            _requestInsert = (IRequestInsert)DataContext;
            _requestInsert.InsertRequested += OnInsertRequested;
        }

        private void OnInsertRequested(object sender, InsertRequestedEventArgs e) {
            TimestampDialogViewModel viewModel = (TimestampDialogViewModel)DataContext;

            // Requests for other property names leave the text unchanged. For example, "yyyy" with
            // the caret at 2 and InsertValue "-" gives "yy-yy" with the caret at 3.
            if(e.PropertyName == "Value") {
                if(!FormatTextBox.IsFocused) {
                    FormatTextBox.CaretIndex = FormatTextBox.Text.Length;
                }
                string frontText = FormatTextBox.Text.Substring(0, FormatTextBox.CaretIndex);
                string backText;
                backText = FormatTextBox.Text.Substring(FormatTextBox.CaretIndex, FormatTextBox.Text.Length - FormatTextBox.CaretIndex);
                FormatTextBox.Text = frontText + e.InsertValue + backText; 
                FormatTextBox.CaretIndex = frontText.Length + e.InsertValue.Length;
            }
        }

        private void ScrollChanged(object sender, ScrollChangedEventArgs e) {}
    }
}
