using System.Windows;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for AgentInfoView.xaml
    /// </summary>
    public partial class AgentInfoView : Window
    {
        public AgentInfoView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Saves the chosen agent as this account's user; the dialog stays open when saving fails.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (((AgentInfoViewModel)DataContext).SaveSelection())
                DialogResult = true;
        }
    }
}
