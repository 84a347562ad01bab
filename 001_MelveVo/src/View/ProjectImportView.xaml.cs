/*
 * Code-behind for an import window that keeps its log text box scrolled to the newest text and
 * refuses to close while an import is running, which is taken to be when the start button is
 * collapsed and the finished box is unchecked.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for ProjectImportView.xaml
    /// </summary>
    public partial class ProjectImportView : Window
    {

        public ProjectImportView()
        {
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            textBox.ScrollToEnd();
        }

        public bool IsWindowClosing { get; set; }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!ImportFinishedCheckBox.IsChecked.Value && StartImportButton.Visibility == Visibility.Collapsed)
                e.Cancel = true;

            if(!e.Cancel)
            {
                // This is set before CloseCommand executes, so anything reading IsWindowClosing
                // during that command already sees true.
                IsWindowClosing = true;
                ((WorkspaceViewModel)DataContext).CloseCommand.Execute(null);
            }
        }
    }
}
