/*
 * Dialog that shows a 16-row, five-column grid matching the label sheet so the user can pick a
 * slot. Each cell selection change records the zero-based row and column, and Offset turns them
 * into a linear slot number.
 */
using System.Windows;
using System.Windows.Controls;

namespace BelteLor
{
    public class Dummy
    {
        public int a;
        public int b;
        public int c;
        public int d;
        public int e;
    }
    public partial class LabelEmptySlotSelection : Window
    {
        int _selectedColumn;
        int _selectedRow;

        public LabelEmptySlotSelection()
        {
            InitializeComponent();
            for (var i = 0; i < 16; i++)
            {
                DataGrid.Items.Add(new Dummy { a = 0, b = 1, c = 2, d = 3, e= 4 });
            }
        }
        public void GetSelectedCell(out int row, out int column)
        {
            row = _selectedRow;
            column = _selectedColumn;
        }

        /// <summary>
        /// For example, row 2 and column 3 give 3 + 10 − 1 = 12.
        /// </summary>
        public int Offset => _selectedColumn + _selectedRow * 5 - 1;

        private void btn_yes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void btn_no_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void dataGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            if (DataGrid.SelectedCells.Count == 0)
                return;
            var selectedCell = DataGrid.SelectedCells[0];
            // DisplayIndex is the column's current on-screen position, not its declared order.
            _selectedColumn = selectedCell.Column.DisplayIndex;
            // The row comes from the grid's current item, and each Dummy is a separate object, so
            // IndexOf finds that row.
            _selectedRow = DataGrid.Items.IndexOf(DataGrid.CurrentItem);

        }
    }
}
