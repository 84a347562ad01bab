using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using QuaraRen.Data.Domain;


namespace MelveVo.ViewModel {
    /// <summary>
    /// Root view-model that is tied to the main window.
    /// </summary>
    public class MainWindowViewModel : WorkspaceViewModel {
        private QuaraRen.Data.Domain.Project _project;
        private QuaraRen.Data.Domain.VelbevoEntities _context;
        private bool _isStartupWindow = false;
        private ProjectViewModel _projectVM;
        private WorkspaceViewModel[] _sortedWorkspaces;
        private RelayCommand<System.ComponentModel.CancelEventArgs> _windowClosingCommand;
        private ProjectPrintViewModel _printVM;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="project">Project to load.</param>
        /// <param name="context">Database context repository from which <paramref name="project"/> was loaded.</param>
        public MainWindowViewModel(
            QuaraRen.Data.Domain.Project project, QuaraRen.Data.Domain.VelbevoEntities context
            ) {
            if (project == null)
                throw new ArgumentNullException("project");
            if (context == null)
                throw new ArgumentNullException("context");
            _project = project;
            _context = context;
            _Init();
        }

        /// <summary>
        /// Does initialization of view-model. (Moved into its own method mainly
        /// so I can put a breakpoint on the executable lines. Lead to lots of confusion if I
        /// put a breakpoint on the constructor itself because VS seems to ignore the breakpoint!
        /// </summary>
        private void _Init() {
            try {
                // Any failure here is rethrown with the project-tracking message and the original
                // as InnerException.
                _context.Entry<Project>(_project);
            } catch (Exception ex) {
                throw new Exception("Project must be tracked by DBContext!", ex);
            }
            _projectVM = new ProjectViewModel(_project, _context);
            _projectVM.PropertyChanged += this.OnProjectPropertyChanged;
            _projectVM.Workspaces.CollectionChanged += this.OnProjectWorkspacesChanged;
            // Workspaces present before the CollectionChanged subscription get their handler here;
            // later ones get it in OnProjectWorkspacesChanged.
            foreach (WorkspaceViewModel w in _projectVM.Workspaces)
                w.PropertyChanged += this.OnWorkspacePropertyChanged;
            // The first workspace in name order starts selected; with no workspaces
            // SortedWorkspaces[0] would throw, hence the check.
            if (_projectVM.Workspaces.Count > 0)
                _projectVM.SelectedWorkspace = this.SortedWorkspaces[0];
            _printVM = new ProjectPrintViewModel(_projectVM, _context);
        }

        /// <summary>
        /// True if this is the <see cref="MainWindowViewModel"/> instance created at startup that shows either the
        /// recent file selector or the new file editor, and a "welcome screen" to the right.
        /// </summary>
        public bool IsStartupWindow {
            get { return _isStartupWindow; }
            set {
                if (_isStartupWindow != value) {
                    _isStartupWindow = value;
                    RaisePropertyChanged(() => IsStartupWindow);
                }
            }
        }

        public override string DisplayName {
            get {
                // The title stands alone when the project has no display name; otherwise the
                // project name follows a dash.
                return "MelveVo®" + (_projectVM.DisplayName != null ? " - " + _projectVM.DisplayName : "");
            }
            protected set {
                // The title is always derived from the project and cannot be set.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Attached to the window's Closing event to prompt user to save if there are changes and check for model errors.
        /// </summary>
        public RelayCommand<System.ComponentModel.CancelEventArgs> WindowClosingCommand {
            get {
                if (_windowClosingCommand == null) {
                    _windowClosingCommand = new RelayCommand<CancelEventArgs>(e => {
                        // A false from PromptClose cancels the close and leaves the background
                        // calculations running.
                        e.Cancel = !this.PromptClose();
                        if (!e.Cancel) {
                            // Stop the background calculations of the valve sizing workspaces before the window closes.
                            foreach (var swv in this.SortedWorkspaces.OfType<ValveSizingViewModel>()) {
                                swv.DisableCalculations();
                            }
                        }
                    });
                }
                return _windowClosingCommand;
            }
        }

        public bool PromptClose() {
            if (_projectVM.HasChanges) {
                // Cancel is the default button, and a false return keeps the window open.
                switch (MessageBox.Show(
                    String.Format("Project {0} has changes. Do you want to save it before closing?", _projectVM.DisplayName),
                    "Confirm", MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel
                    )) {
                    case MessageBoxResult.Yes:
                        // ValidationErrors is checked first; the model's own Error is consulted
                        // only when it is null.
                        var err = _projectVM.ValidationErrors ?? _projectVM.Model.Error;
                        if (err != null) {
                            MessageBox.Show(
                                String.Format("Can't save project until you correct all input errors.\n\n{0}", err),
                                "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation
                            );
                            return false;
                        } else
                            return _projectVM.Save();
                    case MessageBoxResult.No:
                        return true;
                    case MessageBoxResult.Cancel:
                        return false;
                    default:
                        break;
                }
            }
            // Without changes the window closes with no prompt.
            return true;
        }

        public ProjectViewModel Project {
            get { return _projectVM; }
        }

        private void OnProjectPropertyChanged(object sender, PropertyChangedEventArgs e) {
            // The window title derives from the project name, so that change is passed on as a
            // title change.
            if (e.PropertyName == ProjectViewModel.GetPropertyName(() => _projectVM.DisplayName))
                RaisePropertyChanged(() => this.DisplayName);
        }

        private void OnProjectWorkspacesChanged(object sender, NotifyCollectionChangedEventArgs e) {
            // Handlers are added for new workspaces and removed from old ones, so removed
            // workspaces no longer reach this model.
            if (e.NewItems != null)
                if (e.NewItems.Count > 0)
                    foreach (WorkspaceViewModel w in e.NewItems)
                        w.PropertyChanged += this.OnWorkspacePropertyChanged;
            if (e.OldItems != null)
                if (e.OldItems.Count > 0)
                    foreach (WorkspaceViewModel w in e.OldItems)
                        w.PropertyChanged -= this.OnWorkspacePropertyChanged;
            // Any change to the collection drops the cached order; it is rebuilt on the next read.
            _sortedWorkspaces = null;
            RaisePropertyChanged(() => this.SortedWorkspaces);
        }

        private void OnWorkspacePropertyChanged(object sender, PropertyChangedEventArgs e) {
            // Only a name change can move a workspace in the sorted order.
            if (sender is WorkspaceViewModel && e.PropertyName == WorkspaceViewModel.GetPropertyName(() => ((WorkspaceViewModel)sender).DisplayName)) {
                _sortedWorkspaces = null;
                RaisePropertyChanged(() => SortedWorkspaces);
            }
        }

        /// <summary>
        /// Workspaces of this sizing project sorted alphabetically.
        /// </summary>
        public WorkspaceViewModel[] SortedWorkspaces {
            get {
                if (_sortedWorkspaces == null) {
                    // A snapshot sorted case-insensitively with trailing '*' ignored, so "Valve
                    // B*" sorts as "valve b"; a null name sorts as empty, ahead of all others, and
                    // ties keep collection order because OrderBy is stable.
                    _sortedWorkspaces = _projectVM.Workspaces
                        .ToList()
                        .OrderBy(w => (w.DisplayName ?? "").ToLower().TrimEnd('*'))
                        .Cast<WorkspaceViewModel>()
                        .ToArray()
                        ;
                }

                return _sortedWorkspaces;
            }
        }

        public ProjectPrintViewModel ProjectPrint {
            get { return _printVM; }
        }
    }
}
