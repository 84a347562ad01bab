/*
 * Keeps a most-recently-used list of projects, persisted in application settings as a
 * comma-separated string of project IDs. A lazily created singleton fills the list on first access
 * by reading those IDs and querying the matching project rows. Additions and removals edit a
 * private list while holding its lock, then publish a fresh array through Entries and write the
 * IDs back to settings. New or reopened projects go to the front, and the tail is trimmed to
 * MaxEntries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using QuaraRen.Data.Domain;
using QuaraRen;
using MelveVo.Properties;

namespace MelveVo.ViewModel
{
    public class MRUListViewModel : ViewModelBase
    {
        // ctor()
        #region ctor()

        private MRUListViewModel()
        {
            // Loading here means the first Instance access already holds whatever the saved
            // settings list.
            ReloadEntries();
        }

        #endregion

        // Lazy Singleton Instance
        #region Instance

        private static MRUListViewModel _instance;

        public static MRUListViewModel Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new MRUListViewModel();
                return _instance;
            }
        }

        #endregion

        // Manage MRU list
        #region Reload

        public void ReloadEntries()
        {
            lock (_entries)
            {
            if (!string.IsNullOrWhiteSpace(Settings.Default.RecentProjects))
            {
                using (VelbevoEntities context = Database.NewDefaultContext())
                {
                    // Position encodes recency, with index 0 the newest; for example "7,3,12"
                    // parses to [7,3,12]. A piece that is not an integer makes Convert.ToInt32
                    // throw.
                    int[] intList = Settings.Default.RecentProjects.Split(',').Select(i => Convert.ToInt32(i)).ToArray();
                    var projInfos = context
                        .Projects
                        .Where(p => intList.Contains(p.ProjectID))
                        .ToProjectSearchResults()
                        .ToList();
                    // Clearing only after the query has run means a failed query leaves the
                    // previous entries in place.
                    _entries.Clear();

                    // Walking the saved IDs rather than the query results restores the settings
                    // order. IDs with no matching row are skipped, so "7,3,12" with project 3 gone
                    // yields [7,12], while settings keep all three until the next save.
                    foreach (int id in intList)
                    {
                        var proj = projInfos.FirstOrDefault(p => p.ProjectID == id);
                        if (proj != null)
                            _entries.Add(proj);
                    }

                    // Finally, update the entries collection.
                    UpdateEntries();
                }
            }
            // Runs even when settings are blank; in that case the list is left as it was and
            // Entries just reflects it.
            UpdateEntries();
            }
        }

        #endregion

        // Manage MaxEntries
        #region MaxEntries
        private int _maxEntries = 10;
        /// <summary>
        /// Lowering this value does not shorten the current list; trimming happens only when
        /// AddPreppedEntry next runs.
        /// </summary>
        public int MaxEntries
        {
            get
            {
                return _maxEntries;
            }
            set
            {
                if (_maxEntries != value)
                {
                    _maxEntries = value;
                    RaisePropertyChanged(() => MaxEntries);
                }
            }
        }

        #endregion

        // Manage Entries
        #region Entries

        private List<ProjectSearchResult> _entries = new List<ProjectSearchResult>();
        /// <summary>
        /// Snapshot handed to bindings; it is null when the list is empty and is otherwise a copy,
        /// never the live list.
        /// </summary>
        private ProjectSearchResult[] _entriesRO;
        public ProjectSearchResult[] Entries
        {
            get
            {
                return _entriesRO;
            }
            private set
            {
                if (_entriesRO != value)
                {
                    _entriesRO = value;
                    RaisePropertyChanged(() => Entries);
                }
            }
        }
        private void UpdateEntries()
        {
            lock (_entries)
            {
                // ToArray always yields a new reference, so the setter raises PropertyChanged on
                // every update unless both old and new values are null.
                Entries = (_entries.Count == 0) ? null : _entries.ToArray();
            }
        }

        #endregion

        // Operations
        #region AddEntry()

        public void AddEntry(int projectID)
        {
            lock (_entries)
            {
                // The row is read again each time, so a project already listed moves to the front
                // with its current name and counts.
                var intList = _entries.Select((p, index) => new { ProjectID = p.ProjectID, index = index }).Where(x => x.ProjectID == projectID).Select(x => x.index).ToArray();

                ProjectSearchResult item;

                using (VelbevoEntities context = Database.NewDefaultContext())
                {
                    // Querying before removing means that, if the row is gone, the old entry keeps
                    // its place.
                    item = context.Projects.Where(p => p.ProjectID == projectID).ToProjectSearchResults().FirstOrDefault();
                    if (item == null)
                        return; // Cannot find with pID. Return without operation.
                }

                if (intList.Length > 0)
                {
                    // Only the first matching position is removed.
                    _entries.RemoveAt(intList[0]);
                }

                AddPreppedEntry(item);
            }
        }

        public void AddEntry(ProjectSearchResult item)
        {
            lock (_entries)
            {
                // Unlike the ID overload, no database read happens here: an already listed project
                // keeps its stored entry, which moves to the front in place of the item passed in.
                int index = _entries.FindIndex(x => x.ProjectID == item.ProjectID);
                if (index >= 0)
                {
                    item = _entries[index];
                    _entries.RemoveAt(index);
                }

                AddPreppedEntry(item);
            }
        }

        #endregion

        #region VoidEntry()
        public void VoidEntry(ProjectSearchResult item)
        {
            lock (_entries)
            {
                // Matching is by ProjectID, so any result object for the project works; an
                // unlisted project leaves the list unchanged but still rewrites settings.
                int index = _entries.FindIndex(x => x.ProjectID == item.ProjectID);
                if (index >= 0)
                {
                    item = _entries[index];
                    _entries.RemoveAt(index);
                }

                UpdateEntries();

                // Save entries to settings.
                Settings.Default.RecentProjects = String.Join(",", _entries.Select(p => p.ProjectID.ToString()).ToArray());
                Settings.Default.Save();
            }
        }

        #endregion

        #region VoidAllEntries

        public void VoidAllEntries()
        {
            lock (_entries)
            {
                // With an empty list, Entries becomes null and settings store an empty string,
                // which ReloadEntries treats as having no recent projects.
                _entries.Clear();

                UpdateEntries();

                // Save entries to settings.
                Settings.Default.RecentProjects = String.Join(",", _entries.Select(p => p.ProjectID.ToString()).ToArray());
                Settings.Default.Save();
            }
        }

        #endregion

        #region AddPreppedEntry()

        /// <summary>
        /// Callers already hold this lock, and a Monitor lock is reentrant on the same thread, so
        /// taking it again here does not block.
        /// </summary>
        private void AddPreppedEntry(ProjectSearchResult item)
        {
            lock (_entries)
            {
                // With MaxEntries 3 and [5,8,2], adding 9 gives [9,5,8,2], which is then trimmed
                // to [9,5,8].
                _entries.Insert(0, item);

                // Trim the count to MaxEntries.
                while (_entries.Count > MaxEntries)
                    _entries.RemoveAt(_entries.Count - 1);

                UpdateEntries();

                // Save entries to settings.
                Settings.Default.RecentProjects = String.Join(",", _entries.Select(p => p.ProjectID.ToString()).ToArray());
                // Saving after every change lets the list survive application restarts.
                Settings.Default.Save();
            }
        }

        #endregion
    }
}
