/*
 * Code-behind for a modal settings dialog. OK runs the view model's SaveCommand only when it can
 * execute; otherwise it shows the view model's Error text and leaves the dialog open. Cancel
 * closes the dialog with a false result. The language group box is hidden from the start, and
 * pressing Return in a wired control moves focus onward.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : Window
    {
        public SettingsView()
        {
            InitializeComponent();
            LanguageGroupBox.Visibility = System.Windows.Visibility.Collapsed;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The settings are saved only when valid; otherwise the errors are shown and the
            // dialog stays open.
            var vm = (SettingsViewModel)DataContext;
            var saveCommand = vm.SaveCommand();
            if (!saveCommand.CanExecute(null))
            {
                MessageBox.Show(this, vm.Error, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            saveCommand.Execute(null);
            // Setting DialogResult on a window shown with ShowDialog closes it and returns true to
            // the caller.
            this.DialogResult = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult closes the dialog without running SaveCommand.
            this.DialogResult = false;
        }

        private void MoveForwardOnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ((Control) sender).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                e.Handled = true;
            }
            
        }
    }
}
