/*
 * Wraps one context-tracked Project and its VelbevoEntities context for a WPF view, building view
 * models for the customer, contact and agent and one ValveSizingViewModel workspace per valve
 * sizing, and exposing commands to save, submit, select, print, export and edit sizings and their
 * cases. Changes to the model come in through a PropertyObserver and collection-changed handlers
 * that keep Workspaces in step with Project.ValveSizings and set HasChanges, while each sizing
 * view model reports its own HasChanges upward. Save validates the project and its sizings, writes
 * the context to the database and then clears the change flags. Selection goes through
 * SelectedWorkspace, which puts the previous sizing back when it still has errors, and
 * IDataErrorInfo passes the project validator's messages to bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FluentValidation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.View;
using QuaraRen;
using System.ComponentModel;
using QuaraRen.Data.Domain;
using QuaraRen.Data.Domain.Extensions;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Microsoft.Win32;
using QuaraRen.BELLATRO;

namespace MelveVo.ViewModel
{
    /// <summary>
    /// Implements IDataErrorInfo so bindings on this view model show the messages from the
    /// Project's own validator, joined by CRLF, or null when the checked rule set passes.
    /// </summary>
    public class ProjectViewModel : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Shared with every child view model built here; Save, the remove handlers and the add and
        /// duplicate commands all work on this one context.
        /// </summary>
        VelbevoEntities _context;
        Project _project;
        /// <summary>
        /// Held in a field so the handlers registered in the constructor stay attached for as long
        /// as this view model lives.
        /// </summary>
        PropertyObserver<Project> _modelObserver;
        CompanyViewModel _customer;
        RelayCommand _promptCustomer;
        PersonViewModel _contact;
        RelayCommand _promptContact;
        PersonViewModel _agent;
        RelayCommand _promptAgent;
        /// <summary>
        /// Holds one workspace per sizing in _project.ValveSizings; OnValveSizingsChanged adds and
        /// removes entries so the two lists stay matched one to one.
        /// </summary>
        ObservableCollection<ValveSizingViewModel> _workspaces;
        ReadOnlyObservableCollection<ValveSizingViewModel> _workspacesRO;
        RelayCommand<WorkspaceViewModel> _selectWorkspaceCommand;

        RelayCommand _addNewValveSizing;
        /// <summary>
        /// Read by the SaveCommand guard; nothing in this class assigns it apart from the property
        /// setter.
        /// </summary>
        bool _isValid;
        string _validationErrors;
        /// <summary>
        /// Backing field for HasChanges; DisplayName reads it directly to add the trailing
        /// asterisk.
        /// </summary>
        bool _hasChanges;
        RelayCommand _saveCommand;
        RelayCommand _submitForQuoteCommand;
        RelayCommand _printSizingCommand;
        RelayCommand _duplicateSizingCommand;
        RelayCommand _removeSizingCommand;
        RelayCommand _showCvChartCommand;
        RelayCommand _printCvChartCommand;
        RelayCommand _exportCvChartCommand;
        RelayCommand _copyCvChartCommand;
        RelayCommand _AddNewCaseCommand;
        RelayCommand _duplicateCaseCommand;
        RelayCommand _copyCaseToClipboardCommand;
        RelayCommand _removeCaseCommand;

        /// <summary>
        /// The workspace the user picked; SelectedWorkspace may put back the previous value when
        /// that sizing fails validation.
        /// </summary>
        WorkspaceViewModel _selectedWorkspace;
        /// <summary>
        /// Follows _selectedWorkspace only once a selection passes the error check, so the shown
        /// workspace does not change to one that gets rejected.
        /// </summary>
        WorkspaceViewModel _workspaceToShow;

        public ProjectViewModel(Project project, VelbevoEntities context)
        {
            // Both arguments are required, because every view model and handler built below reads
            // the project and the context.
            if (project == null)
                throw new ArgumentNullException("project");

            if (context == null)
                throw new ArgumentNullException("context");

            _project = project;
            _context = context;
            // Entry is called only to check that the context accepts the project; its result is
            // not used.
            try
            {
                // NOTE: This line throws if passed an entity that isn't yet initialized -- code that follows doesn't get executed!
                _context.Entry(_project);
            }
            catch (Exception e)
            {
                // Wraps the original exception so callers see one clear precondition failure, with
                // the cause kept as the inner exception.
                throw new Exception("Project must be tracked by DBContext!", e);
            }

            // Create viewmodels for main project (for each selectable/changeable item)
            if (_project.Customer != null)
                _customer = new CompanyViewModel(_project.Customer);
            // Each related view model is created only when the matching navigation property is
            // set, so Customer, Contact and Agent stay null for an empty link.
            if (_project.Contact != null)
                _contact = new PersonViewModel(_project.Contact, _context);
            if (_project.Agent != null)
                _agent = new PersonViewModel(_project.Agent, _context);

            // Build all the workspaces (valve Sizings, etc.)
            _workspaces = new ObservableCollection<ValveSizingViewModel>();
            // Hooked before any workspace is added, so each workspace added below also gets its
            // RequestClose handler through OnWorkspacesChanged.
            _workspaces.CollectionChanged += new NotifyCollectionChangedEventHandler(OnWorkspacesChanged);
            _workspacesRO = new ReadOnlyObservableCollection<ValveSizingViewModel>(_workspaces);

            // Add valve sizings
            foreach (var vs in _project.ValveSizings)
            {
                // Builds workspaces directly for the sizings already in the project;
                // OnValveSizingsChanged handles only sizings added after this point.
                var workspace = new ValveSizingViewModel(vs, _context);
                workspace.PropertyChanged += new PropertyChangedEventHandler(OnValveSizingsPropertyChanged);
                Workspaces.Add(workspace);
                // Clears any change flag the new workspace set while it was being built, so a
                // freshly loaded project does not look edited.
                workspace.HasChanges = false;
            }
            // Subscribes after the loop, so the existing sizings are not wrapped a second time by
            // OnValveSizingsChanged.
            _project.ValveSizings.CollectionChanged += new NotifyCollectionChangedEventHandler(OnValveSizingsChanged);

            // Register handlers for changes in underlying model
            _modelObserver = new PropertyObserver<Project>(_project)
                .RegisterHandler(e => e.Name, e => { HasChanges = true; RaisePropertyChanged(() => DisplayName); }) // NOTE: Name appear in titlebar
                .RegisterHandler(e => e.QuoteReference, e => { HasChanges = true; })
                .RegisterHandler(e => e.PIDNumber, e => { HasChanges = true; })
                .RegisterHandler(e => e.Notes, e => { HasChanges = true; })
                .RegisterHandler(e => e.CreatedDate, e => RaisePropertyChanged(() => CreatedDateLocal))
                .RegisterHandler(e => e.CreatedBy, e => RaisePropertyChanged(() => CreatedBy))
                .RegisterHandler(e => e.ModifiedDate, e => RaisePropertyChanged(() => ModifiedDateLocal))
                .RegisterHandler(e => e.ModifiedBy, e => RaisePropertyChanged(() => ModifiedBy));

            // Undoes any HasChanges that a handler or workspace set during construction, so the
            // project opens clean.
            HasChanges = false; // NOTE: This is always last!
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~ProjectViewModel()
        {
            // Detaches the model collection handler when the view model is finalized.
            _project.ValveSizings.CollectionChanged -= new NotifyCollectionChangedEventHandler(OnValveSizingsChanged);
        }

        public Project Model { get { return _project; } }

        /// <summary>
        /// DB context for this project
        /// </summary>
        public VelbevoEntities Context { get { return _context; } }

        /// <summary>
        /// Forwards the model's own error flag, which the SaveCommand guard checks next to IsValid.
        /// </summary>
        public bool HasError { get { return _project.HasError; } }

        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                // Raises PropertyChanged only on a real change, so a repeated assignment of the
                // same value stays silent.
                if (_isValid != value)
                {
                    _isValid = value;
                    RaisePropertyChanged(() => IsValid);
                }
            }
        }

        public string ValidationErrors
        {
            get { return _validationErrors; }
            set
            {
                if (_validationErrors != value)
                {
                    _validationErrors = value;
                    RaisePropertyChanged(() => ValidationErrors);
                }
            }
        }

        public bool HasChanges
        {
            get { return _hasChanges; }
            set
            {
                // Both notifications fire only when the flag flips; DisplayName has to be
                // refreshed as well because its asterisk depends on this value.
                if (value != _hasChanges)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(() => HasChanges);
                    // NOTE: Name appear in titlebar
                    RaisePropertyChanged(() => DisplayName);
                }
            }
        }

        #region Commands

        /// <summary>
        /// Saves the changes to the model; 
        /// this command is only active if there are changes and the model is valid.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                if (_saveCommand == null)
                {
                    // Created once and cached; the guard allows Save only when there are unsaved
                    // changes, IsValid is true and the model reports no error.
                    _saveCommand = new RelayCommand(() => Save(), () => HasChanges && IsValid && !HasError);
                }

                return _saveCommand;
            }
        }
        #endregion

        #region Publics

        /// <summary>
        /// Returns true only when validation passes and SaveChanges completes. Any validation
        /// failure or exception shows a message box and returns false with every change flag left
        /// set, so the user can correct the data and save again.
        /// </summary>
        public bool Save()
        {
            try
            {
                // Get data validators for entire model
                var projectValidator = (Project.Validator)_project.ObjectValidator;
                // Clears the validator's stored results before the targeted check, so the check
                // below validates the values as they are now.
                projectValidator.InvalidateStoredResults();
                // Check all individual properties
                var result = projectValidator
                    .Validate(_project,
                    p => p.Name,
                    p => p.QuoteReference);
                // Only Name and QuoteReference are checked at project level; the first failure
                // lists all of its messages, one per line, and stops the save.
                if (!result.IsValid)
                {
                    MessageBox.Show(string.Join("\r\n", result.Errors.Select(f => f.ErrorMessage).ToArray()));
                    return false;
                }

                // Each sizing is checked for its TagNumber in turn; the first sizing that fails
                // ends the save before anything is written.
                foreach (var vs in _project.ValveSizings)
                {
                    var vsValidator = (ValveSizing.Validator)vs.ObjectValidator;
                    vsValidator.InvalidateStoredResults();
                    // Check all individual properties
                    result = vsValidator
                        .Validate(vs,
                        v => v.TagNumber);
                    if (!result.IsValid)
                    {
                        MessageBox.Show(string.Join("\r\n", result.Errors.Select(f => f.ErrorMessage).ToArray()));
                        return false;
                    }
                }

                // Insert/Update model objects
                _context.ObjectContext.DetectChanges();

                // Save the updated stamp
                _context.SetModificationStamp(null);

                // Submit changes to database
                _context.SaveChanges();

                // Add project to MRU list
                MRUListViewModel.Instance.AddEntry(_project.ProjectID);

            }
            catch (Exception e)
            {
                // The message shows the DisplayName, which includes the asterisk because
                // HasChanges is still set at this point.
                MessageBox.Show(string.Format("There was an error saving '{0}'.{1}", DisplayName, e.Message));
                return false;
            }

            // Clear validation/change flags and block further updates
            HasChanges = false;
            // Clears each workspace's flag as well, so a later edit to any sizing can set the
            // project flag again through OnValveSizingsPropertyChanged.
            foreach (var sizing in _workspaces)
                if (sizing != null) // NOTE: in DEBUG mode, "sizing" sometimes is null...
                    sizing.HasChanges = false;

            return true;
        }
        #endregion

        #region "Data" Properties

        public string DisplayName
        {
            // For example, a project named Pump with unsaved edits shows as "Pump*", and a project
            // with a null name falls back to the localized unnamed text.
            get { return (_project.Name ?? MelveVo.Localization.General.UNNAMED_PROJECT) + (_hasChanges ? "*" : ""); }
            // The title is computed only, so any attempt to set it throws.
            protected set { throw new System.NotSupportedException(); }
        }

        public CompanyViewModel Customer
        {
            get { return _customer; }
            private set
            {
                // Unlike Contact and Agent, this setter writes the foreign key and the navigation
                // property on the model itself, so callers only assign the view model.
                if (_customer != value)
                {
                    _customer = value;
                    // The ID is written before the navigation property; setting the view model to
                    // null clears both.
                    _project.CustomerID = (value != null) ? (int?)_customer.Company.CompanyID : null;
                    _project.Customer = value == null ? null : _customer.Company;
                    RaisePropertyChanged(() => Customer);
                    HasChanges = true;
                }
            }
        }
        public void SetCustomer(Company customer)
        {
            // Compares against the model's current customer, so passing the customer the project
            // already has does not create a new view model and does not set HasChanges.
            if (_project.Customer != customer)
            {
                if (customer == null)
                    Customer = null;
                else
                    Customer = new CompanyViewModel(customer);
            }
        }

        public ICommand PromptCustomerCommand
        {
            get
            {
                if (_promptCustomer == null)
                {
                    // Like every command in this class, it is created on first read and the same
                    // instance is returned afterwards.
                    _promptCustomer = new RelayCommand(() => PromptCustomer());
                }
                return _promptCustomer;
            }
        }
        public void PromptCustomer()
        {
            var dlg = new GenericSearchView();
            // Limits the search to customers and does not let the user change the search type; the
            // dialog can also be used to pick and edit entries.
            var vm = new CompanySearchViewModel(_context)
            {
                SearchType = CompanySearchViewModel.SearchTypes.CustomersOnly,
                AllowChangeSearchType = false,
                SelectMode = true,
                EditMode = true
            };
            dlg.DataContext = vm;
            dlg.ShowDialog();
            // DialogResult is nullable, so only an explicit OK (true) applies the selection;
            // Cancel or closing the dialog leaves the customer as it was.
            if (dlg.DialogResult.HasValue)
            {
                if (dlg.DialogResult.Value)
                    Customer = vm.SelectedSearchResult;
            }
        }

        public PersonViewModel Contact
        {
            get { return _contact; }
            private set
            {
                // This setter changes only the view model and the flag; SetContact and
                // PromptContact write ContactID and Contact on the model themselves.
                if (_contact != value)
                {
                    _contact = value;
                    RaisePropertyChanged(() => Contact);
                    HasChanges = true;
                }
            }
        }
        public void SetContact(Person contact)
        {
            // Don't do anything if it's already set
            if (_project.Contact != contact)
            {
                // Update database
                _project.ContactID = (contact != null) ? (int?)contact.PersonID : null;
                _project.Contact = contact;

                // The model is updated before the view model, so the new PersonViewModel wraps the
                // entity the project already points to.
                if (contact == null)
                    Contact = null;
                else
                    Contact = new PersonViewModel(_project.Contact, _context);
            }
        }

        public ICommand PromptContactCommand
        {
            get
            {
                if (_promptContact == null)
                {
                    _promptContact = new RelayCommand(() => PromptContact());
                }
                return _promptContact;
            }
        }
        /// <summary>
        /// Searches customer-side persons, with the project's customer as the default company for
        /// any person created in the dialog.
        /// </summary>
        public void PromptContact()
        {
            var dlg = new GenericSearchView();
            var vm = new PersonSearchViewModel(_context)
            {
                SearchType = PersonSearchViewModel.SearchTypes.CustomersOnly,
                AllowChangeSearchType = false,
                DefaultCompany = _project.Customer,
                SelectMode = true,
                EditMode = true                
            };
            // Pre-populate with last search used...
            if (Customer != null && !string.IsNullOrWhiteSpace(Customer.Name))
            {
                // Runs a search on the customer's name, then clears the text box, so the dialog
                // opens with that search's results already loaded.
                vm.SearchText = Customer.Name;
                vm.ExecuteSearch();
                vm.SearchText = "";
            }
            dlg.DataContext = vm;
            dlg.ShowDialog();
            if (dlg.DialogResult.HasValue)
            {
                if (dlg.DialogResult.Value)
                {
                    // Assigns the view model first, and then copies its person onto the model's
                    // foreign key and navigation property.
                    Contact = vm.SelectedSearchResult;
                    _project.ContactID = _contact.Person.PersonID;
                    _project.Contact = _contact.Person;
                    // Fills in a missing customer from the chosen contact's company; if that
                    // company is null, SetCustomer finds nothing to change and the customer stays
                    // empty.
                    if (_project.Customer == null)
                        SetCustomer(_contact.Person.Company);
                }
            }
        }

        public PersonViewModel Agent
        {
            get { return _agent; }
            private set
            {
                if (_agent != value)
                {
                    // As with Contact, only the view model and HasChanges change here; callers
                    // write AgentID and Agent to the model.
                    _agent = value;
                    RaisePropertyChanged(() => Agent);
                    HasChanges = true;
                }
            }
        }
        /// <summary>
        /// Mirrors SetContact: nothing happens when this person is already the agent, otherwise the
        /// model is updated first and then the view model.
        /// </summary>
        public void SetAgent(Person agent)
        {
            // Don't do anything if it's already set
            if (_project.Agent != agent)
            {
                // Update database
                _project.AgentID = (agent != null) ? (int?)agent.PersonID : null;
                _project.Agent = agent;

                if (agent == null)
                    Agent = null;
                else
                    Agent = new PersonViewModel(_project.Agent, _context);
            }
        }


        public ICommand PromptAgentCommand
        {
            get
            {
                if (_promptAgent == null)
                {
                    _promptAgent = new RelayCommand(() => PromptAgent());
                }
                return _promptAgent;
            }
        }
        public void PromptAgent()
        {
            var dlg = new GenericSearchView();
            // Unlike the contact prompt, this search covers every person type and lets the user
            // change the search type.
            var vm = new PersonSearchViewModel(_context)
            {
                SearchType = PersonSearchViewModel.SearchTypes.All,
                AllowChangeSearchType = true,
                SelectMode = true,
                EditMode = true
            };
            // Throws before the dialog is shown unless Database.DefaultUseLocal is true.
            if (!Database.DefaultUseLocal)
                throw new Exception("Unexpected database location!");
            dlg.DataContext = vm;
            dlg.ShowDialog();
            if (dlg.DialogResult.HasValue)
            {
                if (dlg.DialogResult.Value)
                {
                    // The model fields are copied from _agent after the setter runs, mirroring
                    // PromptContact.
                    Agent = vm.SelectedSearchResult;
                    _project.AgentID = _agent.Person.PersonID;
                    _project.Agent = _agent.Person;
                }
            }
        }

        /// <summary>
        /// Converts the stored timestamps to local time for display and returns null when no date
        /// is recorded.
        /// </summary>
        public DateTime? CreatedDateLocal { get { return (_project.CreatedDate != null) ? (DateTime?)_project.CreatedDate.Value.ToLocalTime() : null; } }
        /// <summary>
        /// Keeps only the text after the last backslash, so a stored "ABC\xyz" shows as "xyz"; a
        /// value with no backslash is returned whole and a null value becomes an empty string.
        /// </summary>
        public string CreatedBy { get { return (_project.CreatedBy != null) ? _project.CreatedBy.Split('\\').Last() : ""; } }
        public DateTime? ModifiedDateLocal { get { return (_project.ModifiedDate != null) ? (DateTime?)_project.ModifiedDate.Value.ToLocalTime() : null; } }
        public string ModifiedBy { get { return (_project.ModifiedBy != null) ? _project.ModifiedBy.Split('\\').Last() : ""; } }

        #endregion

        public RelayCommand SubmitForQuoteCommand
        {
            get
            {
                if (_submitForQuoteCommand == null)
                {
                    // Requires a saved project, so the mail step works from what is in the
                    // database rather than unsaved edits; with pending changes only a warning is
                    // shown.
                    _submitForQuoteCommand = new RelayCommand(() => {
                        if (HasChanges)
                            MessageBox.Show("You must save changes before submitting project for quote! Please save and then try again.", "Must Save", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        else
                            Mail.SendProjectForQuote(this, _context);
                    });
                }

                return _submitForQuoteCommand;
            }
        }

        #region Valve sizings

        /// <summary>
        /// Keeps Workspaces matched to the model's sizing list, handling added and removed items in
        /// one call so that a replace is handled as both.
        /// </summary>
        void OnValveSizingsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if ((e.NewItems != null) && (e.NewItems.Count != 0))
            {
                foreach (ValveSizing newValveSizing in e.NewItems)
                {
                    // A sizing with no project, or one already linked to this project, is
                    // accepted; one linked to a different project throws, which stops the add
                    // inside this handler.
                    if (newValveSizing.Project != null && newValveSizing.Project != _project)
                        throw new Exception("Can't add valve sizing since it already belongs to another project!");

                    var workspace = new ValveSizingViewModel(newValveSizing, _context);
                    workspace.PropertyChanged += new PropertyChangedEventHandler(OnValveSizingsPropertyChanged);
                    // Adding to Workspaces also runs OnWorkspacesChanged, which hooks RequestClose
                    // for the new workspace.
                    Workspaces.Add(workspace);
                    HasChanges = true;

                }
            }

            if ((e.OldItems != null) && (e.OldItems.Count != 0))
            {
                foreach (ValveSizing oldValveSizing in e.OldItems)
                {
                    // Single expects exactly one workspace for the removed sizing and throws if
                    // there is none or more than one.
                    var workspace = Workspaces.Single(w => w.Model == oldValveSizing);
                    // NOTE: Need to disable all the math so we don't get endless property changed notifications coming
                    //   from a VS that we don't want anymore
                    workspace.DisableCalculations();

                    // The sizing is unlinked from the project and removed from the project's list
                    // before the context is touched.
                    oldValveSizing.Project = null;
                    _project.ValveSizings.Remove(oldValveSizing);
                    // Only a sizing the context still tracks locally is removed from the set;
                    // removing an entity from an Entity Framework set marks it for deletion at the
                    // next SaveChanges.
                    if (_context.ValveSizings.Local.Contains(oldValveSizing))
                        _context.ValveSizings.Remove(oldValveSizing);

                    // Unsubscribes before removing the workspace, so the discarded sizing can no
                    // longer set the project's change flag.
                    workspace.PropertyChanged -= new PropertyChangedEventHandler(OnValveSizingsPropertyChanged);
                    Workspaces.Remove(workspace);

                    HasChanges = true;
                }
            }
        }

        /// <summary>
        /// Reacts only to a sizing's HasChanges notification; other property changes on a sizing
        /// are ignored here.
        /// </summary>
        void OnValveSizingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == GetPropertyName(() => ((ValveSizingViewModel)sender).HasChanges))
            {
                // The OR only ever sets the project flag: a sizing going back to false never
                // clears it, and only Save or the constructor clears it.
                HasChanges |= ((ValveSizingViewModel)sender).HasChanges;
            }
        }

        public ICommand AddNewValveSizingCommand
        {
            get
            {
                if (_addNewValveSizing == null)
                {
                    _addNewValveSizing = new RelayCommand(AddNewValveSizing);
                }

                return _addNewValveSizing;
            }
        }
        public void AddNewValveSizing()
        {
            // The new sizing is reached through _workspaces below, which depends on creating it
            // having added it to the project's sizing list and so, through OnValveSizingsChanged,
            // to Workspaces.
            var newValveSizing = ValveSizingViewModel.CreateNewValveSizing(_project, _context);

            // Ensure a unique tag number for new sizing
            newValveSizing.TagNumber = newValveSizing.Project.GetUniqueTagNumber(newValveSizing, "New Valve Sizing");
            // Single throws unless exactly one workspace wraps the new sizing.
            var newWorkspace = _workspaces.Single(vs => vs.Model == newValveSizing);
            newWorkspace.UpdateCasesForFluid();
            // Cleared after the case update, so the untouched new sizing does not count as an edit
            // of its own; the project flag was already set when the sizing was added.
            newWorkspace.HasChanges = false;
            // Goes through the SelectedWorkspace setter, so the previous sizing is checked for
            // errors before the new one is shown.
            SelectedWorkspace = newWorkspace;
        }
        #endregion

        #region valveSizing Commands

        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand PrintSizingCommand
        {
            get
            {
                if (_printSizingCommand == null)
                {
                    _printSizingCommand = new RelayCommand(() =>
                    {
                        // Every sizing command starts with the same guard: no selection, or a
                        // selection that is not a ValveSizingViewModel, does nothing.
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // Prepare the report
                        new SizingReportViewModel(this, vm);

                        // Show the print dialog
                        var dlg = new System.Windows.Controls.PrintDialog();
                        var result = dlg.ShowDialog();
                        // ShowDialog returns a nullable bool; both Cancel (false) and a dialog
                        // closed with no answer (null) stop before printing.
                        if (result == false || result == null)
                            return;
                        
                        // Use paginator object to print multiple pages
                        var paginator = new ProjectPrintViewModel.ProjectPrintPaginator(this, vm, _context, false,
                            new Size(dlg.PrintableAreaWidth, dlg.PrintableAreaHeight));
                        // The paginator is sized to the printer's printable area, and the print
                        // job is named after the project and the sizing's tag number.
                        dlg.PrintDocument(paginator, String.Format("MelveVo - {0} : {1}", _project.Name, vm.Model.TagNumber));
                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return false;
                        return true;
                    });
                }

                return _printSizingCommand;
            }
        }

        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand DuplicateSizingCommand
        {
            get
            {
                if (_duplicateSizingCommand == null)
                {
                    _duplicateSizingCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // The copy is added to the context along with each of its cases, so
                        // SaveChanges inserts them all.
                        var newSizing = vm.Model.Duplicate(true);
                        _context.ValveSizings.Add(newSizing);
                        foreach (var c in newSizing.ValveSizingCases)
                            _context.ValveSizingCases.Add(c);

                        // Like AddNewValveSizing, this depends on the copy already having a
                        // workspace in the project's list; Single throws otherwise.
                        var newWorkspace = _workspaces.Single(vs => vs.Model == newSizing);
                        // Clears the copy's own flag; the project-level flag was already set when
                        // the copy was added.
                        newWorkspace.HasChanges = false;
                        SelectedWorkspace = newWorkspace;
                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return false;
                        return true;
                    });
                }

                return _duplicateSizingCommand;
            }
        }


        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand RemoveSizingCommand
        {
            get
            {
                if (_removeSizingCommand == null)
                {
                    _removeSizingCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // The default answer is No, so pressing Enter does not remove the sizing.
                        if (MessageBox.Show(String.Format("'{0}'\nAre you sure you want to remove this valve sizing?",
                            vm.Model.TagNumber),
                            "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                            return;

                        // Removing from the model's list is enough: OnValveSizingsChanged then
                        // unlinks the sizing, removes it from the context and drops its workspace.
                        _project.ValveSizings.Remove(vm.Model);

                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return false;
                        return true;
                    });
                }

                return _removeSizingCommand;
            }
        }

        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand ShowCvChartCommand
        {
            get
            {
                if (_showCvChartCommand == null)
                {
                    _showCvChartCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // Builds the chart from the sizing and the models of its current sizing
                        // results; a null Spline means no Cv curve could be made for this valve
                        // and trim.
                        var cvChart = new CvChartViewModel(vm.Model, vm.SizingResults.Select(r => r.Model).ToArray(), _context);
                        if (cvChart.Spline == null)
                        {
                            MessageBox.Show("Cv curve is not available for this valve and trim configuration!",
                                "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                        var dlg = new CvChartHostView();
                        dlg.DataContext = cvChart;
                        dlg.ShowDialog();
                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        // Unlike the other sizing commands, the chart commands also need the
                        // sizing to report HasCvChart.
                        return (vm != null && vm.HasCvChart);
                    });
                }

                return _showCvChartCommand;
            }
        }

        public RelayCommand PrintCvChartCommand
        {
            get
            {
                if (_printCvChartCommand == null)
                {
                    _printCvChartCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // Same chart setup and null-Spline check as ShowCvChartCommand, but the
                        // view is printed without being shown.
                        var cvchart = new CvChartViewModel(vm.Model, vm.SizingResults.Select(r => r.Model).ToArray(), _context);
                        if (cvchart.Spline == null)
                        {
                            MessageBox.Show("Cv curve is not available for this valve and trim configuration!",
                                "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                        var cvChartView = new CvChartView();
                        cvChartView.DataContext = cvchart;

                        Printing.PrintDetachedVisual(cvChartView, cvchart.DefaultOutputText,
                            () =>
                            {
                                // This callback runs as part of PrintDetachedVisual, so the chart
                                // items are prepared before the visual is printed.
                                cvChartView.PrepareItemsForPrint();
                            });
                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        return (vm != null && vm.HasCvChart);
                    });
                }

                return _printCvChartCommand;
            }
        }

        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand ExportCvChartCommand
        {
            get
            {
                if (_exportCvChartCommand == null)
                {
                    _exportCvChartCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        var cvchart = new CvChartViewModel(vm.Model, vm.SizingResults.Select(r => r.Model).ToArray(), _context);
                        if (cvchart.Spline == null)
                        {
                            MessageBox.Show("Cv curve is not available for this valve and trim configuration!",
                                "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                        var cvChartView = new CvChartView();
                        cvChartView.DataContext = cvchart;

                        var sfd = new SaveFileDialog();
                        // The suggested file name is the chart's default text plus ".pdf", passed
                        // through SanitizeFileName.
                        sfd.FileName = Extensions.SanitizeFileName(cvchart.DefaultOutputText + ".pdf");
                        sfd.Filter = "PDF Document (*.pdf)|*.pdf";
                        if (sfd.ShowDialog() == true)
                        {
                            try
                            {
                                // Get in *.xps format
                                var preWork = new Action(cvChartView.PrepareItemsForPrint);
                                // Renders the unshown chart view to an XPS stream on an 8.5 by 11
                                // page, running PrepareItemsForPrint as the preparation step.
                                var xpsStream = Printing.DetachedVisualToXps(cvChartView, 8.5, 11, preWork);

                                // Convert to pdf
                                var xpsDocument = PdfSharp.Xps.XpsModel.XpsDocument.Open(xpsStream);
                                // Any failure while rendering or converting shows its message and
                                // returns before the viewer is opened, so a failed export opens
                                // nothing.
                                PdfSharp.Xps.XpsConverter.Convert(xpsDocument, sfd.FileName, 0);
                            }
                            catch (Exception exc)
                            {
                                MessageBox.Show("Got error while exporting!\n\n" + exc.Message,
                                    "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                                return;
                            }
                            // Try to spawn a viewer for the user to look at PDF.
                            try
                            {
                                // Opens the PDF with the system's default program for the file
                                // type.
                                System.Diagnostics.Process.Start(sfd.FileName);
                            }
                            catch (Exception)
                            {
                                // If no program opens the file, Explorer is started with the file
                                // selected instead; a failure there is ignored, because the export
                                // itself has already succeeded.
                                try
                                {
                                    // Abracadabra... launch file explorer and select the pdf instead...
                                    System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + sfd.FileName + "\"");
                                }
                                catch { }
                            }
                        }

                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        return (vm != null && vm.HasCvChart);
                    });
                }

                return _exportCvChartCommand;
            }
        }

        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand CopyCvChartCommand
        {
            get
            {
                if (_copyCvChartCommand == null)
                {
                    _copyCvChartCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        var cvchart = new CvChartViewModel(vm.Model, vm.SizingResults.Select(r => r.Model).ToArray(), _context);
                        if (cvchart.Spline == null)
                        {
                            MessageBox.Show("Cv curve is not available for this valve and trim configuration!",
                                "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            return;
                        }
                        var chartView = new CvChartView();
                        chartView.DataContext = cvchart;

                        // The chart is copied to the clipboard at a fixed 800 by 600 size.
                        chartView.CopyToClipboard(800, 600);
                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        return (vm != null && vm.HasCvChart);
                    });
                }

                return _copyCvChartCommand;
            }
        }
        #endregion
        #region Sizing case commands
        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand AddNewCaseCommand
        {
            get
            {
                if (_AddNewCaseCommand == null)
                {
                    _AddNewCaseCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // The new index is one past the largest existing index, so for cases with
                        // indexes 0, 1 and 4 it is 5; a sizing with no cases starts at 0.
                        var newSizingCase = new ValveSizingCase()
                        {
                            Index = vm.SizingCases.Count > 0 ? vm.SizingCases.Max(sc => sc.Model.Index) + 1 : 0,
                            Name = ValveSizingViewModel.GetNewUniqueCaseName(vm.Model, null, QuaraRen.Strings.General.NEW_CASE_NAME),
                            ValveSizing = vm.Model,
                            ValveSizingID = vm.Model.ValveSizingID
                        };
                        // The case is attached to the sizing's collection and to the context, so
                        // it shows in the workspace and is inserted on the next save.
                        vm.Model.ValveSizingCases.Add(newSizingCase);
                        _context.ValveSizingCases.Add(newSizingCase);
                    },
                    () =>
                    {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return false;
                        return true;
                    });
                }

                return _AddNewCaseCommand;
            }
        }

        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand DuplicateCaseCommand
        {
            get
            {
                if (_duplicateCaseCommand == null)
                {
                    _duplicateCaseCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // CanExecute holds only while the last selected case is one of the sizing's.
                        var origSC = vm.LastSelectedSizingCase.Model;
                        // Copies the selected case's fields into a new entity; the ID, index and
                        // name are replaced before the copy goes into any collection.
                        var newSizingCase = QuaraRen.Database.ShallowCopyEntity(origSC);
                        // The ID is -1 while the copy is added to the sizing's collection and to
                        // the context, and is set to 0 once both adds are done; keep that order
                        // when changing these lines.
                        newSizingCase.ValveSizingCaseID = -1;
                        newSizingCase.Index = vm.SizingCases.Max(c => c.Model.Index) + 1;
                        // Starts from the original case's name and asks the sizing for a variant
                        // that no other case uses.
                        newSizingCase.Name = ValveSizingViewModel.GetNewUniqueCaseName(vm.Model, newSizingCase, origSC.Name);
                        vm.Model.ValveSizingCases.Add(newSizingCase);
                        _context.ValveSizingCases.Add(newSizingCase);
                        newSizingCase.ValveSizingCaseID = 0;
                    }, () => HasCaseToActOn);
                }

                return _duplicateCaseCommand;
            }
        }

        public RelayCommand CopyCaseToClipboardCommand
        {
            get
            {
                if (_copyCaseToClipboardCommand == null)
                {
                    _copyCaseToClipboardCommand = new RelayCommand(() => {
                        MessageBox.Show("Not yet implemented!", "Sorry", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    },
                    () => {
                        if (_selectedWorkspace == null)
                            return false;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return false;
                        return vm.IsSizingCaseSelected;
                    });
                }

                return _copyCaseToClipboardCommand;
            }
        }

        /// <summary>
        /// NOTE: When using this be SURE to set:
        ///   CanExecute="{Binding Path=IsSelected, RelativeSource={RelativeSource FindAncestor, AncestorType=TreeViewItem}}"
        /// </summary>
        public RelayCommand RemoveCaseCommand
        {
            get
            {
                if (_removeCaseCommand == null)
                {
                    _removeCaseCommand = new RelayCommand(() =>
                    {
                        if (_selectedWorkspace == null)
                            return;
                        var vm = _selectedWorkspace as ValveSizingViewModel;
                        if (vm == null)
                            return;

                        // The CanExecute guard makes sure the last selected case belongs to the
                        // selected sizing before this runs.
                        var selectedSizingCase = vm.LastSelectedSizingCase.Model;
                        if (MessageBox.Show(String.Format("'{0}'\nAre you sure you want to remove this case?",
                            selectedSizingCase.Name),
                            "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) == MessageBoxResult.No)
                            return;

                        vm.Model.ValveSizingCases.Remove(selectedSizingCase);
                        // As with sizings, only a case the context still tracks locally is removed
                        // from the set, which marks it for deletion at the next save.
                        if (_context.ValveSizingCases.Local.Contains(selectedSizingCase))
                            _context.ValveSizingCases.Remove(selectedSizingCase);
                    }, () => HasCaseToActOn);
                }

                return _removeCaseCommand;
            }
        }

        /// <summary>The selected sizing's last selected case is still one of its cases.</summary>
        private bool HasCaseToActOn
        {
            get
            {
                var vm = _selectedWorkspace as ValveSizingViewModel;
                // Returns false when no sizing is selected, no case was ever selected, or the last
                // selected case is no longer in the sizing's list, for example after it was
                // removed.
                return vm != null && vm.LastSelectedSizingCase != null && vm.SizingCases.Contains(vm.LastSelectedSizingCase);
            }
        }

        #endregion // commands

        #region Workspaces

        public ObservableCollection<ValveSizingViewModel> Workspaces { get { return _workspaces; } }

        /// <summary>
        /// Every workspace added is hooked for RequestClose, and every workspace removed is
        /// unhooked and cleaned up, so closed workspaces do not keep running this view model's
        /// handlers.
        /// </summary>
        void OnWorkspacesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Hook up all new workspaces
            if (e.NewItems != null && e.NewItems.Count != 0)
                foreach (WorkspaceViewModel workspace in e.NewItems)
                    workspace.RequestClose += OnWorkspaceRequestClose; // Listen for workspace requesting close

            // Unhook all removed workspaces
            if (e.OldItems != null && e.OldItems.Count != 0)
            {
                foreach (WorkspaceViewModel workspace in e.OldItems)
                {
                    // Clearing the selection here skips the error check in the setter, because the
                    // removed workspace is no longer in _workspaces.
                    if (workspace == SelectedWorkspace)
                        SelectedWorkspace = null;

                    // Stop listening for workspace requesting close
                    workspace.RequestClose -= OnWorkspaceRequestClose;

                    // Cleanup anything leftover in the workspace (command bindings, etc.)
                    workspace.Cleanup();
                }
            }

            // Raised after every change to the collection, so bindings read the selection again
            // even when it has not changed.
            RaisePropertyChanged(() => SelectedWorkspace);
        }

        void OnWorkspaceRequestClose(object sender, EventArgs e)
        {
            WorkspaceViewModel workspace = sender as WorkspaceViewModel;
            // Removes only the view model; the sizing stays in the project and its change handling
            // stays attached.
            Workspaces.Remove((ValveSizingViewModel)workspace);

        }

        /// <summary>
        /// RelayCommand to select a specified workspace in this project
        /// </summary>
        public ICommand SelectWorkspaceCommand
        {
            get
            {
                if (_selectWorkspaceCommand == null)
                {
                    _selectWorkspaceCommand = new RelayCommand<WorkspaceViewModel>((param) =>
                    {
                        // Assigns through the property, so a command selection is checked for
                        // errors in the same way as a selection made with the mouse.
                        this.SelectedWorkspace = param;
                    });
                }

                return _selectWorkspaceCommand;
            }
        }

        public WorkspaceViewModel SelectedWorkspace
        {
            get { return _selectedWorkspace; }
            set
            {
                if (_selectedWorkspace != value)
                {
                    // The previous selection is kept here so it can be checked and put back if
                    // needed.
                    var origVM = SelectedWorkspace as ValveSizingViewModel;
                    // The field changes before validation, so on the error path the new value is
                    // briefly stored until the dispatcher puts the old one back.
                    _selectedWorkspace = value;

                    // Make sure no errors in the previous sizing
                    if (origVM != null && (value != null || _workspaces.Contains(origVM)))
                    {
                        var vs = origVM;
                        // The stored ValidationErrors are used first; Error is read only when that
                        // value is null.
                        var validationErrors = vs.ValidationErrors ?? vs.Error;  // NOTE: Call to vs.Error triggers the calculation, which can be time-consuming
                        if (validationErrors != null)
                        {
                            MessageBox.Show(String.Format("Sizing \"{0}\" has errors that must be corrected before selecting a different sizing!\n\n{1}",
                                vs.DisplayName, validationErrors),
                                "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            // Try again later (have to get out of the binding notification thread)
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
                                () => {
                                    // Runs at ContextIdle, after the current binding update is
                                    // done, and puts the previous sizing back as the selection so
                                    // the view changes its selection back as well.
                                    _selectedWorkspace = origVM;
                                    RaisePropertyChanged(() => SelectedWorkspace);
                                }),
                                System.Windows.Threading.DispatcherPriority.ContextIdle, null);
                            // Returns without any notification, and WorkspaceToShow keeps showing
                            // the sizing that has errors.
                            return;
                        }
                    }

                    // Workspace to show is the selected workspace
                    _workspaceToShow = _selectedWorkspace;

                    // Both notifications fire only on the success path, so bindings see the
                    // selection and the shown workspace change together.
                    RaisePropertyChanged(() => SelectedWorkspace);
                    RaisePropertyChanged(() => WorkspaceToShow);
                }
            }
        }

        public WorkspaceViewModel WorkspaceToShow { get { return _workspaceToShow; } } 
        #endregion

        #region IDataErrorInfo Members

        public string this[string columnName]
        {
            get
            {
                // Validates only the rules for the named property, for example "Name", and returns
                // their messages joined by CRLF, or null when they pass.
                var vr = _project.ObjectValidator.Validate(_project, columnName);
                return vr.IsValid ? null : String.Join("\r\n", vr.Errors.Select(f => f.ErrorMessage).ToArray());
            }
        }

        public string Error
        {
            get
            {
                // Runs every rule on the project, so unlike the indexer this reports errors on all
                // properties in one string.
                var vr = _project.ObjectValidator.Validate(_project);
                return vr.IsValid ? null : String.Join("\r\n", vr.Errors.Select(f => f.ErrorMessage).ToArray());
            }
        }

        #endregion
    }
}
