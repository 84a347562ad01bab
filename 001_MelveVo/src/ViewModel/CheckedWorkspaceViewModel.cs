/*
 * Wraps a workspace view model with a checkbox state so it can appear in a selection list. The
 * wrapped item is fixed at construction and may not be null. IsChecked raises a change
 * notification only when its value actually changes.
 */
using System;
using GalaSoft.MvvmLight;

namespace MelveVo.ViewModel
{
    public class CheckedWorkspaceViewModel : ViewModelBase
    {
        private bool _isChecked;
        private WorkspaceViewModel _item;

        public CheckedWorkspaceViewModel(WorkspaceViewModel item)
        {
            if (item == null) throw new ArgumentNullException("item");

            _item = item;
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    RaisePropertyChanged(() => IsChecked);
                }
            }
        }
        public WorkspaceViewModel Item
        {
            get
            {
                return _item;
            }
        }
    }
}
