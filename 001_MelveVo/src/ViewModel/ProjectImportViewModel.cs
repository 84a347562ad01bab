/*
 * Imports projects from a legacy data folder into the local database on a background worker, and
 * reports progress, status text and a log through bound properties. The constructor searches two
 * install folders for an nsproject.mdb file, and CanImport depends on one being found.
 * BeginImportCommand starts DoWork, which clears any existing projects, imports, and finishes by
 * setting either the success flag or the failure flag. A successful run marks the import prompt as
 * answered in the application settings, which hides the "do not show again" option.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using QuaraRen;

namespace MelveVo.ViewModel
{
    public class ProjectImportViewModel : WorkspaceViewModel
    {
        private string _importPath;

        private bool _hasImportStarted;

        private string _importStatus;

        private RelayCommand _beginImportCommand;

        private int _progressPercent;
        private string _importLog;
        /// <summary>
        /// Created in the constructor after the command. The command's lambdas only read this field
        /// when they are invoked, so that order works.
        /// </summary>
        private readonly BackgroundWorker _worker;

        /// <summary>
        /// The two outcome flags are kept separately so that ImportFinished can be true for either
        /// result.
        /// </summary>
        private bool _importFinishedSuccessfully;
        private bool _importFinishedUnsuccessfully;

        public ProjectImportViewModel()
        {

            // The 64-bit Program Files folder is checked first and the first folder holding the
            // file wins. If neither folder has it, _importPath stays null and CanImport is false.
            foreach(string path in new[]{@"C:\Program Files\Melvevo_v3\data", @"C:\Program Files (x86)\Melvevo_v3\data"})
            {
                FileInfo file = new FileInfo(path + @"\nsproject.mdb");
                if (file.Exists)
                {
                    _importPath = path;
                    break;
                }
            }

            // The checkbox starts from the saved prompt setting. If the user was already prompted,
            // the option is hidden entirely.
            _doNotShowAgain = Properties.Settings.Default.PromptedForImport;
            if(Properties.Settings.Default.PromptedForImport) _doNotShowAgainVisibility = Visibility.Collapsed;

            // The command can execute only while the worker is idle, so a second import cannot
            // start during a running one.
            _beginImportCommand = new RelayCommand(() => _worker.RunWorkerAsync(), () => !_worker.IsBusy);
            _worker = new BackgroundWorker();
            _worker.DoWork += DoWork;

        }

        public bool CanImport
        {
            get
            {
                // Reading this property throws when the default database is not local. Callers
                // bound to it see the exception instead of a false value.
                if (!QuaraRen.Database.DefaultUseLocal) throw new Exception("Unexpected database location!");
                return _importPath != null;

            }
        }

        public bool DatabaseHasData
        {
            get
            {
                // A new context is opened and disposed on each read. The result is true as soon as
                // one project exists.
                using (var context = QuaraRen.Database.NewDefaultContext())
                {
                    return context.Projects.Any();
                }
            }
        }

        public bool HasImportStarted
        {
            get { return _hasImportStarted; }
            set
            {
                if (_hasImportStarted != value)
                {
                    _hasImportStarted = value;
                    RaisePropertyChanged(() => HasImportStarted);
                }
            }
        }

        public string ImportStatus
        {
            get { return _importStatus; }
            set
            {
                if (_importStatus != value)
                {
                    _importStatus = value;
                    RaisePropertyChanged(() => ImportStatus);
                }
            }
        }

        public int ProgressPercent
        {
            get { return _progressPercent; }
            set
            {
                if (_progressPercent != value)
                {
                    _progressPercent = value;
                    RaisePropertyChanged(() => ProgressPercent);
                }
            }
        }

        public string ImportLog
        {
            get { return _importLog; }
            set
            {
                if (_importLog != value)
                {
                    _importLog = value;
                    RaisePropertyChanged(() => ImportLog);
                }
            }
        }

        /// <summary>
        /// Setting true also raises ImportFinished, ticks DoNotShowAgain and hides that option, so
        /// a finished import is not offered again.
        /// </summary>
        public bool ImportFinishedSuccessfully
        {
            get { return _importFinishedSuccessfully; }
            set
            {
                if (_importFinishedSuccessfully != value)
                {
                    _importFinishedSuccessfully = value;
                    RaisePropertyChanged(() => ImportFinishedSuccessfully);
                    RaisePropertyChanged(() => ImportFinished);
                    if(value)
                    {
                        DoNotShowAgain = true;
                        DoNotShowAgainVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        public bool ImportFinishedUnsuccessfully
        {
            get { return _importFinishedUnsuccessfully; }
            set
            {
                if (_importFinishedUnsuccessfully != value)
                {
                    _importFinishedUnsuccessfully = value;
                    RaisePropertyChanged(() => ImportFinishedUnsuccessfully);
                    RaisePropertyChanged(() => ImportFinished);
                }
            }
        }

        /// <summary>
        /// Derived from both flags. Each flag's setter raises the change for this property as well.
        /// </summary>
        public bool ImportFinished
        {
            get { return _importFinishedSuccessfully || _importFinishedUnsuccessfully; }
        }

        private bool _doNotShowAgain;
        public bool DoNotShowAgain
        {
            get { return _doNotShowAgain; }
            set
            {
                if (_doNotShowAgain != value)
                {
                    _doNotShowAgain = value;
                    // This only changes the in-memory setting. It is written to disk when
                    // Settings.Save is called, as DoWork does.
                    Properties.Settings.Default.PromptedForImport = value;
                    RaisePropertyChanged(() => DoNotShowAgain);
                }
            }
        }

        private Visibility _doNotShowAgainVisibility;
        public Visibility DoNotShowAgainVisibility
        {
            get { return _doNotShowAgainVisibility; }
            set
            {
                if (_doNotShowAgainVisibility != value)
                {
                    _doNotShowAgainVisibility = value;
                    RaisePropertyChanged(() => DoNotShowAgainVisibility);
                }
            }
        }

        public ICommand BeginImportCommand
        {
            get { return _beginImportCommand; }
        }

        /// <summary>
        /// Runs on the worker thread, so every property set here raises PropertyChanged from that
        /// thread.
        /// </summary>
        private void DoWork(object sender, DoWorkEventArgs e)
        {
            // The log and the success flag are reset so that a repeated run starts from a clean
            // state.
            ImportLog = "";
            HasImportStarted = true;
            ImportFinishedSuccessfully = false;

            DataImporter dataImporter = new DataImporter(_importPath);

            // Each message is appended with a CRLF, and each append raises an ImportLog change.
            dataImporter.LogCallback = x => ImportLog += x + "\r\n";
            dataImporter.ProgressCallback = (p, s) =>
                                            {
                                                ProgressPercent = p;
                                                ImportStatus = s;
                                            };

            try
            {
                // Data that is already there is cleared first, so a second import does not
                // duplicate projects. A failure here ends the import as failed.
                if (DatabaseHasData) dataImporter.ClearBeforeReimport();
                dataImporter.ImportProjects();
                // When AlwaysImportOnRun is set, the prompt flag is left as it is, so the import
                // is offered again on later runs.
                if (!Properties.Settings.Default.AlwaysImportOnRun) Properties.Settings.Default.PromptedForImport = true;
                Properties.Settings.Default.Save();
                // Progress drops back to 0 on both the success and the failure path.
                ProgressPercent = 0;
                ImportStatus = "Import completed successfully... You may now close this window.";
                ImportFinishedSuccessfully = true;
            }
            catch (Exception ex)
            {
                // The exception message is added after a blank line so it stands apart from the
                // importer's own log lines.
                ImportLog += "\r\n" + ex.Message;
                ProgressPercent = 0;
                ImportStatus = "Error during import!";
                ImportFinishedUnsuccessfully = true;
                MessageBox.Show("There was an error importing existing projects.\nPlease contact Velbevo for support.");
            }
        }
    }
}
