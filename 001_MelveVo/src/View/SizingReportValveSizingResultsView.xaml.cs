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
        /// Loads the markup, which declares only an empty Grid for the results.
        /// </summary>
        public SizingReportValveSizingResultsView()
        {
            this.InitializeComponent();
        }
    }
}
