using System.Windows;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for CvChartHostView.xaml
    /// </summary>
    public partial class CvChartHostView : Window
    {
        public CvChartHostView()
        {
            InitializeComponent();
        }
    }
}
