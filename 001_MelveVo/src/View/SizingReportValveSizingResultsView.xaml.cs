using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for SizingReportValveSizingResultsView.xaml
    /// </summary>
    public partial class SizingReportValveSizingResultsView : UserControl
    {
        /// <summary>
        /// Loads the markup, which declares the result rows of one case.
        /// </summary>
        public SizingReportValveSizingResultsView()
        {
            this.InitializeComponent();
        }
    }
}
