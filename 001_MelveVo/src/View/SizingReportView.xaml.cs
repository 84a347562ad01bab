using System.Windows.Controls;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for SizingReportView.xaml
    /// </summary>
    public partial class SizingReportView : UserControl
    {
        public SizingReportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Prints this page of the report on the printer the user picks.
        /// </summary>
        public void Print()
        {
            var dlg = new PrintDialog();
            if (dlg.ShowDialog() == true)
                dlg.PrintVisual(this, "MelveVo - Sizing Report");
        }
    }
}
