/*
 * Inserts text requested by the view model into the content text box at the caret, and filters
 * typed text. On load it focuses the index box, takes the DataContext as an IRequestInsert and
 * subscribes to InsertRequested; the finalizer removes that handler if one was attached. A request
 * is applied only when it names the view model's Content property. Typed text is blocked whenever
 * General.NumberChecker returns true.
 */
namespace TagAccess.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using TagAccess.UI;
    using TagAccess.Utilities;
    using TagAccess.ViewModels.Dialog;

    /// <summary>
    /// Interaction logic for AdvancedReplaceDialogView.xaml.
    /// </summary>
    public partial class AdvancedReplaceDialogView : UserControl
    {
        private IRequestInsert requestInsert;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvancedReplaceDialogView"/> class.
        /// </summary>
        public AdvancedReplaceDialogView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="AdvancedReplaceDialogView"/> class.
        /// </summary>
        ~AdvancedReplaceDialogView()
        {
            if (this.requestInsert != null)
            {
                this.requestInsert.InsertRequested -= this.OnInsertRequested;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.IndexTextBox.Focus();
            // The cast throws if the DataContext does not implement IRequestInsert.
            this.requestInsert = (IRequestInsert)this.DataContext;
            this.requestInsert.InsertRequested += this.OnInsertRequested;
        }

        private void OnInsertRequested(object sender, InsertRequestedEventArgs e)
        {
            // The DataContext must also be an AdvancedReplaceDialogViewModel, or this cast throws.
            var vm = (AdvancedReplaceDialogViewModel)this.DataContext;
            if (e.PropertyName == nameof(vm.Content))
            {
                // if the text box isn't focused then put new text at the end of the word
                if (!this.ContentTextBox.IsFocused)
                {
                    this.ContentTextBox.CaretIndex = this.ContentTextBox.Text.Length;
                }

                // The text is split at the caret so the inserted value goes between the two
                // halves.
                string textBeforeCaret = this.ContentTextBox.Text.Substring(0, this.ContentTextBox.CaretIndex);
                string textAfterCaret = this.ContentTextBox.Text.Substring(this.ContentTextBox.CaretIndex, this.ContentTextBox.Text.Length - this.ContentTextBox.CaretIndex);
                this.ContentTextBox.Text = textBeforeCaret + e.InsertValue + textAfterCaret;

                // Moves the caret past the inserted value. For example, with "abcd", caret 2 and
                // value "XY", the text becomes "abXYcd" and the caret moves to 4.
                this.ContentTextBox.CaretIndex = textBeforeCaret.Length + e.InsertValue.Length;
            }
        }

        private void NumberChecker(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true stops the typed text from reaching the box.
            e.Handled = General.NumberChecker(e.Text);
        }
    }
}
