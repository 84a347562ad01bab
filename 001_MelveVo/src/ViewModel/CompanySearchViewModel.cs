/*
 * Drives a company search screen. It queries the Companies set of a context it is given or
 * creates, wraps each match in a CompanyViewModel and keeps the selection when the results change.
 * ExecuteSearch filters by SearchType and SearchText and publishes the matches through
 * SearchResults, whose setter re-selects the company with the same CompanyID as the old selection.
 * NewItem and EditItem open CompanyEditView dialogs that save through a short-lived separate
 * context. They then read the saved company back through the long-lived context and splice a fresh
 * view model into the results. Apart from DisplayName, whose setter throws, the settable
 * properties raise change notifications only when the value differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.Localization;
using MelveVo.View;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.EnumExt;

namespace MelveVo.ViewModel
{
    public class CompanySearchViewModel : ViewModelBase
    {
        public enum SearchTypes
        {
            All,
            CustomersOnly
        }

        /// <summary>
        /// True only when the parameterless constructor created _context, in which case EditMode
        /// cannot be switched back off.
        /// </summary>
        private bool _ownedContext;
        private VelbevoEntities _context;
        private bool _selectMode;
        private bool _editMode;
        private SearchTypes _searchType;
        private List< TranslatedString< SearchTypes > > _translatedSearchTypes;
        private RelayCommand _executeSearchCommand;
        private CompanyViewModel[] _searchResults;
        private CompanyViewModel _selectedSearchResult;
        private RelayCommand< Window > _newItem;
        private RelayCommand< Window > _editItem;

        /// <summary>
        /// This chains to the context constructor, which stores the new context and sets
        /// _ownedContext to false. This body runs afterwards and sets it to true.
        /// </summary>
        public CompanySearchViewModel() : this( Database.NewDefaultContext() )
                { _ownedContext = true; }

        private string _searchText = "";
        private bool _allowChangeSearchType = true;
        public CompanySearchViewModel( VelbevoEntities context )
        {
            // A null context is rejected here because every search and every post-save lookup goes
            // through it.
            if ( context == null ) throw new ArgumentNullException( "context" );
            _context = context;
            _ownedContext = false;
            // The translated search types are built once here, and TranslatedSearchTypes returns
            // this same list.
            _translatedSearchTypes = TranslatedString< SearchTypes >.DictionaryToTranslatedStrings(
                new Dictionary< SearchTypes, Expression< Func< String > > >
                {
                    { SearchTypes.All, () => Localization.GenericSearchView.COMPANY_SEARCHTYPE_ALL },
                    { SearchTypes.CustomersOnly, () => Localization.GenericSearchView.COMPANY_SEARCHTYPE_CUSTOMER }
                } );
        }

        public string DisplayName
        {
            get
            {
                // Any value outside the two known cases falls back to the All title instead of
                // throwing.
                switch ( _searchType )
                {
                    case SearchTypes.All:
                        return Localization.GenericSearchView.COMPANY_SEARCHTYPE_ALL_TITLE;
                    case SearchTypes.CustomersOnly:
                        return Localization.GenericSearchView.COMPANY_SEARCHTYPE_CUSTOMER_TITLE;
                    default:
                        return Localization.GenericSearchView.COMPANY_SEARCHTYPE_ALL_TITLE;
                }
            }
            protected set { throw new NotSupportedException(); }
        }
        public string KindOfSearch { get { return "Company"; } }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // Equals is called on the incoming value, so assigning null throws instead of
                // clearing the text. Use an empty string to clear it.
                if ( !value.Equals( _searchText, StringComparison.CurrentCulture ) )
                {
                    _searchText = value;
                    RaisePropertyChanged( () => SearchText );
                }
            }
        }

        public bool AllowChangeSearchType
        {
            get { return _allowChangeSearchType; }
            set
            {
                if ( _allowChangeSearchType != value )
                {
                    _allowChangeSearchType = value;
                    RaisePropertyChanged( () => AllowChangeSearchType );
                    RaisePropertyChanged( () => DisplayName );
                }
            }
        }

        public bool SelectMode
        {
            get { return _selectMode; }
            set
            {
                if ( _selectMode != value )
                {
                    _selectMode = value;
                    RaisePropertyChanged( () => SelectMode );
                }
            }
        }

        public bool EditMode
        {
            get { return _editMode; }
            set
            {
                if ( _editMode != value )
                {
                    // Turning edit mode off is refused while the view model owns its context.
                    // Since _editMode starts false, this check only fires on a change from true to
                    // false.
                    if ( !value && _ownedContext )
                        throw new Exception( "Can't use this view model for selection if it has its own context!" );
                    _editMode = value;
                    RaisePropertyChanged( () => EditMode );
                }
            }
        }

        public SearchTypes SearchType
        {
            get { return _searchType; }
            set
            {
                if ( _searchType != value )
                {
                    // The check runs before the field is stored, so if it throws, neither the
                    // value nor the notifications change. DisplayName is raised as well because
                    // its title is chosen from SearchType.
                    EnumHelper.ExceptionIfNotDefined( value );
                    _searchType = value;
                    RaisePropertyChanged( () => SearchType );
                    RaisePropertyChanged( () => DisplayName );
                }
            }
        }

        public List< TranslatedString< SearchTypes > > TranslatedSearchTypes
        {
            get { return _translatedSearchTypes; }
        }

        public ICommand ExecuteSearchCommand
        {
            get
            {
                // The command is created on first access, and the same instance is returned
                // afterwards.
                return _executeSearchCommand ??
                       ( _executeSearchCommand = new RelayCommand( () => { ExecuteSearch(); } ) );
            }
        }

        public void ExecuteSearch()
        {
            var searchQuery = _context.Companies.AsQueryable();
            switch ( _searchType )
            {
                case SearchTypes.CustomersOnly:
                    searchQuery = searchQuery.Where( c => c.IsCustomer == true );
                    break;
                case SearchTypes.All:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // An empty SearchText adds no name filter, so All with no text returns every company.
            if ( !String.IsNullOrEmpty( _searchText ) )
                searchQuery = searchQuery.Where( c => c.Name.Contains( _searchText ) );
            // ToArray runs the query before the connection is closed on the next line. The
            // entities remain attached to _context.
            var results = searchQuery.ToArray();
            _context.Database.Connection.Close();
            var companies = results.Select( c => new CompanyViewModel( c ) ).ToArray();
            // No matches yields null rather than an empty array. NewItem checks for that null
            // before appending.
            SearchResults = companies.Length > 0 ? companies : null;
        }

        public CompanyViewModel[] SearchResults
        {
            get { return _searchResults; }
            private set
            {
                if ( _searchResults != value )
                {
                    _searchResults = value;
                    CompanyViewModel newSelection = null;
                    // Selection is carried over by CompanyID, not by reference, because each
                    // search builds new CompanyViewModel objects. For example, if company 7 was
                    // selected and the new results contain a view model for company 7, that view
                    // model becomes selected. Otherwise the selection becomes null.
                    if ( _searchResults != null && _selectedSearchResult != null )
                        newSelection =
                                _searchResults.Where(
                                                     c =>
                                                             c.Company.CompanyID ==
                                                             _selectedSearchResult.Company.CompanyID ).FirstOrDefault();
                    RaisePropertyChanged( () => SearchResults );
                    // The selection is updated after SearchResults is announced, so bound lists
                    // already hold the new items when the selection changes.
                    SelectedSearchResult = newSelection;
                }
            }
        }

        public CompanyViewModel SelectedSearchResult
        {
            get { return _selectedSearchResult; }
            set
            {
                if ( _selectedSearchResult != value )
                {
                    _selectedSearchResult = value;
                    RaisePropertyChanged( () => SelectedSearchResult );
                }
            }
        }

        public ICommand NewItemCommand
        {
            get
            {
                return _newItem ??
                       ( _newItem =
                         new RelayCommand< Window >( ( Window parent ) => { NewItem( parent ); } ) );
            }
        }

        public void NewItem( Window parent )
        {
            using ( var context = Database.NewDefaultContext() )
            {
                // New companies start with IsCustomer set to true, and the dialog's
                // AllowChangeIsCustomer is copied from AllowChangeSearchType.
                var c = new Company { IsCustomer = true };
                var vm = new CompanyViewModel( c ) { AllowChangeIsCustomer = AllowChangeSearchType };
                // After a failed save the dialog is shown again with the same view model, so the
                // user's entries survive. Cancelling returns without touching the search results.
                while ( true )
                {
                    var dlg = new CompanyEditView();
                    dlg.Title = General.NEW_ITEM_TITLE;
                    dlg.Owner = parent;
                    dlg.DataContext = vm;
                    dlg.ShowDialog();
                    if ( dlg.DialogResult == true )
                    {
                        context.Companies.Add( c );
                        try
                        {
                            context.SaveChanges();
                            break;
                        }
                        catch ( Exception )
                        {
                            // Removing the company after a failed save takes it back out of the
                            // context, so the next pass's Add starts again from a single pending
                            // insert.
                            context.Companies.Remove( c );
                            MessageBox.Show( General.COULDNT_SAVE );
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // The saved company is read back through _context by its CompanyID, so the listed
                // entity belongs to the long-lived context and not to the dialog context being
                // disposed. Single throws if no row matches.
                c = _context.Companies.Single( x => x.CompanyID == c.CompanyID );
                vm = new CompanyViewModel( c );
                
                // Assigning SearchResults first re-selects by CompanyID. The explicit assignment
                // afterwards makes the new company the selection.
                if ( _searchResults == null )
                    SearchResults = new[] { vm };
                else
                    SearchResults = _searchResults.Concat( new[] { vm } ).ToArray();
                SelectedSearchResult = vm;
            }
        }

        public ICommand EditItemCommand
        {
            get
                    { return _editItem ?? ( _editItem = new RelayCommand< Window >( ( p ) => { EditItem( p ); } ) ); }
        }

        public void EditItem( Window parent )
        {
            using ( var context = Database.NewDefaultContext() )
            {
                // SelectedSearchResult must be non-null here because it is dereferenced. The
                // company is reloaded in a fresh context, so dialog edits do not touch the entity
                // held by the results until they are saved.
                var company =
                        context.Companies.Where( c => c.CompanyID == SelectedSearchResult.Company.CompanyID ).FirstOrDefault();
                // A null result means no row with that CompanyID exists anymore. The user is told,
                // and nothing changes.
                if ( company == null )
                {
                    MessageBox.Show( string.Format( Localization.GenericSearchView.COMPANY_REMOVED,
                                                    SelectedSearchResult.Company.Name ), General.ERROR,
                                     MessageBoxButton.OK, MessageBoxImage.Exclamation );
                    return;
                }

                while ( true )
                {
                    var dlg = new CompanyEditView();
                    dlg.Title = General.EDIT_ITEM_TITLE;
                    dlg.Owner = parent;
                    // Each retry builds a new view model over the same tracked entity, so edits
                    // from a failed attempt are still present in the dialog.
                    dlg.DataContext = new CompanyViewModel( company )
                                              {
                                                      AllowChangeIsCustomer = AllowChangeSearchType
                                              };
                    dlg.ShowDialog();
                    if ( dlg.DialogResult == true )
                    {
                        try
                        {
                            context.SaveChanges();
                            break;
                        }
                        catch ( Exception )
                        {
                            MessageBox.Show( General.COULDNT_SAVE );
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                // StoreWins overwrites the _context copy of the company with the database values.
                // This is needed because the edit was saved through the other context.
                _context.ObjectContext.Refresh( RefreshMode.StoreWins, SelectedSearchResult.Company );
                var vm = new CompanyViewModel( SelectedSearchResult.Company );
                // The old view model is dropped by reference and the new one is added at the end.
                // The SearchResults setter then matches the still-selected old item's CompanyID to
                // the new view model, so the edited company stays selected.
                SearchResults =
                        SearchResults.Where( r => !ReferenceEquals( r, SelectedSearchResult ) ).Union( new[] { vm } ).
                                ToArray();
            }
        }
    }
}
