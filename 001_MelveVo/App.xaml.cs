using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using MelveVo.Properties;
using MelveVo.View;
using MelveVo.ViewModel;
using QuaraRen.Data.Domain;
using WPFLocalizeExtension.Engine;

namespace MelveVo
{
    /// <summary>
    /// Sets up the database and the error log, asks for the agent, offers the import of legacy projects, opens the
    /// project file given on the command line, the last project or a startup window, and checks for
    /// updates in the background. The program ends when no window is left showing.
    /// </summary>
    public partial class App : Application
    {
        private UpdateView _updateView;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
                Logging.WriteLog("MelveVo", ((Exception)args.ExceptionObject).Message, EventLogEntryType.Error, args.ExceptionObject.ToString());

            UpdateLanguage(Settings.Default.Language);

            // The local database file lives in the application data folder; the initializer
            // registered by QuaraRen.Database creates or migrates it here.
            Directory.CreateDirectory(QuaraRen.Database.AppDataFolder);
            AppDomain.CurrentDomain.SetData("DataDirectory", QuaraRen.Database.AppDataFolder);
            using (var context = QuaraRen.Database.NewDefaultContext())
            {
                context.Database.Initialize(false);
                // Until this account is tied to a person, the agent information is asked first.
                if (context.GetCurrentAgent() == null)
                    using (var agentVM = new AgentInfoViewModel())
                        new AgentInfoView { DataContext = agentVM }.ShowDialog();
            }

            PromptForImport();

            var projectFile = e.Args.FirstOrDefault(a => a.EndsWith(".nsp", StringComparison.OrdinalIgnoreCase));
            if (projectFile != null)
                Mail.MelveVoProjectFile.FromFile(projectFile).OpenInNewWindow();
            else
                OpenLastProjectOrStartupWindow();

            _updateView = new UpdateView();
            _updateView.CheckForUpdates(true);
        }

        /// <summary>
        /// Offered until the user ticks "do not show again" or an import succeeds, and on every
        /// run when AlwaysImportOnRun is set; only when a legacy database is found.
        /// </summary>
        private void PromptForImport()
        {
            if (Settings.Default.PromptedForImport && !Settings.Default.AlwaysImportOnRun)
                return;

            var importVM = new ProjectImportViewModel();
            if (!importVM.CanImport)
                return;

            var importView = new ProjectImportView { DataContext = importVM };
            importVM.RequestClose += (sender, args) =>
            {
                if (!importView.IsWindowClosing)
                    importView.Close();
            };
            importView.ShowDialog();
            Settings.Default.Save();
        }

        private void OpenLastProjectOrStartupWindow()
        {
            if (Settings.Default.OpenLastProjectOnStartup)
            {
                var recent = MRUListViewModel.Instance.Entries;
                if (recent != null)
                {
                    var lastWindow = OpenProjectWindow(recent[0].ProjectID);
                    if (lastWindow != null)
                    {
                        lastWindow.Show();
                        return;
                    }
                }
            }

            var window = NewProjectWindow();
            ((MainWindowViewModel)window.DataContext).IsStartupWindow = true;
            window.Show();
        }

        /// <summary>
        /// A window with a new, empty project in a context of its own.
        /// </summary>
        public MainWindowView NewProjectWindow()
        {
            var context = QuaraRen.Database.NewDefaultContext();
            DataCache.CloneAndAttachCachedData(context);
            var project = new Project();
            context.Projects.Add(project);
            return NewProjectWindow(project, context);
        }

        /// <summary>
        /// Loads a saved project into a new context and window, and puts it first in the recent
        /// list. Null when the project is no longer in the database.
        /// </summary>
        public MainWindowView OpenProjectWindow(int projectID)
        {
            var context = QuaraRen.Database.NewDefaultContext();
            DataCache.CloneAndAttachCachedData(context);
            var project = context.ProjectsInclusive().FirstOrDefault(p => p.ProjectID == projectID);
            if (project == null)
            {
                context.Dispose();
                return null;
            }

            MRUListViewModel.Instance.AddEntry(projectID);
            return NewProjectWindow(project, context);
        }

        /// <summary>
        /// The window takes over the context and disposes of it when it closes.
        /// </summary>
        public MainWindowView NewProjectWindow(Project project, VelbevoEntities context)
        {
            var window = new MainWindowView { DataContext = new MainWindowViewModel(project, context) };
            window.Closed += (sender, args) => context.Dispose();
            return window;
        }

        /// <summary>
        /// Shows the update window and checks for a newer version in the foreground.
        /// </summary>
        public void CheckForUpdates()
        {
            _updateView.CheckForUpdates(false);
        }

        /// <summary>
        /// An empty language follows the installed Windows UI language.
        /// </summary>
        public void UpdateLanguage(string language)
        {
            var culture = String.IsNullOrEmpty(language) ? CultureInfo.InstalledUICulture : CultureInfo.GetCultureInfo(language);
            LocalizeDictionary.Instance.Culture = culture;
        }

        /// <summary>
        /// Refreshes the cached fluids and passes the saved fluid changes on to every open sizing.
        /// </summary>
        public void RelayFluidChanges(int[] added, int[] removed, int[] updated)
        {
            DataCache.RefreshFluidData();
            foreach (var vm in ProjectWindowModels())
                foreach (var sizing in vm.Project.Workspaces)
                    sizing.UpdateForFluidChanges(added, removed, updated);
        }

        /// <summary>
        /// Checked once the closing or hiding window is done: the program ends when no window is
        /// left showing.
        /// </summary>
        public void WindowClosed()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!Windows.Cast<Window>().Any(w => w.IsVisible))
                    Shutdown();
            }), DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Asks every project window to settle its changes; false as soon as one is cancelled.
        /// </summary>
        public bool PromptCloseAll()
        {
            foreach (var vm in ProjectWindowModels())
                if (!vm.PromptClose())
                    return false;
            return true;
        }

        /// <summary>
        /// Ends the program without asking again: PromptCloseAll has already settled every project.
        /// </summary>
        public void ShutdownImmediately()
        {
            foreach (var vm in ProjectWindowModels())
                vm.Project.HasChanges = false;
            Shutdown();
        }

        private IEnumerable<MainWindowViewModel> ProjectWindowModels()
        {
            return Windows.OfType<MainWindowView>().Select(w => w.DataContext).OfType<MainWindowViewModel>().ToArray();
        }
    }
}
