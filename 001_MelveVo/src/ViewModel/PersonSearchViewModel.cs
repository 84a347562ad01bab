/*
 * View model for a person search dialog: it queries people from an entity context, wraps each
 * match in a PersonViewModel and tracks the selected result. ExecuteSearch filters by search type
 * and text, then publishes the array through SearchResults, whose setter keeps the selection when
 * the same PersonID is still present. NewItem and EditItem each open a short-lived context of
 * their own and show PersonEditView until the user cancels or a save succeeds. They then reload
 * the saved person into the shared _context so the result list holds entities from one context. A
 * view model built by the parameterless constructor owns its context, and such a view model cannot
 * leave edit mode.
 */
#region

using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.Localization;
using MelveVo.View;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.EnumExt;

#endregion

namespace MelveVo.ViewModel
{
    public class PersonSearchViewModel : ViewModelBase
    {
        public enum SearchTypes
        {
            All,
            CustomersOnly
        }

        #region Private Properties

        /// <summary>
        /// True only when the parameterless constructor created _context, so this view model is its
        /// owner; EditMode checks it.
        /// </summary>
        private bool _ownedContext;
        private VelbevoEntities _context;

        private bool _selectMode;
        private bool _editMode;

        private SearchTypes _searchType;

        private bool _promptingForAgentInfo;

        private List<TranslatedString<SearchTypes>> _translatedSearchTypes;

        #endregion

        #region Public Properties and Commands

        /// <summary>
        /// Chains to the context constructor, which sets _ownedContext to false, so the flag must
        /// be set to true afterwards in this body.
        /// </summary>
        public PersonSearchViewModel()
            : this(Database.NewDefaultContext())
        {
            _ownedContext = true;
        }

        public PersonSearchViewModel(VelbevoEntities context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            _context = context;
            _ownedContext = false;
            // Pairs each SearchTypes value with a localized resource for TranslatedSearchTypes,
            // which a view can use as its choice list.
            _translatedSearchTypes =
                TranslatedString<SearchTypes>.DictionaryToTranslatedStrings(
                    new Dictionary<SearchTypes, Expression<Func<string>>>
                    {
                        { SearchTypes.All, () => Localization.GenericSearchView.PERSON_SEARCHTYPE_ALL },
                        { SearchTypes.CustomersOnly, () => Localization.GenericSearchView.PERSON_SEARCHTYPE_CUSTOMER }
                    });
        }

        private Company _defaultCompany;

        /// <summary>
        ///     Gets or sets the default agency to add new Persons with.
        /// </summary>
        /// <value>
        ///     The default company.
        /// </value>
        public Company DefaultCompany
        {
            get { return _defaultCompany; }
            set
            {
                if (_defaultCompany == value)
                    return;

                _defaultCompany = value;
                RaisePropertyChanged(() => DefaultCompany);
            }
        }

        public string DisplayName
        {
            get
            {
                // Any value other than CustomersOnly falls to the All title.
                switch (_searchType)
                {
                    case SearchTypes.CustomersOnly:
                        return Localization.GenericSearchView.PERSON_SEARCHTYPE_CUSTOMER_TITLE;
                    default:
                    case SearchTypes.All:
                        return Localization.GenericSearchView.PERSON_SEARCHTYPE_ALL_TITLE;
                }
            }
            // DisplayName is derived from _searchType, so assigning it always throws.
            protected set { throw new NotSupportedException(); }
        }

        public string KindOfSearch
        {
            get { return "Person"; }
        }

        private string _searchText = "";

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Equals is called on the incoming value, so a null SearchText throws before
                // anything changes; the field starts as "" so the getter never returns null.
                if (value.Equals(_searchText, StringComparison.CurrentCulture))
                    return;

                _searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }

        private bool _allowChangeSearchType = true;

        public bool AllowChangeSearchType
        {
            get { return _allowChangeSearchType; }
            set
            {
                if (_allowChangeSearchType == value)
                    return;

                _allowChangeSearchType = value;
                RaisePropertyChanged(() => AllowChangeSearchType);
	            RaisePropertyChanged(() => DisplayName);
            }
        }

        /// <summary>
        ///     Begins when user clicks a row.
        ///     Closes dialog if true.
        /// </summary>
        /// <value>
        ///     <c>true</c> if select mode; otherwise, <c>false</c>.
        /// </value>
        public bool SelectMode
        {
            get { return _selectMode; }
            set
            {
                if (_selectMode == value)
                    return;

                _selectMode = value;
                RaisePropertyChanged(() => SelectMode);
            }
        }


        /// <summary>
        ///     Enables editing buttons in View.
        /// </summary>
        /// <value>
        ///     <c>true</c> if edit mode; otherwise, <c>false</c>.
        /// </value>
        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                if (_editMode == value)
                    return;

                // Turning edit mode off is refused while the context is owned. Turning it on is
                // always accepted.
                if (value == false && _ownedContext)
                    throw new Exception("Can't use this view model for selection if it has its own context!");

                _editMode = value;
                RaisePropertyChanged(() => EditMode);
            }
        }

        public SearchTypes SearchType
        {
            get { return _searchType; }
            set
            {
                if (_searchType == value)
                    return;

                // ExceptionIfNotDefined runs before the store, so the field and notifications
                // change only if that call returns normally.
                value.ExceptionIfNotDefined();

                _searchType = value;

                RaisePropertyChanged(() => SearchType);
                // DisplayName depends on the search type, so the title binding is notified too.
                RaisePropertyChanged(() => DisplayName);
            }
        }

        public List<TranslatedString<SearchTypes>> TranslatedSearchTypes
        {
            get { return _translatedSearchTypes; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether we're prompting for agent info or not.
        /// </summary>
        /// <value>
        ///     <c>true</c> if [prompting for agent info]; otherwise, <c>false</c>.
        /// </value>
        public bool PromptingForAgentInfo
        {
            get { return _promptingForAgentInfo; }
            set
            {
                if (_promptingForAgentInfo == value)
                    return;

                _promptingForAgentInfo = value;
                RaisePropertyChanged(() => PromptingForAgentInfo);
            }
        }

        #endregion

        #region Search Results and Commands

        private RelayCommand _executeSearchCommand;

        public System.Windows.Input.ICommand ExecuteSearchCommand
        {
            // The command is created on first read and reused afterwards.
            get { return _executeSearchCommand ?? (_executeSearchCommand = new RelayCommand(() => { ExecuteSearch(); })); }
        }

        /// <summary>
        /// Builds one LINQ query over _context and runs it once with ToArray. The result replaces
        /// SearchResults, so selection keeping in that setter applies to every search.
        /// </summary>
        public void ExecuteSearch()
        {
            IQueryable<Person> q1 = _context.PeopleInclusive();

            switch (_searchType)
            {
                // The customer filter is added first, and goto case then reuses the All branch, so
                // both types share the text filter and the materialization.
                case SearchTypes.CustomersOnly:
                    q1 = q1.Where(p => p.Company.IsCustomer);
                    goto case SearchTypes.All;

                default:
                    // Only the two defined search types reach a query; any other value throws.
                    throw new ArgumentOutOfRangeException();

                case SearchTypes.All:
                    // An empty or null search text skips the text filter, so every person in the
                    // base query is returned.
                    if (!string.IsNullOrEmpty(_searchText))
                    {
                        // this will be used later
                        string noSpaceSearchText = _searchText.Replace(" ", "");

                        // Matches on any single name part, or on spaceless joins of the name and
                        // company. For example, "Smith, John" becomes "Smith,John" and matches
                        // LastName + "," + FirstName, and "John Smith" becomes "JohnSmith" and
                        // matches FirstName + LastName.
                        q1 = q1.Where(
                            p =>
                            p.FirstName.Contains(_searchText) || p.MiddleName.Contains(_searchText) ||
                            p.LastName.Contains(_searchText) ||
                            (p.FirstName + p.MiddleName + p.LastName).Replace(" ", "").Contains(noSpaceSearchText) ||
                            (p.FirstName + p.LastName).Replace(" ", "").Contains(noSpaceSearchText) ||
                            (p.LastName + "," + p.FirstName + p.MiddleName).Replace(" ", "").Contains(noSpaceSearchText) ||
                            (p.LastName + "," + p.FirstName + p.MiddleName.Substring(0, 1)).Replace(" ", "").Contains(
                                noSpaceSearchText) ||
                            (p.LastName + "," + p.FirstName).Replace(" ", "").Contains(noSpaceSearchText) ||
                            p.Company.Name.Replace(" ", "").Contains(noSpaceSearchText)
                            );
                    }
                    // The query runs here, before the connection is closed on the next line.
                    Person[] people = q1.ToArray();

                    _context.Database.Connection.Close();

                    PersonViewModel[] pvm = people.Select(p => new PersonViewModel(p, _context)).ToArray();

                    // No matches gives null, not an empty array, so bindings and NewItem must
                    // handle null.
                    SearchResults = pvm.Length > 0 ? pvm : null;

                    break;
            }
        }

        private PersonViewModel[] _searchResults;

        public PersonViewModel[] SearchResults
        {
            get { return _searchResults; }
            private set
            {
                // The same array reference is ignored, so the selection is not touched.
                if (_searchResults == value)
                    return;

                _searchResults = value;

                PersonViewModel prevSelectedItem = null;

                // Looks up the old selection by PersonID in the new array. If it is missing, or
                // either side is null, the selection becomes null.
                if (_searchResults != null && _selectedSearchResult != null)
                {
                    prevSelectedItem =
                        _searchResults.Where(p => p.Person.PersonID == _selectedSearchResult.Person.PersonID)
                                      .FirstOrDefault();
                }

                RaisePropertyChanged(() => SearchResults);
                // The list change is raised before the selection, so the view already holds the
                // new items when the selected item is set.
                SelectedSearchResult = prevSelectedItem;
            }
        }

        private PersonViewModel _selectedSearchResult;

        public PersonViewModel SelectedSearchResult
        {
            get { return _selectedSearchResult; }
            set
            {
                if (_selectedSearchResult == value)
                    return;

                _selectedSearchResult = value;
                RaisePropertyChanged(() => SelectedSearchResult);
            }
        }

        private RelayCommand<Window> _newItem;

        public System.Windows.Input.ICommand NewItemCommand
        {
            get { return _newItem ?? (_newItem = new RelayCommand<Window>(parent => { NewItem(parent); })); }
        }

        /// <summary>
        /// The person is created and saved in a separate context, so an abandoned or failed insert
        /// never reaches _context.
        /// </summary>
        public void NewItem(Window parent)
        {
            Person person;

            using (VelbevoEntities velbevo = Database.NewDefaultContext())
            {
                Company defCompany = DefaultCompany;

                // The default company is fetched again by ID in the new context, so the new person
                // refers to an entity tracked by velbevo. With no default company, CompanyID is 0.
                if (defCompany != null)
                    defCompany = velbevo.Companies.FirstOrDefault(e => e.CompanyID == defCompany.CompanyID);

                person = new Person
                         {
                             Company = defCompany,
                             CompanyID = (defCompany == null ? 0 : defCompany.CompanyID),
                         };

                var pvm = new PersonViewModel(person, velbevo)
                          {
                              PromptingForAgentInfo = PromptingForAgentInfo
                          };

                // Non-customer companies are blocked only when the dialog is locked to
                // customers-only searching.
                if (SearchType == SearchTypes.CustomersOnly && !AllowChangeSearchType)
                {
                    pvm.AllowNonCustomerCompany = false;
                }

                // The dialog is shown again after each failed save. Cancelling at any point
                // returns without touching the results.
                while (true)
                {
                    var peev = new MelveVo.View.PersonEditView
                               {
                                   Title = General.NEW_ITEM_TITLE,
                                   Owner = parent,
                                   DataContext = pvm
                               };

                    peev.ShowDialog();

                    if (peev.DialogResult != true)
                        return;

                    // The person is added only after the dialog is accepted.
                    velbevo.People.Add(person);

                    try
                    {
                        velbevo.SaveChanges();
                        break; // success
                    }
                    catch (Exception)
                    {
                        // Removing the person again means the next attempt can add it afresh
                        // instead of adding it twice.
                        velbevo.People.Remove(person);
                        MessageBox.Show(General.COULDNT_SAVE);
                    }
                }

                // The saved row is re-read through _context. Single throws unless exactly one
                // person has that ID.
                person = _context.PeopleInclusive().Single(c => c.PersonID == person.PersonID);

                pvm = new PersonViewModel(person, _context);

                // The new person is appended even if it would not match the current search filter.
                if (_searchResults == null)
                    SearchResults = new[] { pvm };
                else
                    SearchResults = _searchResults.Concat(new[] { pvm }).ToArray();

                // This runs after the SearchResults setter has tried to keep the old selection, so
                // the new person always ends up selected.
                SelectedSearchResult = pvm;
            }
        }

        private RelayCommand<Window> _editItem;

        public System.Windows.Input.ICommand EditItemCommand
        {
            get { return _editItem ?? (_editItem = new RelayCommand<Window>(parent => { EditItem(parent); })); }
        }

        /// <summary>
        /// Requires a non-null SelectedSearchResult, because its Person is read before any check.
        /// The edit happens on a fresh copy in a separate context.
        /// </summary>
        public void EditItem(Window parent)
        {
            using (VelbevoEntities velbevo = Database.NewDefaultContext())
            {
                Person person =
                    velbevo.PeopleInclusive().FirstOrDefault(
                        c => c.PersonID == SelectedSearchResult.Person.PersonID);

                // The row may have been deleted since the search. The user is told, and nothing
                // else changes.
                if (person == null)
                {
                    MessageBox.Show(
                        string.Format(Localization.GenericSearchView.PERSON_REMOVED, SelectedSearchResult.Person.FullName),
                        General.ERROR, MessageBoxButton.OK,
                        MessageBoxImage.Exclamation);
                    return;
                }

                // Unlike NewItem, the entity is already tracked, so a failed save needs no undo
                // before the next try. Its edits stay on the entity when the dialog is shown
                // again.
                while (true)
                {
                    var peev = new MelveVo.View.PersonEditView
                               {
                                   Title = General.EDIT_ITEM_TITLE,
                                   Owner = parent,
                                   DataContext = new PersonViewModel(person, velbevo)
                                                 {
                                                     PromptingForAgentInfo = PromptingForAgentInfo
                                                 }
                               };

                    peev.ShowDialog();

                    if (peev.DialogResult != true)
                        return;

                    try
                    {
                        velbevo.SaveChanges();
                        break; // success
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(General.COULDNT_SAVE);
                    }
                }

                // StoreWins overwrites the entity held by _context with the saved database values,
                // so it reflects edits made in the other context.
                _context.ObjectContext.Refresh(RefreshMode.StoreWins, SelectedSearchResult.Person);

                // reload the person into our database's dbset
                var pvm = new PersonViewModel(SelectedSearchResult.Person, _context);

                // The old view model is dropped by reference and a new one is added. The
                // SearchResults setter then finds the same PersonID in the new array, so the
                // selection moves to the new view model.
                SearchResults = _searchResults.Where(r => !ReferenceEquals(r, SelectedSearchResult)).Union(new[] { pvm })
                                              .ToArray();
            }
        }

        #endregion
    }
}
