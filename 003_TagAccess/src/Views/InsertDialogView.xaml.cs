/*
 * Code-behind that, once loaded, focuses the index box and subscribes to the DataContext's
 * InsertRequested event. Each request aimed at "Content" splices the supplied value into the
 * content text box at the caret. The finalizer removes that subscription, and typed text is
 * screened by General.NumberChecker.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using TagAccess.UI;
using TagAccess.Utilities;

namespace TagAccess.Views
{
    /// <summary>
    /// InsertDialogView.xaml の相互作用ロジック
    /// </summary>
    public partial class InsertDialogView : UserControl
    {
        private IRequestInsert _requestInsert;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public InsertDialogView()
        {
            InitializeComponent();
        }

        ~InsertDialogView()
        {
            if (_requestInsert != null)
                _requestInsert.InsertRequested -= OnInsertRequested;
        }

        /// <summary>
        /// UserControl Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            IndexTextBox.Focus();
            // DataContext must implement IRequestInsert by the time Loaded fires, or this hard
            // cast throws.
            _requestInsert = (IRequestInsert)DataContext;
            _requestInsert.InsertRequested += OnInsertRequested;
        }

        private void OnInsertRequested(object sender, InsertRequestedEventArgs e)
        {
            if (e.PropertyName == "Content")
            {
                // When the box lacks focus, its caret moves to the end, so the value is appended.
                // For example, Text "ABCD" with caret 2 and value "xy" becomes "ABxyCD" with caret
                // 4.
                if (!ContentTextBox.IsFocused)
                    ContentTextBox.CaretIndex = ContentTextBox.Text.Length;

                string firstPart = ContentTextBox.Text.Substring(0, ContentTextBox.CaretIndex);
                string endPart = ContentTextBox.Text.Substring(ContentTextBox.CaretIndex, ContentTextBox.Text.Length - ContentTextBox.CaretIndex);
                ContentTextBox.Text = firstPart + e.InsertValue + endPart;
                ContentTextBox.CaretIndex = firstPart.Length + e.InsertValue.Length;
            }
        }

        private void NumberChecker(object sender, TextCompositionEventArgs e)
        {
            e.Handled = General.NumberChecker(e.Text);
        }
    }
}
