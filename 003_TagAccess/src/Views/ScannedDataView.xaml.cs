/*
 * Code-behind for the scanned data grid that copies the first selected cell's value as text on
 * Ctrl+C and stores the clicked cell's value in a static field on ScannedDataViewModel. Both
 * handlers read the value by reflection from the row property named by the column's
 * SortMemberPath.
 */
using System.Windows.Input;
using System.Windows.Controls;
using TagAccess.ViewModels;
using System.Linq;
using System.Windows;
using System.Reflection;

namespace TagAccess.Views
{
    public partial class ScannedDataView : UserControl
    {
        public ScannedDataView()
        {
            InitializeComponent();
        }

        private void OnCopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Marking the copy command handled stops its routing; OnDataGridCopyCell supplies the
            // clipboard text.
            e.Handled = true;
        }

        private void OnDataGridCopyCell(object sender, KeyEventArgs e)
        {
            // Bitmask test, so Ctrl+C still matches with Shift or Alt held.
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // With nothing selected this yields a default cell whose Column and Item are null.
                var nCurCell = this.dgTodoItems.SelectedCells.FirstOrDefault();
                if (nCurCell.Column == null || nCurCell.Item == null)
                {
                    return;
                }
                // For example, a column sorted by "Epc" reads the row's Epc property.
                var columnBinding = (nCurCell.Item.GetType().GetProperty(nCurCell.Column.SortMemberPath)).GetValue(nCurCell.Item, null);
                if (columnBinding != null)
                {
                    System.Windows.Clipboard.SetText(columnBinding.ToString());
                }
            }
        }

        private void OnSelectedCellsChanged(object sender, MouseButtonEventArgs e)
        {
            var nCurCell = this.dgTodoItems.SelectedCells.FirstOrDefault();
            if (nCurCell.Column != null)
            {
                var columnBinding = (nCurCell.Item.GetType().GetProperty(nCurCell.Column.SortMemberPath)).GetValue(nCurCell.Item, null);
                if (columnBinding != null)
                {
                    // Null values are skipped, so the field keeps the previous value.
                    ScannedDataViewModel.SelectedCellValue = columnBinding;
                }
            }
        }
    }
}
