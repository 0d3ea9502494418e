/*
 * Filters typed text in the stream-to-TCP view through a shared checker.
 */
namespace TagAccess.Views {
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using TagAccess.Utilities;

    public partial class StreamToTCPView : UserControl {
        public StreamToTCPView() {
            InitializeComponent();
        }

        private void NumberChecker(object sender, TextCompositionEventArgs e) {
            // A true result marks the input handled, which discards that text.
            e.Handled = General.NumberChecker(e.Text);
        }
    }
}
