/*
 * A WPF view model for editing a Person entity that the given EF context tracks. Most property
 * setters trim the text, turn a blank value into null, write it to the entity and raise change
 * notifications. The name setters also refresh FullName and fill in Initials once. The company is
 * wrapped in a CompanyViewModel, and its IsCustomer changes are passed on as this object's
 * IsCustomer. PromptCustomer picks a company through a search dialog and applies it via
 * SetCompany. IDataErrorInfo runs the FluentValidation validator against the entity, and checking
 * one name column re-notifies the other two so all their error displays refresh together.
 */
using FluentValidation;
using FluentValidation.Results;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.View;
using QuaraRen;
using QuaraRen.Data;
using QuaraRen.Data.Domain;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace MelveVo.ViewModel
{
    public class PersonViewModel : ViewModelBase, IDataErrorInfo
    {
        private VelbevoEntities _context;
        private readonly Person _person;
        private CompanyViewModel _company;
        private RelayCommand<Window> _promptCustomerCommand;
        private bool _allowNonCustomerCompany = true;
        private bool _promptingForAgentInfo = false;
        private bool _isValid;
        private string _validationErrors;
        /// <summary>
        /// Built with its own context from Database.NewDefaultContext(), not the context passed to
        /// the constructor.
        /// </summary>
        private Person.Validator _validator = new Person.Validator(Database.NewDefaultContext());

        public PersonViewModel(Person person, VelbevoEntities context)
        {
            if (person == null) { throw new ArgumentNullException("person"); }
            if (context == null) { throw new ArgumentNullException("context"); }
            // Entry is called only as a check. Any exception it throws is rethrown, wrapped, with
            // the message below.
            try { context.Entry(person); }
            catch (Exception e) { throw new Exception("Person must be tracked by DBContext!", e); }

            // Holds the property names "FirstName", "MiddleName" and "LastName", which the indexer
            // uses to decide when to re-notify the sibling name fields.
            _nameCols = new string[] {
                GetPropertyName(() => FirstName),
                GetPropertyName(() => MiddleName),
                GetPropertyName(() => LastName)
            };

            _person = person;
            _context = context;

            // A wrapper is created and subscribed to only when the person already has a company;
            // otherwise Company stays null until SetCompany is called.
            if (_person.Company != null)
            { _company = new CompanyViewModel(_person.Company); }

            if (_company != null)
            { _company.PropertyChanged += OnCompanyPropertyChanged; }
        }

        public Person Person
        { get { return _person; } }

        public bool PromptingForAgentInfo
        {
            get
            {
                return _promptingForAgentInfo;

            }

            set 
            {
                if (_promptingForAgentInfo != value)
                {
                    _promptingForAgentInfo = value;
                    RaisePropertyChanged(() => PromptingForAgentInfo);
                }
            }
        }

        public bool AllowNonCustomerCompany
        {
            get { return _allowNonCustomerCompany; }
            set
            {
                if (_allowNonCustomerCompany != value)
                {
                    _allowNonCustomerCompany = value;
                    RaisePropertyChanged(() => AllowNonCustomerCompany);
                }
            }
        }

        #region Company
        public CompanyViewModel Company
        {
            get { return _company; }
            private set
            {
                if (_company != value)
                {
                    _company = value;
                    RaisePropertyChanged(() => Company);
                    RaisePropertyChanged(() => IsCustomer);
                }
            }
        }

        /// <summary>
        /// Does nothing when the same company reference is passed. Otherwise it unhooks the old
        /// wrapper first; without that, the discarded wrapper would still raise IsCustomer on this
        /// object.
        /// </summary>
        public void SetCompany(Company company)
        {
            if (_person.Company != company)
            {
                if (_company != null)
                { _company.PropertyChanged -= OnCompanyPropertyChanged; }

                // The foreign key and the navigation property are set together so they agree; for
                // example, passing null sets CompanyID to null and Company to null.
                _person.CompanyID = company == null ? (int?)null : company.CompanyID;
                _person.Company = company;

                // Assigning through the Company property raises both Company and IsCustomer.
                if (company == null)
                { Company = null; }
                else
                {
                    Company = new CompanyViewModel(_person.Company);
                }

                if (_company != null)
                { _company.PropertyChanged += OnCompanyPropertyChanged; }
            }
        }

        /// <summary>
        /// Only IsCustomer changes on the wrapped company are passed on; the wrapper's other
        /// property changes are ignored.
        /// </summary>
        private void OnCompanyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_company != null && e.PropertyName == GetPropertyName(() => _company.IsCustomer))
            { RaisePropertyChanged(() => IsCustomer); }
        }

        public ICommand PromptCustomerCommand
        {
            get
            {
                if (_promptCustomerCommand == null)
                {
                    // Created on first access and reused after that, so every binding gets the
                    // same command instance.
                    _promptCustomerCommand = new RelayCommand<Window>(PromptCustomer);
                }
                return _promptCustomerCommand;
            }
        }

        public void PromptCustomer(Window parent)
        {
            var view = new GenericSearchView();
            // When non-customer companies are allowed the dialog starts on all companies and may
            // be switched; otherwise it is held to customers.
            var vm = new CompanySearchViewModel(_context)
            {
                SearchType = AllowNonCustomerCompany ? CompanySearchViewModel.SearchTypes.All : CompanySearchViewModel.SearchTypes.CustomersOnly,
                AllowChangeSearchType = AllowNonCustomerCompany,
                SelectMode = true,
                EditMode = true
            };
            // When prompting for agent info, the search runs before the dialog opens, so results
            // are already listed when it appears.
            if(PromptingForAgentInfo)
            {
                vm.ExecuteSearch();
            }
            view.DataContext = vm;
            view.Owner = parent;
            view.ShowDialog();
            // A cancelled or closed dialog (DialogResult null or false) leaves the current company
            // unchanged.
            if (view.DialogResult != null && view.DialogResult.Value == true)
            {
                // SetCompany takes care of the foreign key, the wrapper and the event rewiring for
                // the chosen company.
                SetCompany(vm.SelectedSearchResult.Company);
            }
        }
        #endregion

        #region Properties
        public string UserName
        {
            get
            { return _person.UserName; }
            set
            {
                if (_person.UserName != value)
                {
                    // The raw value is compared with the stored, trimmed one. Setting " ann " when
                    // "ann" is stored still writes "ann" again and raises a change; a
                    // whitespace-only value stores null.
                    _person.UserName = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => UserName);
                }
            }
        }

        public string FirstName
        {
            get
            { return _person.FirstName; }
            set
            {
                if (_person.FirstName != value)
                {
                    // FullName is read from the entity, so it is re-raised whenever any name part
                    // changes.
                    _person.FirstName = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => FirstName);
                    RaisePropertyChanged(() => FullName);
                    // Fills in Initials only if none are set yet.
                    _CalculateInitials();
                }
            }
        }

        public string MiddleName
        {
            get
            { return _person.MiddleName; }
            set
            {
                if (_person.MiddleName != value)
                {
                    _person.MiddleName = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => MiddleName);
                    RaisePropertyChanged(() => FullName);
                    _CalculateInitials();
                }
            }
        }

        public string LastName
        {
            get
            { return _person.LastName; }
            set
            {
                if (_person.LastName != value)
                {
                    _person.LastName = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => LastName);
                    RaisePropertyChanged(() => FullName);
                    _CalculateInitials();
                }
            }
        }

        public string Initials
        {
            get { return _person.Initials; }
            set
            {
                if (_person.Initials != value)
                {
                    _person.Initials = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => Initials);
                }
            }
        }

        /// <summary>
        /// Runs only when Initials is null and both first and last names are present. For example,
        /// Ann Lee Smith gives "ALS", and Ann Smith with no middle name gives "AS". Once initials
        /// exist, later name edits leave them alone. Clearing Initials to blank stores null, so the
        /// next name edit computes them again.
        /// </summary>
        private void _CalculateInitials()
        {
            if (Initials == null && !string.IsNullOrWhiteSpace(FirstName) && !string.IsNullOrWhiteSpace(LastName))
            {
                // Goes through the Initials setter, so bindings also get an Initials change
                // notification.
                Initials = FirstName.Substring(0, 1)
                    + (!string.IsNullOrWhiteSpace(MiddleName) ? MiddleName.Substring(0, 1) : "")
                    + LastName.Substring(0, 1);
            }
        }
        
        public string Telephone
        {
            get
            { return _person.Telephone; }
            set
            {
                if (_person.Telephone != value)
                {
                    _person.Telephone = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => Telephone);
                }
            }
        }

        public string TelephoneExtension
        {
            get
            { return _person.TelephoneExtension; }
            set
            {
                if (_person.TelephoneExtension != value)
                {
                    _person.TelephoneExtension = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => TelephoneExtension);
                }
            }
        }
        
        public string Fax
        {
            get
            { return _person.Fax; }
            set
            {
                if (_person.Fax != value)
                {
                    _person.Fax = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => Fax);
                }
            }
        }
        
        public string Email
        {
            get
            { return _person.Email; }
            set
            {
                if (_person.Email != value)
                {
                    _person.Email = string.IsNullOrWhiteSpace(value) ? null : value.Trim();
                    RaisePropertyChanged(() => Email);
                }
            }
        }

        public string FullName
        {
            get
            { return _person.FullName; }
        }
        #endregion
        
        /// <summary>
        /// Reads the entity's company directly: null when there is no company, otherwise that
        /// company's IsCustomer flag.
        /// </summary>
        public bool? IsCustomer
        {
            get
            {
                if (_person.Company == null)
                { return null; }
                return _person.Company.IsCustomer;
            }
        }

        public string GenericSortKey
        {
            // Sorting uses the entity's full name, so it changes whenever a name part changes.
            get { return FullName; }
        }

        #region DataErrorInfo
        public string Error
        {
            get
            {
                // Validates the whole entity on every read. The result is null when valid,
                // otherwise all messages joined by CRLF.
                var validation = _validator.Validate(_person);
                if (validation.IsValid)
                {
                    return null;
                }
                else
                {
                    return string.Join("\r\n", validation.Errors.Select(f => f.ErrorMessage).ToArray());
                }
            }
        }

        private readonly string[] _nameCols;
        /// <summary>
        /// Set while sibling name columns are being re-notified, so that re-reading those columns
        /// does not start another round of notifications.
        /// </summary>
        private bool _internalRefreshSource;

        public string this[string columnName]
        {
            get
            {
                // Validation is limited to the rule set for columnName.
                var validation = _validator.Validate(_person, columnName);

                // Rules on one name part may depend on the others, so reading FirstName's error
                // raises MiddleName and LastName, prompting the bindings to re-query their errors.
                // If those re-queries happen during the raise, the flag stops them from cascading.
                if(!_internalRefreshSource && columnName.InList(_nameCols))
                {
                    try
                    {
                        _internalRefreshSource = true;
                        foreach (var col in _nameCols)
                        {
                            if (col != columnName)
                            {
                                RaisePropertyChanged(col);
                            }
                        }
                    }
                    finally
                    {
                        // Cleared in finally, so a throwing handler cannot leave later name
                        // lookups without their sibling refresh.
                        _internalRefreshSource = false;
                    }
                }

                if (validation.IsValid)
                {
                    return null;
                }
                else
                {
                    // Same format as Error, but limited to this column's messages.
                    return string.Join("\r\n", validation.Errors.Select(f => f.ErrorMessage).ToArray());
                }
            }
        }
        #endregion
    }
}
