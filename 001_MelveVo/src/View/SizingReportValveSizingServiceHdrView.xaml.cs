/*
 * Code-behind for a report header control that only loads its markup, where layout and bindings
 * are declared.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for SizingReportValveSizingServiceHdrView.xaml
    /// </summary>
    public partial class SizingReportValveSizingServiceHdrView : UserControl
    {
        public SizingReportValveSizingServiceHdrView()
        {
            this.InitializeComponent();
        }
    }
}
