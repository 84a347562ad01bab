using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;

namespace MelveVo.ViewModel
{
    /// <summary>
    /// Base of the view models shown as workspaces. CloseCommand raises RequestClose; whoever shows
    /// the workspace listens and removes or closes it.
    /// </summary>
    public abstract class WorkspaceViewModel : ViewModelBase
    {
        private RelayCommand _closeCommand;

        public virtual string DisplayName { get; protected set; }

        public RelayCommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(OnRequestClose)); }
        }

        public event EventHandler RequestClose;

        private void OnRequestClose()
        {
            var handler = RequestClose;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
