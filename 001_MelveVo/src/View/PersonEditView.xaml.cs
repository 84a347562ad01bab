using System.Windows;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for PersonEditView.xaml
    /// </summary>
    public partial class PersonEditView : Window
    {
        public PersonEditView()
        {
            InitializeComponent();
            Loaded += (sender, e) => FirstNameTextBox.Focus();
        }

        /// <summary>
        /// Closes with DialogResult true only for a person without errors; otherwise they are shown
        /// and the dialog stays open.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            var error = ((PersonViewModel)DataContext).Error;
            if (error != null)
            {
                MessageBox.Show(this, error, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            DialogResult = true;
        }
    }
}
