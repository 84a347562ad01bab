/*
 * Backs a workspace for editing the fluid list: every fluid is loaded from one database context,
 * wrapped in a FluidViewModel, and edits stay tracked in that context until Save writes them. Add,
 * copy and remove change the context and the observable list together. The collection-changed
 * handler subscribes to each item's PropertyChanged, so item edits raise the workspace HasChanges
 * flag and renames re-sort the list. Save detaches valve sizings from deleted fluids, saves the
 * context, relays added, removed and updated IDs to the App, then clears every change flag.
 * Leaving a selected fluid that has validation errors is refused.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GalaSoft.MvvmLight.CommandWpf;
using MelveVo.Localization;
using MelveVo.Properties;
using QuaraRen;
using QuaraRen.Data.Domain;

namespace MelveVo.ViewModel
{
	using GalaSoft.MvvmLight;
	using System.Collections.ObjectModel;
	using System.ComponentModel;

	public class FluidManageViewModel : WorkspaceViewModel
	{
		/// <summary>
		/// One context lives as long as the view model, so edits, additions and removals all stay
		/// pending in it until SaveChanges.
		/// </summary>
		private VelbevoEntities _context;
		private ObservableCollection<FluidViewModel> _fluidList;
		/// <summary>
		/// Holds only fluids that already had a database ID (FluidID &gt; 0). It is used by Save
		/// and to keep their names reserved until then.
		/// </summary>
		private List<Fluid> _removedFluids = new List<Fluid>();
		public FluidManageViewModel()
		{
			_context = Database.NewDefaultContext();

			_fluidList = new ObservableCollection<FluidViewModel>();
			_fluidList.CollectionChanged += FluidListOnCollectionChanged;
			_fluidListPublic = new ReadOnlyObservableCollection<FluidViewModel>(_fluidList);

			// OrderByDescending on the bool puts custom fluids first, then names sort
			// case-insensitively. Built-in fluids open read-only.
			_context.Fluids.OrderByDescending(e => e.IsCustomFluid).ThenBy(e => e.Name.ToLower()).ToList().ForEach(e =>
				_fluidList.Add(new FluidViewModel(e)
				{
					IsReadOnly = !e.IsCustomFluid,
					FluidNameValidator = ValidateFluidName
				}));

			// Each Add during loading fires FluidListOnCollectionChanged, which sets HasChanges.
			// This resets it so a freshly opened list counts as unchanged.
			HasChanges = false;
		}

		#region Properties

		public override string DisplayName
		{
			// Shows "Fluids*" while there are unsaved changes.
			get { return $"Fluids{(HasChanges ? "*" : "")}"; }
		}

		#region HasChanges

		private bool _hasChanges;

		public bool HasChanges
		{
			get { return _hasChanges; }
			set
			{
				if (_hasChanges != value)
				{
					_hasChanges = value;
					RaisePropertyChanged(() => HasChanges);
					// DisplayName is derived from HasChanges, so its binding needs its own
					// notification.
					RaisePropertyChanged(() => DisplayName);
				}
			}
		}

		#endregion

		#endregion

		#region WindowClosingCommand

		private RelayCommand<CancelEventArgs> _windowClosingCommand;

		public RelayCommand<CancelEventArgs> WindowClosingCommand
		{
			get
			{
				if (null == _windowClosingCommand)
				{
					_windowClosingCommand = new RelayCommand<CancelEventArgs>(e =>
					{
						// A false result from PromptClose cancels the window close.
						e.Cancel = !PromptClose();
					});
				}
				return _windowClosingCommand;
			}
		}

		/// <summary>
		/// Returns true when closing may go ahead. Cancel is the default answer, and with no
		/// changes it returns true without asking. On Yes, only the currently selected fluid's
		/// errors are checked before saving.
		/// </summary>
		public bool PromptClose()
		{
			if (HasChanges)
				switch (MessageBox.Show(
					"You have made changes to the fluid data. Do you want to save before closing?", "Confirm",
					MessageBoxButton.YesNoCancel, MessageBoxImage.Question, MessageBoxResult.Cancel))
				{
					case MessageBoxResult.Yes:
						// Prefers the view model's validation errors and falls back to the model's
						// Error text.
						var errors = SelectedFluid?.ValidationErrors ?? SelectedFluid?.Model.Error;
						if (errors != null)
						{
							MessageBox.Show($"Fluid data can't be saved until you correct all input errors.\n\n{errors}",
								"Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
							return false;
						}

						return Save();
					case MessageBoxResult.No:
						return true;
					case MessageBoxResult.Cancel:
						return false;
				}

			return true;
		}

		public bool Save()
		{
			// Unsaved additions are the tracked entities with FluidID 0. The same objects are read
			// again after saving, so any key the save assigns shows in the relayed IDs.
			var addedFluids = _context.Fluids.Local.Where(f => f.FluidID == 0).ToArray();
			// New fluids are left out of the updated set; they are reported through the added set.
			var updatedFluids = _fluidList.Where(fvm => fvm.HasChanges && !fvm.IsNew).Select(fvm => fvm.Model.FluidID).ToArray();

			try
			{
				// Cast to int? so Contains can be compared with the nullable FluidID and
				// FluidTPGID columns.
				var removedFluids = _removedFluids.Select(f => (int?)f.FluidID).ToArray();
				_context.ValveSizings.Where(e => removedFluids.Contains(e.FluidID)).ToList().ForEach(e => e.FluidID = null);
				_context.ValveSizings.Where(e => removedFluids.Contains(e.FluidTPGID)).ToList().ForEach(e => e.FluidTPGID = null);

				// Valve sizings are cleared first, in the same save, so none keep a reference to a
				// deleted fluid.
				_context.SaveChanges();
			}
			catch (Exception ex)
			{
				MessageBox.Show($"There was an error saving changes to fluid data.{ex.Message}");
				return false;
			}

			((App)System.Windows.Application.Current).RelayFluidChanges(addedFluids.Select(f => f.FluidID).ToArray(),
				_removedFluids.Select(f => f.FluidID).ToArray(), updatedFluids);

			HasChanges = false;
			foreach (var vm in _fluidList)
				vm.HasChanges = false;

			// Removals are now persisted, so their names stop being reserved.
			_removedFluids.Clear();

			return true;
		}

		#endregion

		#region SaveAndCloseCommand

		private RelayCommand _saveAndCloseCommand;

		public RelayCommand SaveAndCloseCommand
		{
			get
			{
				if (null == _saveAndCloseCommand)
				{
					_saveAndCloseCommand = new RelayCommand(() =>
					{
						if (Save())
							CloseCommand.Execute(null);
					}, () => SelectedFluid == null || SelectedFluid.IsValid);
				}
				return _saveAndCloseCommand;
			}
		}

		#endregion

		#region CancelCommand

		private RelayCommand _cancelCommand;

		public RelayCommand CancelCommand
		{
			get
			{
				if (null == _cancelCommand)
				{
					_cancelCommand = new RelayCommand(() =>
					{
						// Asks for confirmation only when there are changes. Clearing HasChanges
						// first means a later PromptClose returns true without asking again.
						if (!HasChanges || HasChanges && MessageBox.Show("Are you sure you want to abandon your changes to the fluid data?", "Confirm",
							MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Cancel) == MessageBoxResult.Yes)
						{
							HasChanges = false;
							CloseCommand.Execute(null);
						}
					});
				}
				return _cancelCommand;
			}
		}

		#endregion

		#region Fluids

		/// <summary>
		/// Returns null when the name is free, otherwise an error message. Names clash only between
		/// fluids of the same kind, ignoring case. For example, custom "Brine" clashes with custom
		/// "BRINE", but a custom "Water" may share its name with a built-in "water".
		/// </summary>
		private string ValidateFluidName(FluidViewModel vm, string proposedName)
		{
			bool conflict = _fluidList.Any(e => !ReferenceEquals(e, vm) &&
												 e.Model.IsCustomFluid == vm.Model.IsCustomFluid &&
												 e.Name.Equals(proposedName, StringComparison.CurrentCultureIgnoreCase));

			return conflict ? $"'{proposedName}'\nThis name is already taken by another fluid of this type." : null;
		}

		/// <summary>
		/// A Move raised by ResortList carries the item in both OldItems and NewItems. Its handler
		/// is removed and added back, and HasChanges becomes true.
		/// </summary>
		private void FluidListOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.OldItems != null)
			{
				foreach (FluidViewModel item in e.OldItems)
					item.PropertyChanged -= OnFluidViewModelPropertyChanged;
				HasChanges = true;
			}

			if (e.NewItems != null)
			{
				foreach (FluidViewModel item in e.NewItems)
					item.PropertyChanged += OnFluidViewModelPropertyChanged;
				HasChanges = true;
			}
		}

		/// <summary>
		/// Works out the target order on a snapshot, then moves each item to its target index in
		/// ascending order, so earlier positions stay fixed. For example, [B, A] sorts to A→0, B→1:
		/// A moves from 1 to 0, giving [A, B], and B is already at 1.
		/// </summary>
		private void ResortList()
		{
			_fluidList.OrderByDescending(vm => vm.Model.IsCustomFluid).ThenBy(vm => vm.Name, StringComparer.CurrentCultureIgnoreCase).Select((vm, index) => new
			{
				vm,
				index
			}).ToList().ForEach(y => _fluidList.Move(_fluidList.IndexOf(y.vm), y.index));
		}

		private readonly ReadOnlyObservableCollection<FluidViewModel> _fluidListPublic;
		/// <summary>
		/// A read-only wrapper, so the view sees changes but cannot add or remove items itself.
		/// </summary>
		public ReadOnlyObservableCollection<FluidViewModel> Fluids => _fluidListPublic;

		private FluidViewModel _selectedFluid;

		/// <summary>
		/// If the previous fluid has errors, the field is restored at ContextIdle priority. The
		/// restore and its notifications run after the current selection change has been processed,
		/// and the new value is never announced.
		/// </summary>
		public FluidViewModel SelectedFluid
		{
			get { return _selectedFluid; }
			set
			{
				if (_selectedFluid != value)
				{
					var origValue = _selectedFluid;
					_selectedFluid = value;

					if (origValue != null)
					{
						string errors;
						if ((errors = origValue.ValidationErrors ?? origValue.Model.Error) != null)
						{
							MessageBox.Show($"Fluid \"{(origValue.Model.IsCustomFluid ? "*" : "")}{origValue.Model.Name}\" has errors that must be corrected before selecting a different fluid!\n\n{errors}",
								"Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
							// Can't allow the selection to change while in an invalid state. This is necessary for an edge case. Start editing, a fluid makes itself invalid, don't save, hit delete. If we didn't
							// do this then all of the editor windows would be disabled when subsequently choosing a different fluid from the list.

							System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => /* using BeginInvoke to store an "action", whose process will be initiated when the Context is idle*/
							{ 
								_selectedFluid = origValue;
								RaisePropertyChanged(() => SelectedFluid);
								RaisePropertyChanged(() => IsFluidSelected);
							}), DispatcherPriority.ContextIdle);
							return;
						}
					}

					RaisePropertyChanged(() => SelectedFluid);
					RaisePropertyChanged(() => IsFluidSelected);
				}
			}
		}

		/// <summary>
		/// HasChanges is OR-ed in, so an item can raise the workspace flag but never clear it.
		/// </summary>
		private void OnFluidViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FluidViewModel svm = (FluidViewModel)sender;
			// The name is taken from the expression, so a renamed member updates it too.
			if (e.PropertyName == MembersOf<FluidViewModel>.GetName(m => m.HasChanges)) // Not using a hard-coded string to have a programmatic reference (refactoring)
				HasChanges |= ((FluidViewModel)sender).HasChanges;
			// The indexer returns the validation message for Name; the list is re-sorted only when
			// there is none.
			if (e.PropertyName == svm.MemberName(m => m.Name)) // Not using this hard-coded string anymore to have a programmatic reference (refactoring)
				if (((FluidViewModel)sender)[svm.MemberName(m => m.Name)] == null) // We only want to do sorting if the new fluid name isn't in error
					ResortList();
		}

		public bool IsFluidSelected => _selectedFluid != null;

		#endregion

		#region SelectionChangedCommand

		private RelayCommand<SelectionChangedEventArgs> _selectionChangedCommand;

		public RelayCommand<SelectionChangedEventArgs> SelectionChangedCommand
		{
			get
			{
				if (null == _selectionChangedCommand)
				{
					_selectionChangedCommand = new RelayCommand<SelectionChangedEventArgs>(
						e =>
						{
							// A selection change that only removes items leaves no fluid selected.
							SelectedFluid = e.AddedItems.Count > 0 ? (FluidViewModel) e.AddedItems[0] : null;
						});
				}
				return _selectionChangedCommand;
			}
		}

		#endregion

		private string GetUniqueFluidname(string desiredName)
		{
			// Names of fluids pending deletion count as used, so a new or copied fluid cannot take
			// one before the removal is saved.
			var usedNames = _fluidList.Select(e => e.Model.Name).Concat(_removedFluids.Select(f => f.Name));
			return Database.GetUniqueName(usedNames, desiredName, 200);
		}

		/// <summary>
		/// Fills only missing units. Pressure unit/gauge pairs are always reset for a new fluid. A
		/// copy keeps its pairs only when DataCache.PressureAndGaugeUnits lists that exact pair.
		/// </summary>
		private void SetFluidDefaultUnits(Fluid f, bool isCopy)
		{
			if (null == f.TemperatureUnit)
				f.TemperatureUnit = Settings.Default.DefaultTemperatureUnit;

			if (!isCopy || !DataCache.PressureAndGaugeUnits.Any(t => t.Tag.Item1 == f.PressureUnit.Unit && t.Tag.Item2 == f.PressureUnit.Gauge))
			{
				// Add this or set default values so that the fluid groupbox's combobox "SelectedValue" bindings don't return null. Null messes up the UI.
				f.PressureUnit.Unit = Settings.Default.DefaultPressureUnit;
                f.PressureUnit.Gauge = Settings.Default.DefaultPressureGauge;
			}

			if (!isCopy || !DataCache.PressureAndGaugeUnits.Any(t => t.Tag.Item1 == f.CriticalPressureUnit.Unit && t.Tag.Item2 == f.CriticalPressureUnit.Gauge))
			{
                f.CriticalPressureUnit.Unit = Settings.Default.DefaultCriticalPressureUnit;
                f.CriticalPressureUnit.Gauge = Settings.Default.DefaultCriticalPressureGauge;
            }

			if (null == f.CriticalTemperatureUnit)
				f.CriticalTemperatureUnit = Settings.Default.DefaultCriticalTemperatureUnit;

			if (!isCopy || !DataCache.PressureAndGaugeUnits.Any(t => t.Tag.Item1 == f.VaporPressureUnit.Unit && t.Tag.Item2 == f.VaporPressureUnit.Gauge))
			{
                f.VaporPressureUnit.Unit = Settings.Default.DefaultVaporPressureUnit;
                f.VaporPressureUnit.Gauge = Settings.Default.DefaultVaporPressureGauge;
            }

			if (null == f.ViscosityUnit)
				f.ViscosityUnit = Settings.Default.DefaultViscosityUnit;
		}

		#region AddFluidCommand

		private RelayCommand _addFluidCommand;

		public RelayCommand AddFluidCommand
		{
			get
			{
				if (null == _addFluidCommand)
				{
					_addFluidCommand = new RelayCommand(() =>
					{
						// New fluids are always custom, with a name made unique from "New Fluid".
						var f = new Fluid{Name = GetUniqueFluidname("New Fluid"), IsCustomFluid = true, AllowValveSizingAsGas = true /*This is because this property can't be null, so for UI purposes, default to this.*/};

						SetFluidDefaultUnits(f, false);

						// Added to the context with FluidID 0, so Save counts it among the added
						// fluids.
						_context.Fluids.Add(f);
						var vm = new FluidViewModel(f)
						{
							IsReadOnly = false,
							FluidNameValidator = ValidateFluidName
						};

						_fluidList.Add(vm);
						// Adding puts the item at the end; re-sorting places it among the other
						// custom fluids before it is selected.
						ResortList();
						SelectedFluid = vm;
					});
				}
				return _addFluidCommand;
			}
		}

		#endregion

		#region RemoveFluidCommand

		private RelayCommand _removeFluidCommand;

		public RelayCommand RemoveFluidCommand
		{
			get
			{
				if (null == _removeFluidCommand)
				{
					_removeFluidCommand = new RelayCommand(() =>
					{
						var selectedFluid = SelectedFluid;
						if (selectedFluid != null)
						{
							string msg = Database.DefaultUseLocal
								? $"'{selectedFluid.Model.PrefixedName}'\nAre you sure you want to delete this fluid?\n\nDoing so will clear out any of its usages including any opened projects."
								: $"'{selectedFluid.Model.PrefixedName}'\nAre you sure you want to delete this fluid?\n\nDoing so will clear out any of its usages, including any opened projects, and may disrupt other user's work by preventing them from saving a sizing that uses this.";

							if (MessageBox.Show(msg, "Confirm", MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No) == MessageBoxResult.No)
								return;

							// A fluid added and removed before saving has no ID, so it is only
							// dropped from the context and not reported as removed.
							if (selectedFluid.Model.FluidID > 0)
								_removedFluids.Add(selectedFluid.Model);
							// Selection is cleared before the fluid leaves the context and the
							// list, which runs the setter's error check on this fluid.
							SelectedFluid = null;
							_context.Fluids.Remove(selectedFluid.Model);
							_fluidList.Remove(selectedFluid);
						}
					});
				}
				return _removeFluidCommand;
			}
		}

		#endregion

		#region CopyFluidCommand

		private RelayCommand _copyFluidCommand;

		public RelayCommand CopyFluidCommand
		{
			get
			{
				if (null == _copyFluidCommand)
				{
					_copyFluidCommand = new RelayCommand(() =>
					{
						var selectedFluid = SelectedFluid;
						if (selectedFluid != null)
						{
							// The clone gets ID 0 so Save treats it as new. It gets a unique name
							// based on the source, and it becomes custom even when copied from a
							// built-in fluid.
							var n = selectedFluid.Model.DeepClone(true);
							n.FluidID = 0;
							n.Name = GetUniqueFluidname(n.Name);
							n.IsCustomFluid = true;
							if (n.AllowValveSizingAsGas && n.AllowValveSizingAsLiquid) // Gas & Liquid combo not supported by valve sizer
								n.AllowValveSizingAsLiquid = false;

							// isCopy is true, so copied pressure units are kept where they are
							// recognized.
							SetFluidDefaultUnits(n, true);

							_context.Fluids.Add(n);

							var vm = new FluidViewModel(n)
							{
								IsReadOnly = false,
								FluidNameValidator = ValidateFluidName
							};

							_fluidList.Add(vm);
							ResortList();
							SelectedFluid = vm;
						}
					});
				}
				return _copyFluidCommand;
			}
		}

		#endregion
	}
}
