/*
 * Keeps the view model's validity flag and error list in step with the control's validation state,
 * and lets Left and Right arrows move focus from an edit box in one sizing case to the matching
 * edit box in the neighbouring case.
 */
using System.Windows.Input;
using MelveVo.ViewModel;

namespace MelveVo.View
{
    using System.Windows;
    using System.Windows.Controls;
    /// <summary>
    /// Interaction logic for ValveSizingView.xaml
    /// </summary>
    public partial class ValveSizingView : UserControl
    {
        public ValveSizingView()
        {
            InitializeComponent();
            // The callback writes the reported state only when DataContext is a
            // ValveSizingViewModel; any other context leaves it unrecorded.
            new ValidationErrorCollector(this, (isValid, errors) =>
            {
                var vm = DataContext as ValveSizingViewModel;
                if (vm == null)
                    return;
                vm.IsValid = isValid;
                vm.ValidationErrors = errors;
            });
        }

        /// <summary>
        /// Selecting the item whenever something inside it takes focus keeps SelectedIndex on the
        /// focused case, which the arrow handler uses as its starting point.
        /// </summary>
        private void SizingCaseItem_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }

        private void SizingCasesListBox_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Right || e.Key == Key.Left)
            {
                try
                {
                    TextBox keyboard = Keyboard.FocusedElement as TextBox;
                    if (keyboard == null)
                        return;

                    var faa = keyboard.SelectionStart == 0 && keyboard.SelectionLength == keyboard.Text.Length;
                    var fss = keyboard.SelectionStart == 0 && keyboard.SelectionLength == 0;
                    var fse = keyboard.SelectionStart == keyboard.Text.Length && keyboard.SelectionLength == 0;
                    // Jumping happens with all text selected (either arrow), the caret at the
                    // start with Left, or the caret at the end with Right; otherwise the arrow
                    // moves the caret as usual.
                    if (!faa)
                    {
                        if (!fss || e.Key != Key.Left)
                        {
                            if (!fse || e.Key != Key.Right)
                            {
                                return;
                            }
                        }
                    }

                    var index = this.SizingCasesListBox.SelectedIndex + ((e.Key == Key.Right) ? 1 : -1);

                    // Clamped to the list bounds, so Left on the first case gives -1, then 0,
                    // which equals SelectedIndex and stops.
                    index = System.Math.Max(System.Math.Min(index, this.SizingCasesListBox.Items.Count - 1), 0);
                    if (index == this.SizingCasesListBox.SelectedIndex)
                        return;

                    var label = keyboard.FindVisualParent<Label>();

                    if (label == null)
                        return;

                    var container =
                        (ListBoxItem)this.SizingCasesListBox.ItemContainerGenerator.ContainerFromItem(
                            this.SizingCasesListBox.Items[index]);

                    // The Label with the same Name in the target item finds the matching field
                    // there.
                    var labelx = container.FindVisualChild<Label>(label.Name);
                    var editBox = labelx.FindVisualChild<TextBox>("editTextBox");

                    Keyboard.Focus(editBox);
                    // Marking the key handled stops the arrow from also moving the caret in the
                    // new box.
                    e.Handled = true;
                }
                catch
                {
                }
            }
        }
    }
}
