/*
 * Extends Label with a ContentChanged event: the static constructor registers a change callback on
 * Content for this type, and the callback passes the old and new values to handlers added through
 * the event's accessors.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelveVo.Controls
{
    public class LabelExtended : Label
    {
		private DependencyPropertyChangedEventHandler _contentChangedEvent;

		static LabelExtended()
		{
			ContentProperty.OverrideMetadata(typeof(MelveVo.Controls.LabelExtended), new FrameworkPropertyMetadata(OnContentChanged));
		}

		public event DependencyPropertyChangedEventHandler ContentChanged
		{
			add { _contentChangedEvent += value; }
			remove { _contentChangedEvent -= value; }
		}

		private static void OnContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			LabelExtended label = d as LabelExtended;
			// Handlers get the label as sender; with none attached, no arguments are built.
			if (label._contentChangedEvent != null)
			{
				DependencyPropertyChangedEventArgs eUpdated = new DependencyPropertyChangedEventArgs(ContentProperty, e.OldValue, e.NewValue);
				label._contentChangedEvent(label, eUpdated);
			}
		}

    }
}
