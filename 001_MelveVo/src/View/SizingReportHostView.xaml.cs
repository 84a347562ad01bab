/*
 * Window that hosts a sizing report control and prints it when the window is double-clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents.Serialization;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for SizingReportHostView.xaml
    /// </summary>
    public partial class SizingReportHostView : Window
    {
        public SizingReportHostView()
        {
            InitializeComponent();
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Nothing guards against repeats, so each double-click starts another print.
            ReportControl.Print();
        }
    }
}
