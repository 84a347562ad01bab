/*
 * Holds the filter state for a project search screen and turns it into a query over an entity
 * context that the constructor opens. The filters are a relative day count, an explicit start/end
 * date window, free text and a flag that bypasses all filtering. The day count and the explicit
 * dates exclude each other: setting one clears the other through their setters. ExecuteSearch
 * reads these filters, composes the query and publishes the sorted result array through
 * SearchResults. It needs the context, so it must run before Dispose, which releases the context
 * and sets it to null.
 */
namespace MelveVo.ViewModel
{
  using System;
  using System.Linq;
  using System.Windows.Input;
  using System.Data;
  using System.Data.SqlClient;
  using QuaraRen.Data.Domain;
  using System.Collections.ObjectModel;
  using System.Text.RegularExpressions;
  
  using GalaSoft.MvvmLight;
  using GalaSoft.MvvmLight.CommandWpf;
  using QuaraRen;

  public class ProjectSearchViewModel : ViewModelBase, IDisposable
  {
    #region Constructor

    public ProjectSearchViewModel()
    {
      _context = Database.NewDefaultContext();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// A non-null day count clears both explicit dates. Clearing them passes null to the date
    /// setters, so they do not clear the day count in turn.
    /// </summary>
    public int? LastXDays
    {
      get
      {
        return _lastXDays;
      }
      set
      {
        if (_lastXDays != value)
        {
          _lastXDays = value;
          this.RaisePropertyChanged(() => LastXDays);
          if (value != null && _startDate != null)
            StartDate = null;
          if (value != null && _endDate != null)
            EndDate = null;
        }
      }
    }

    public DateTime? StartDate
    {
      get
      {
        return _startDate;
      }
      set
      {
        if (_startDate != value)
        {
          _startDate = value;
          // A start later than the end swaps the two. For example, with the end on the 10th,
          // setting the start to the 15th leaves start = 10th and end = 15th. If either date is
          // null, the lifted comparison is false and no swap happens.
          if (_startDate > _endDate)
          {
            _startDate = _endDate;
            _endDate = value;
            this.RaisePropertyChanged(() => EndDate);
          }
          
          this.RaisePropertyChanged(() => StartDate);
          if (value != null && _lastXDays != null)
            LastXDays = null;
        }
      }
    }

    public DateTime? EndDate
    {
      get
      {
        return _endDate;
      }
      set
      {
        if (_endDate != value)
        {
          _endDate = value;
          // This mirrors the StartDate swap, so the window always runs from the earlier date to
          // the later one.
          if (_endDate < _startDate)
          {
            _endDate = _startDate;
            _startDate = value;
            this.RaisePropertyChanged(() => StartDate);
          }

          this.RaisePropertyChanged(() => EndDate);
          if (value != null && _lastXDays != null)
            LastXDays = null;
        }
      }
    }
    
    public string SearchAll
    {
      get
      {
        return _searchAll;
      }
      set
      {
        if (_searchAll != value)
        {
          _searchAll = value;
          this.RaisePropertyChanged(() => SearchAll);
        }
      }
    }

    
    public bool ReturnAllProjects
    {
      get
      {
        return _returnAllProjects;
      }
      set
      {
        if (_returnAllProjects != value)
        {
          _returnAllProjects = value;
          this.RaisePropertyChanged(() => ReturnAllProjects);
        }
      }
    }
    
    #region ICommands

    public ICommand ExecuteSearchCommand
    {
      get
      {
        // The command is created on the first read and reused after that.
        if (_executeSearchCommand == null)
        {
          _executeSearchCommand = new RelayCommand(
              () => ExecuteSearch()
            );
        }

        return _executeSearchCommand;
      }
    }//ExecuteSearchCommand

    #endregion

    public void ExecuteSearch()
    {      
      var queryable = _context.Projects.AsQueryable<Project>();

      // When this flag is set, every filter below is skipped and all projects are returned.
      if (!this.ReturnAllProjects)
      {
        if (LastXDays != null)
        {
          // The cutoff is local midnight of the day LastXDays ago, converted to UTC. With 7 on the
          // 20th, the cutoff is the 13th at 00:00 local, so that whole day is included.
          DateTime searchTerm = DateTime.Now.AddDays(-LastXDays.Value).Date.ToUniversalTime();
          queryable = queryable.Where(p => p.CreatedDate >= searchTerm);
        }

        if (StartDate != null && EndDate != null)
        {
          // The end date becomes an exclusive bound at the next day's midnight, so the whole end
          // day is included. The start is used exactly as given.
          DateTime searchTerm = EndDate.Value.AddDays(1).Date.ToUniversalTime();
          DateTime startTerm = StartDate.Value.ToUniversalTime();
          queryable = queryable.Where(p => p.CreatedDate >= startTerm && p.CreatedDate < searchTerm);
        }
        else if(StartDate != null)
        {
          DateTime searchTerm = StartDate.Value.ToUniversalTime();
          queryable = queryable.Where(p => p.CreatedDate >= searchTerm);
        }
        else if (EndDate != null)
        {
          DateTime searchTerm = EndDate.Value.AddDays(1).Date.ToUniversalTime();
          queryable = queryable.Where(p => p.CreatedDate < searchTerm);
        }

        if (!string.IsNullOrWhiteSpace(this.SearchAll))
        {
          // Tokens are runs of characters other than whitespace, semicolons, commas and periods.
          // Each token adds its own Where, so every token must match (AND), while within one token
          // any field may match (OR). Initials must equal the token exactly.
          MatchCollection matches = Regex.Matches(this.SearchAll, @"\b[^\s;,\.]+\b");
          foreach (Match m in matches)
          {
            string searchTxt = m.Value;

            queryable = queryable.Where(
              p =>
                p.Name.Contains(searchTxt) ||
                p.QuoteReference.Contains(searchTxt) ||
                p.ValveSizings.Any(vs => vs.TagNumber.Contains(searchTxt)) ||
                p.Customer.Name.Contains(searchTxt) ||
                p.Agent.FirstName.Contains(searchTxt) ||
                p.Agent.MiddleName.Contains(searchTxt) ||
                p.Agent.LastName.Contains(searchTxt) ||
                (
                  p.Agent.FirstName + " " + p.Agent.LastName).Contains(searchTxt) ||
                p.Agent.Initials.Equals(searchTxt)
              );
          }
        }
      }

      // Results are materialised and ordered newest first by ProjectDate.
      this.SearchResults = queryable.ToProjectSearchResults().OrderByDescending(x => x.ProjectDate).ToArray();
    }//ExecuteSearch

    public ProjectSearchResult[] SearchResults
    {
      get
      {
        return _searchResults;
      }
      set
      {
        // An empty result is stored as null, so the view sees "no results" as null. Repeated empty
        // searches raise no further change event. Any new non-empty array raises one, because the
        // check compares references.
        if (value != null && value.Length == 0)
          value = null;
        if (_searchResults != value)
        {
          _searchResults = value;
          this.RaisePropertyChanged(() => SearchResults);
        }
      }
    }

    /// <summary>
    /// This always returns the same collection instance, so bindings can track changes to its
    /// contents.
    /// </summary>
    public ObservableCollection<ProjectSearchResult> SelectedProjects
    {
      get
      {
        return _selectedProjects;
      }
    }

    #endregion

    #region IDispose Members

    public void Dispose()
    {
      _context.Dispose();
      _context = null;
    }

    #endregion

    #region Private Members
    
    QuaraRen.Data.Domain.VelbevoEntities _context;

    private RelayCommand _executeSearchCommand;
    private int? _lastXDays = null;
    private DateTime? _startDate = null;
    private DateTime? _endDate = null;
    private string _projectName;
    private string _quoteReference;
    private string _tagNo;
    private string _customerName;
    private string _agentName;
    private string _searchAll;
    private bool _returnAllProjects;
    private ProjectSearchResult[] _searchResults = null;
    private ObservableCollection<ProjectSearchResult> _selectedProjects = new ObservableCollection<ProjectSearchResult>();

#endregion    
  }//class ProjectSearchViewModel

}//namespace MelveVo.ViewModel
