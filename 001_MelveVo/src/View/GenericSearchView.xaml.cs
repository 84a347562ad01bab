using System.Windows;
using System.Windows.Input;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for GenericSearchView.xaml: the search window of people and companies.
    /// In select mode, Select (or a double-click on a result) closes it with DialogResult true.
    /// </summary>
    public partial class GenericSearchView : Window
    {
        public GenericSearchView()
        {
            InitializeComponent();
            Loaded += (sender, e) => SearchTextBox.Focus();
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ResultsListBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ResultsListBox.SelectedItem != null && SelectButton.Visibility == Visibility.Visible)
                DialogResult = true;
        }
    }
}
