/*
 * Code-behind of the ribbon main window. It opens projects from the recent list, the search dialog
 * or the new-project button, each in a window of its own obtained from the App. A startup window
 * that gave way to a project closes when it holds no changes. Other ribbon buttons open modal
 * dialogs owned by this window for companies, people, agents, settings and fluids. Loading
 * restores the saved window size, position and list split within the work area, and closing stores
 * them again if the window was loaded and left in normal state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fluent;
using System.ComponentModel;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.ViewModel;

namespace MelveVo.View
{
	public partial class MainWindowView : Fluent.RibbonWindow
	{
		/// <summary>
		/// Set only at the end of the load handler, so a window that never loaded does not
		/// overwrite the saved geometry.
		/// </summary>
		private bool _wasLoaded = false;
		private RelayCommand<ProjectSearchResult> _openProjectCommand;

		#region Constructors

		public MainWindowView()
		{
			InitializeComponent();
			// hide Spanish locale for now
			LocaleToggleButton.Visibility = Visibility.Collapsed;

			// Enter on the recent projects opens the selected one.
			MRUTabControl.InputBindings.Add(new KeyBinding(OpenProjectCommand, Key.Enter, ModifierKeys.None));

			// The collector reports the validity and errors of the project properties area; they
			// land on its ProjectViewModel and are dropped when the DataContext is something else.
			new ValidationErrorCollector(ProjectPropertiesExpander, (isValid, errors) =>
			{
				var project = ProjectPropertiesExpander.DataContext as ProjectViewModel;
				if (project == null)
					return;
				project.IsValid = isValid;
				project.ValidationErrors = errors;
			});
		}

		#endregion

		/// <summary>
		/// Opens a recent project in a window of its own; without a parameter, the one selected in
		/// the recent list.
		/// </summary>
		public RelayCommand<ProjectSearchResult> OpenProjectCommand
		{
			get
			{
				// Made once and kept, so the Enter key binding added in the constructor and any
				// later caller share one instance.
				return _openProjectCommand ?? (_openProjectCommand = new RelayCommand<ProjectSearchResult>(entry =>
				{
					// The Enter binding passes no parameter, so it ends up here with the selected
					// recent entry.
					entry = entry ?? MRUListBox.SelectedItem as ProjectSearchResult;
					if (entry != null && OpenProject(entry))
						GiveWayIfStartupWindow();
				}));
			}
		}

		/// <summary>
		/// False when the project is no longer in the database; it then leaves the recent list.
		/// </summary>
		private bool OpenProject(ProjectSearchResult entry)
		{
			var window = ((App)Application.Current).OpenProjectWindow(entry.ProjectID);
			if (window == null)
			{
				MessageBox.Show(String.Format("Project '{0}' is no longer in the database.", entry.ProjectName), "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				MRUListViewModel.Instance.VoidEntry(entry);
				return false;
			}
			window.Show();
			window.Activate();
			return true;
		}

		/// <summary>
		/// The startup window closes once a project is opened from it, unless something was entered
		/// in it.
		/// </summary>
		private void GiveWayIfStartupWindow()
		{
			var vm = DataContext as MainWindowViewModel;
			if (vm != null && vm.IsStartupWindow && !vm.Project.HasChanges)
				Close();
		}

		private void NewButton_Click(object sender, RoutedEventArgs e)
		{
			var window = ((App)Application.Current).NewProjectWindow();
			window.Show();
			window.Activate();
			GiveWayIfStartupWindow();
		}

		private void OpenButton_Click(object sender, RoutedEventArgs e)
		{
			// The search view model is disposed once the dialog closes and the chosen projects are
			// opened.
			using (var vm = new ProjectSearchViewModel())
			{
				// Lists every project at first, as the view model locator does.
				vm.ReturnAllProjects = true;
				vm.ExecuteSearch();
				var dlg = new ProjectSearchView { DataContext = vm, Owner = this };
				if (dlg.ShowDialog() != true)
					return;
				bool opened = false;
				// Using |= rather than || still calls OpenProject for every selected entry after
				// one succeeds; one success is enough to let the startup window give way.
				foreach (var entry in vm.SelectedProjects.ToArray())
					opened |= OpenProject(entry);
				if (opened)
					GiveWayIfStartupWindow();
			}
		}

		private void ManageCompaniesButton_Click(object sender, RoutedEventArgs e)
		{
			var vm = new CompanySearchViewModel
			{
				SearchType = CompanySearchViewModel.SearchTypes.All,
				AllowChangeSearchType = true,
				EditMode = true
			};
			vm.ExecuteSearch();
			new GenericSearchView { DataContext = vm, Owner = this }.ShowDialog();
		}

		private void ManagePeopleButton_Click(object sender, RoutedEventArgs e)
		{
			var vm = new PersonSearchViewModel
			{
				SearchType = PersonSearchViewModel.SearchTypes.All,
				AllowChangeSearchType = true,
				EditMode = true
			};
			vm.ExecuteSearch();
			new GenericSearchView { DataContext = vm, Owner = this }.ShowDialog();
		}

		private void AgentInfoButton_Click(object sender, RoutedEventArgs e)
		{
			using (var vm = new AgentInfoViewModel())
				new AgentInfoView { DataContext = vm, Owner = this }.ShowDialog();
		}

		private void SettingsButton_Click(object sender, RoutedEventArgs e)
		{
			// The dialog saves the settings itself when OK is pressed.
			new SettingsView { DataContext = new SettingsViewModel(), Owner = this }.ShowDialog();
		}

		private void ButtonForUpdates_Click(object sender, RoutedEventArgs e)
		{
			((App)Application.Current).CheckForUpdates();
		}

		private void ButtonForBugs_Click(object sender, RoutedEventArgs e)
		{
			Mail.SubmitBugWithErrorLog();
		}

		private void ExitButton_Click(object sender, RoutedEventArgs e)
		{
			var app = (App)Application.Current;
			if (app.PromptCloseAll())
				app.ShutdownImmediately();
		}

		private void ManageFluidsButton_Click(object sender, RoutedEventArgs e)
		{
			var vm = new FluidManageViewModel();
			var dlg = new FluidManageView { DataContext = vm, Owner = this };
			// Save and close, and cancel, end through the view model's CloseCommand.
			vm.RequestClose += (s, args) => dlg.Close();
			dlg.ShowDialog();
		}

		private void LocaleToggle_Click(object sender, RoutedEventArgs e)
		{
			// Spanish culture names such as "es" or "es-MX" switch back to the installed UI
			// culture; any other culture switches to Spanish.
			Boolean showingSpanish =
				( WPFLocalizeExtension.Engine.LocalizeDictionary.Instance.Culture.Name.StartsWith("es", StringComparison.CurrentCultureIgnoreCase) );
						
			if ( !showingSpanish )
				((App)Application.Current).UpdateLanguage("es");
			else
				((App)Application.Current).UpdateLanguage(System.Globalization.CultureInfo.InstalledUICulture.IetfLanguageTag);
		}

		private void RibbonWindow_Closing(object sender, CancelEventArgs e)
		{
			// Raising LostFocus on the focused TextBox lets a binding that updates on lost focus
			// push the typed text before the window goes.
			if (Keyboard.FocusedElement is TextBox)
				Keyboard.FocusedElement.RaiseEvent(new RoutedEventArgs(FocusManager.LostFocusEvent));
		}

		private void RibbonRecentsButton_Click(object sender, RoutedEventArgs e)
		{
			backstage.IsOpen = true;
			backstageTabControl.SelectedItem = RecentItemsBackstageTabItem;
		}

		private void PrintCommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			// Reuses the print button handler, which reads neither argument, so nulls are passed.
			RibbonPrintProjectButton_Click(null, null);
			e.Handled = true;
		}

		private void RibbonPrintProjectButton_Click(object sender, RoutedEventArgs e)
		{
			backstage.IsOpen = true;
			backstageTabControl.SelectedItem = PrintBackstageTabItem;
		}

		private void CloseBackstageOnClick(object sender, RoutedEventArgs e)
		{
			backstage.IsOpen = false;
		}

		private void MRUTabControlOnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// For each key binding on the tab control whose plain key matches the press, the
			// backstage is closed and the command runs; marking the key handled keeps it from
			// reaching other handlers.
			foreach (InputBinding ib in MRUTabControl.InputBindings)
			{
				KeyBinding keyBinding = ib as KeyBinding;
				if (keyBinding != null)
				{
					KeyGesture kg = keyBinding.Gesture as KeyGesture;
					if (kg != null && kg.Key == e.Key && kg.Modifiers == 0)
					{
						backstage.IsOpen = false;
						e.Handled = true;
						keyBinding.Command.Execute(keyBinding.CommandParameter);
					}
				}
			}
		}


		private void CloseBackstageOnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			backstage.IsOpen = false;
		}

		private void OnMainWindowViewClosed(object sender, EventArgs e)
		{
			// Geometry is kept only in normal state, so a maximized or minimized window leaves the
			// last normal size in the settings.
			if (_wasLoaded &&
				this.WindowState == System.Windows.WindowState.Normal)
			{
				Properties.Settings mySettings = Properties.Settings.Default;

				mySettings.LastWindowW = this.Width;
				mySettings.LastWindowH = this.Height;
				mySettings.LastWindowX = this.Left;
				mySettings.LastWindowY = this.Top;
				mySettings.LastWindowSplit = this.SizingListGridColumn.Width.Value;
				mySettings.Save();
			}

			((App)Application.Current).WindowClosed();
		}

		private void OnRibbonWindowLoaded(object sender, RoutedEventArgs e)
		{
			Properties.Settings mySettings = Properties.Settings.Default;

			Rect desktopWorkingArea = SystemParameters.WorkArea;

			// Saved sizes of zero or less fall back to the current size; the result is at least
			// 800 by 700 yet never larger than the work area. For example, a saved width of 2500
			// on a 1920-wide area gives 1920.
			this.Width = Math.Min(Math.Max(( mySettings.LastWindowW > 0 ? mySettings.LastWindowW : this.Width), 800), desktopWorkingArea.Width);
			this.Height = Math.Min(Math.Max(( mySettings.LastWindowH > 0 ? mySettings.LastWindowH : this.Height), 700), desktopWorkingArea.Height);

			// A negative saved position falls back to the current one; the position is then
			// limited so the window ends inside the work area. For example, X 1200 with width 1000
			// on a 1920-wide area gives 920.
			this.Left = Math.Max(Math.Min(( mySettings.LastWindowX >= 0 ? mySettings.LastWindowX : this.Left), desktopWorkingArea.Width - this.Width), desktopWorkingArea.Left);
			this.Top = Math.Max(Math.Min(( mySettings.LastWindowY >= 0 ? mySettings.LastWindowY : this.Top), desktopWorkingArea.Height - this.Height), desktopWorkingArea.Top);

			// The list split may take at most half of the ribbon's width.
			SizingListGridColumn.Width = new GridLength(Math.Min(mySettings.LastWindowSplit, ribbon.ActualWidth / 2));

			_wasLoaded = true;

			// The startup window offers the recent projects first, when there are any.
			var vm = DataContext as MainWindowViewModel;
			if (vm != null && vm.IsStartupWindow && MRUListViewModel.Instance.Entries != null)
				RibbonRecentsButton_Click(null, null);
		}

		private void ValveSizingsListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (ValveSizingsListBox.SelectedItem == null)
				CurrentWorkspaceContentControl.Content = null;
			else
			{
				// A fresh ValveSizingView is built for every selection and bound to the selected
				// sizing.
				ValveSizingView myChildView = new ValveSizingView
				{
					DataContext = ValveSizingsListBox.SelectedItem
				};

				CurrentWorkspaceContentControl.Content = myChildView;
			}
		}


	}
}
