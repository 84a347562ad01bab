/*
 * Code-behind for a print view whose list box toggles the selected item's check state when Space
 * is pressed.
 */
using System.Windows.Controls;
using System.Windows.Input;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for ProjectPrintView.xaml
    /// </summary>
    public partial class ProjectPrintView : UserControl
    {
        public ProjectPrintView()
        {
            InitializeComponent();
        }

        private void PrintablesListBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                var itemChecked = PrintablesListBox.SelectedItem as CheckedWorkspaceViewModel;
                // If nothing is selected, or the item is not a CheckedWorkspaceViewModel, the key
                // passes through unchanged.
                if (itemChecked == null) return;
                itemChecked.IsChecked = !itemChecked.IsChecked;
                // Marking the preview event handled keeps the list box's own Space handling from
                // running after the toggle.
                e.Handled = true;
            }
        }
    }
}
