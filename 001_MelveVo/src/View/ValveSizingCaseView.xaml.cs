/*
 * Shows one valve sizing case and lets its model name be edited in place. Clicking the label
 * reveals a TextBox, and losing keyboard focus hides it again. Return or Escape leaves the box by
 * moving focus to the label.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace MelveVo.View {
    /// <summary>
    /// Interaction logic for ValveSizingCaseView.xaml
    /// </summary>
    public partial class ValveSizingCaseView : UserControl {
        public ValveSizingCaseView() {
            InitializeComponent();
            // Each field's TextBox is named editTextBox, the name by which ValveSizingView's arrow
            // keys find the same field in the next case; XAML allows a name only once per view.
            foreach (var label in FieldsPanel.Children.OfType<Label>())
                ((FrameworkElement)label.Content).Name = "editTextBox";
        }

        private void ModelNameLabel_MouseUp(object sender, MouseButtonEventArgs e) {
            ModelNameTextBox.Visibility = Visibility.Visible;
            // Focus is deferred to Render priority so the TextBox, just made visible, can be laid
            // out before focus is requested.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Render, (Action)(() => {
                Keyboard.Focus(ModelNameTextBox);
                ModelNameTextBox.SelectAll();
            }));
        }

        private void ModelNameTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) {
            ModelNameTextBox.Visibility = Visibility.Hidden;
        }

        private void ModelNameTextBox_KeyDown(object sender, KeyEventArgs e) {
            if(e.Key == Key.Return) {
                // Leaving the TextBox raises LostKeyboardFocus, which hides it again.
                Keyboard.ClearFocus();
                ModelNameLabel.Focus();
                e.Handled = true;
                return;
            }
            if(e.Key == Key.Escape) {
                var source = (FrameworkElement)e.OriginalSource;
                var b = BindingOperations.GetBindingExpressionBase(source, TextBox.TextProperty);
                if(b != null) {
                    // Reloads the text from the binding source, discarding what was typed. If
                    // there is no binding, Escape is left unhandled and the box stays open.
                    b.UpdateTarget();
                    Keyboard.ClearFocus();
                    ModelNameLabel.Focus();
                    e.Handled = true;
                }
            }
        }

    }
}
