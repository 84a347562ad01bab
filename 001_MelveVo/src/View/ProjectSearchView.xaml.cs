using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for ProjectSearchView.xaml
    /// </summary>
    public partial class ProjectSearchView : Window
    {
        public ProjectSearchView()
        {
            InitializeComponent();
            Loaded += (sender, e) => SearchAllTextBox.Focus();
        }

        /// <summary>
        /// Keeps the view model's SelectedProjects the same as the rows selected in the list.
        /// </summary>
        private void ResultsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var vm = (ProjectSearchViewModel)DataContext;
            foreach (ProjectSearchResult removed in e.RemovedItems)
                vm.SelectedProjects.Remove(removed);
            foreach (ProjectSearchResult added in e.AddedItems)
                vm.SelectedProjects.Add(added);
            OpenButton.IsEnabled = vm.SelectedProjects.Count > 0;
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void ResultsListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (ResultsListView.SelectedItem != null)
                DialogResult = true;
        }
    }
}
