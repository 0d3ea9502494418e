namespace TagAccess.Views
{
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for DataWedgeDebugView.xaml.
    /// </summary>
    public partial class DataWedgeDebugView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataWedgeDebugView"/> class.
        /// </summary>
        public DataWedgeDebugView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Puts typed text at the caret itself. With "ABCD" and the caret at 2, typing "x" gives
        /// "ABxCD" with the caret at 3.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {// Get the text before the caret
            string textBeforeCaret = this.dataWedgePreview.Text.Substring(0, this.dataWedgePreview.CaretIndex);

            // Get the text after the caret
            string textAfterCaret = this.dataWedgePreview.Text.Substring(this.dataWedgePreview.CaretIndex, this.dataWedgePreview.Text.Length - this.dataWedgePreview.CaretIndex);

            this.dataWedgePreview.Text = textBeforeCaret + e.Text + textAfterCaret;

            this.dataWedgePreview.CaretIndex = textBeforeCaret.Length + e.Text.Length;

            // Stops the TextBox from also inserting the text, which would add it twice.
            e.Handled = true;
        }
    }
}
