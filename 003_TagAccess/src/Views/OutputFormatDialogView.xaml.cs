/*
 * Inserts text that the view model requests into FormatTextBox at the caret. On load the box gets
 * focus with the caret at its end, and the view subscribes to the DataContext's InsertRequested
 * event. The finalizer detaches that handler if it was attached.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;

    using TagAccess.UI;
    using TagAccess.ViewModels.Dialog;

    public partial class OutputFormatDialogView : UserControl {
        private IRequestInsert _requestInsert;
        public OutputFormatDialogView() {
            InitializeComponent();
        }

        ~OutputFormatDialogView() {
            if(_requestInsert != null) {
                _requestInsert.InsertRequested -= OnInsertRequested;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e) {
            FormatTextBox.Focus();
            FormatTextBox.CaretIndex = FormatTextBox.Text.Length;
            // DataContext must implement IRequestInsert by the time Loaded fires, or the cast
            // throws.
            _requestInsert = (IRequestInsert)DataContext;
            _requestInsert.InsertRequested += OnInsertRequested;
        }

        private void OnInsertRequested(object sender, InsertRequestedEventArgs e) {
            OutputFormatDialogViewModel viewModel = (OutputFormatDialogViewModel)DataContext;

            // Only requests naming Value are applied; others are ignored. For example, Text "abcd"
            // with the caret at 2 and InsertValue "XY" gives "abXYcd" with the caret at 4.
            if(e.PropertyName == "Value") {
                // Without focus the caret is moved to the end, so the inserted text is appended.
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
    }
}
