using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace TagAccess.UI
{
    /// <summary>
    /// Attached to a Selector (the home view's category tabs): hands the SelectionChanged event
    /// args to the command, which is what CategoryCommand takes as its parameter.
    /// </summary>
    public static class SelectionChangedCommand
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(SelectionChangedCommand), new PropertyMetadata(null, OnCommandChanged));

        public static ICommand GetCommand(DependencyObject target) => (ICommand)target.GetValue(CommandProperty);

        public static void SetCommand(DependencyObject target, ICommand value) => target.SetValue(CommandProperty, value);

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Selector selector = (Selector)d;
            selector.SelectionChanged -= OnSelectionChanged;
            if (e.NewValue != null)
            {
                selector.SelectionChanged += OnSelectionChanged;
            }
        }

        private static void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles: a list inside the selector raises it too, and only the
            // selector's own change carries its items.
            if (e.OriginalSource != sender)
            {
                return;
            }
            ICommand command = GetCommand((DependencyObject)sender);
            if (command != null && command.CanExecute(e))
            {
                command.Execute(e);
            }
        }
    }
}
