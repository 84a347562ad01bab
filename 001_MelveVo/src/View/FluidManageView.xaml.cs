using System.Windows;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for FluidManageView.xaml
    /// </summary>
    public partial class FluidManageView : Window
    {
        public FluidManageView()
        {
            InitializeComponent();
        }
    }
}
