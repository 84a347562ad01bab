/*
 * Code-behind for a fluid input control: after loading its markup, it passes each validity flag
 * and error set from a ValidationErrorCollector onto its FluidViewModel data context.
 */
using System.Windows.Media.Animation;
using System.Windows.Controls;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    /// <summary>
    /// Interaction logic for FluidView.xaml
    /// </summary>
    public partial class FluidView : UserControl
    {
        public FluidView()
        {
            InitializeComponent();
            new ValidationErrorCollector(this, (isValid, errors) =>
            {
                // Results are dropped whenever the data context is not a FluidViewModel, for
                // example before one is assigned.
                var vm = DataContext as FluidViewModel;
                if (vm == null)
                    return;
                vm.IsValid = isValid;
                vm.ValidationErrors = errors;
            });
        }
    }
}
