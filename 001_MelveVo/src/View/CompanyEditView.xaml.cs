using System.Windows;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for CompanyEditView.xaml
    /// </summary>
    public partial class CompanyEditView : Window
    {
        public CompanyEditView()
        {
            InitializeComponent();
            Loaded += (sender, e) => NameTextBox.Focus();
        }

        /// <summary>
        /// Closes with DialogResult true only for a company without errors; otherwise they are
        /// shown and the dialog stays open.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            var error = ((CompanyViewModel)DataContext).Error;
            if (error != null)
            {
                MessageBox.Show(this, error, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            DialogResult = true;
        }
    }
}
