/*
 * Lets the user switch the units of a valve sizing (pressure with a gauge flag, temperature, vapor
 * pressure, critical pressure, critical temperature and viscosity) and keeps the fluid selection
 * in step with database changes. Each unit setter asks ShouldConvert whether existing case values
 * should be converted, converts every non-null value from the unit still stored on _sizing into
 * the new one, then stores the new unit and raises change notifications. A failed conversion is
 * reported in a message box and leaves that value as it was, but the unit switch still goes ahead.
 * UpdateForFluidChanges loads, detaches or reloads fluids in the context, then rebuilds the cached
 * fluid lists and reapplies fluid data to the cases.
 */
using System;
using System.ComponentModel;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Windows;
using MelveVo.Localization;
using QuaraRen;
using QuaraRen.Data.Domain;
using QuaraRen.Units;
using GongSolutions.Wpf.DragDrop;

namespace MelveVo.ViewModel
{
	public partial class ValveSizingViewModel : WorkspaceViewModel, IDataErrorInfo, IDropTarget
	{
		#region Public Properties

			#region Pressure Units
				/// <summary>
				/// Pressure unit and gauge flag as one tuple; the getter looks up the matching
				/// entry in PressureAndGaugeUnits, and Single throws if there is no match or more
				/// than one.
				/// </summary>
				public Tuple<PressureUnits, bool> PressureAndGaugeUnit
				{
					get
					{
						return PressureAndGaugeUnits.Single(t => t.Tag.Item1 == _sizing.PressureUnit.Unit && t.Tag.Item2 == _sizing.PressureUnit.Gauge).Tag;
					}
					set
					{
						// Only acts when the unit or the gauge flag differs, so re-selecting the
						// current entry neither converts values nor marks changes.
						if (_sizing.PressureUnit.Unit != value.Item1 || _sizing.PressureUnit.Gauge != value.Item2)
						{
							// The counter is decremented in finally, so it is restored even if a
							// conversion or notification throws.
							_makingChanges++;
							try
							{
								// ShouldConvert is told whether any case holds an inlet or outlet
								// pressure; if it returns false, the numbers are kept and simply
								// read in the new unit.
								if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.InletPressure != null || c.OutletPressure != null)))
								{
									foreach (var c in _sizing.ValveSizingCases)
									{
										if (c.InletPressure != null)
										{
											try
											{
												// The old value is built from the unit still stored
												// on _sizing, which is why the new unit is assigned
												// only after this loop.
												c.InletPressure = new Pressure(c.InletPressure.Value, _sizing.PressureUnit.Unit, !_sizing.PressureUnit.Gauge).ConvertTo(value.Item1, value.Item2).ValueAsDec;
											}
											catch (Exception ex)
											{
												// A failed conversion leaves this value unchanged
												// and the loop goes on with the remaining values and
												// cases.
												MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
											}
										}

										if (c.OutletPressure != null)
										{
											try
											{
												c.OutletPressure = new Pressure(c.OutletPressure.Value, _sizing.PressureUnit.Unit, !_sizing.PressureUnit.Gauge).ConvertTo(value.Item1, value.Item2).ValueAsDec;
											}
											catch (Exception ex)
											{
												MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
											}
										}
									}
								}

								_sizing.PressureUnit.Unit = value.Item1;
								_sizing.PressureUnit.Gauge = value.Item2;
								RaisePropertyChanged(() => PressureAndGaugeUnit);
								// The translated text depends on the unit, so it is notified as
								// well.
								RaisePropertyChanged(() => PressureUnitTranslated);
							}
							finally
							{
								_makingChanges--;
							}

							// Placed after the finally block, so it is reached only when nothing
							// threw.
							HasChanges = true;
						}
					}
				}

				public string PressureUnitTranslated
				{
					// Looks up by unit alone; the gauge flag plays no part in the translated text.
					get	{ return DataCache.PressureUnits.Single(t => t.Tag == _sizing.PressureUnit.Unit).Translation; }
				}
			#endregion

			#region Temperature Units
				public TemperatureUnits TemperatureUnit
				{
					get { return _sizing.TemperatureUnit; }
					set
					{
						if (_sizing.TemperatureUnit != value)
						{
							// Same convert-then-store order as the pressure setter, but without
							// the _makingChanges counter and without setting HasChanges.
							if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.Temperature != null)))
							{
								foreach (var c in _sizing.ValveSizingCases)
								{
									if (c.Temperature != null)
									{
										try
										{
											// Temperature conversion takes only the unit; there is
											// no gauge setting.
											c.Temperature = new Temperature(c.Temperature.Value, _sizing.TemperatureUnit).ConvertTo(value).ValueAsDec;
										}
										catch (Exception ex)
										{
											MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
										}
									}
								}
							}

							_sizing.TemperatureUnit = value;
							RaisePropertyChanged(() => TemperatureUnit);
						}
					}
				}
			#endregion

			#region VaporPressure and Gauge Units
				public Tuple<PressureUnits, bool> VaporPressureAndGaugeUnit
				{
					get
					{
						return PressureAndGaugeUnits.Single(t => t.Tag.Item1 == _sizing.VaporPressureUnit.Unit && t.Tag.Item2 == _sizing.VaporPressureUnit.Gauge).Tag;
					}
					set
					{
						if (_sizing.VaporPressureUnit.Unit != value.Item1 || _sizing.VaporPressureUnit.Gauge != value.Item2)
						{
							_makingChanges++;
							try
							{
								// Vapor pressure has its own unit on _sizing, separate from
								// PressureUnit, so changing one does not touch the other.
								if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.VaporPressure != null)))
								{
									foreach (var c in _sizing.ValveSizingCases)
									{
										if (c.VaporPressure != null)
										{
											try
											{
												c.VaporPressure = new Pressure(c.VaporPressure.Value, _sizing.VaporPressureUnit.Unit, !_sizing.VaporPressureUnit.Gauge).ConvertTo(value.Item1, value.Item2).ValueAsDec;
											}
											catch (Exception ex)
											{
												MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
											}
										}
									}
								}

								_sizing.VaporPressureUnit.Unit = value.Item1;
								_sizing.VaporPressureUnit.Gauge = value.Item2;
								RaisePropertyChanged(() => VaporPressureAndGaugeUnit);
							}
							finally
							{
								_makingChanges--;
							}

							HasChanges = true;
						}
					}
				}
			#endregion

			#region CriticalPressure and Gauge Units
				public Tuple<PressureUnits, bool> CriticalPressureAndGaugeUnit
				{
					get
					{
						return PressureAndGaugeUnits.Single(t => t.Tag.Item1 == _sizing.CriticalPressureUnit.Unit && t.Tag.Item2 == _sizing.CriticalPressureUnit.Gauge).Tag;
					}
					set
					{
						if (_sizing.CriticalPressureUnit.Unit != value.Item1 || _sizing.CriticalPressureUnit.Gauge != value.Item2)
						{
							_makingChanges++;
							try
							{
								// CriticalPressure and CriticalPressureTPG share one unit, so both
								// are checked and converted together.
								if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.CriticalPressure != null || c.CriticalPressureTPG != null)))
								{
									foreach (var c in _sizing.ValveSizingCases)
									{
										if (c.CriticalPressure != null)
										{
											try
											{
												c.CriticalPressure = new Pressure(c.CriticalPressure.Value, _sizing.CriticalPressureUnit.Unit, !_sizing.CriticalPressureUnit.Gauge).ConvertTo(value.Item1, value.Item2).ValueAsDec;
											}
											catch (Exception ex)
											{
												MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
											}
										}

										if (c.CriticalPressureTPG != null)
										{
											try
											{
												c.CriticalPressureTPG = new Pressure(c.CriticalPressureTPG.Value, _sizing.CriticalPressureUnit.Unit, !_sizing.CriticalPressureUnit.Gauge).ConvertTo(value.Item1, value.Item2).ValueAsDec;
											}
											catch (Exception ex)
											{
												MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
											}
										}
									}
								}

								_sizing.CriticalPressureUnit.Unit = value.Item1;
								_sizing.CriticalPressureUnit.Gauge = value.Item2;
								RaisePropertyChanged(() => CriticalPressureAndGaugeUnit);
							}
							finally
							{
								_makingChanges--;
							}

							HasChanges = true;
						}
					}
				}
			#endregion

			#region CriticalTemperature Units
				public TemperatureUnits CriticalTemperatureUnit
				{
					get { return _sizing.CriticalTemperatureUnit; }
					set
					{
						if (_sizing.CriticalTemperatureUnit != value)
						{
							// Critical temperature has its own unit, separate from
							// TemperatureUnit.
							if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.CriticalTemperature != null)))
							{
								foreach (var c in _sizing.ValveSizingCases)
								{
									if (c.CriticalTemperature != null)
									{
										try
										{
											c.CriticalTemperature = new Temperature(c.CriticalTemperature.Value, _sizing.CriticalTemperatureUnit).ConvertTo(value).ValueAsDec;
										}
										catch (Exception ex)
										{
											MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
										}
									}
								}
							}

							_sizing.CriticalTemperatureUnit = value;
							RaisePropertyChanged(() => CriticalTemperatureUnit);
						}
					}
				}
			#endregion

			#region Viscosity
				public ViscosityUnits ViscosityUnit
				{
					get { return _sizing.ViscosityUnit; }
					set
					{
						if (_sizing.ViscosityUnit != value)
						{
							// Viscosity conversion depends on each case's specific gravity, passed
							// to ConvertToUsingSpecificGravity.
							if (ShouldConvert(_sizing.ValveSizingCases.Any(c => c.Viscosity != null || c.ViscosityTPG != null)))
							{
								var shownIncorrectViscosityMessage = false;

								foreach (var c in _sizing.ValveSizingCases)
								{
									// A case with a viscosity but a null or zero specific gravity
									// is skipped whole, so its numbers stay as they are while the
									// unit still changes below; for example, three such cases give
									// one message after the loop, not three.
									if ((c.Viscosity != null || c.ViscosityTPG != null) && (c.SpecificGravity == null || c.SpecificGravity == 0))
									{
										shownIncorrectViscosityMessage = true;
										continue;
									}

									if (c.Viscosity != null)
									{
										try
										{
											// The specific gravity is cast from decimal to double;
											// the check above ensures it is neither null nor zero
											// here.
											c.Viscosity = new Viscosity(c.Viscosity.Value, _sizing.ViscosityUnit).ConvertToUsingSpecificGravity(value, (double)c.SpecificGravity.Value).ValueAsDec;
										}
										catch (Exception ex)
										{
											MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
										}
									}

									if (c.ViscosityTPG != null)
									{
										try
										{
											c.ViscosityTPG = new Viscosity(c.ViscosityTPG.Value, _sizing.ViscosityUnit).ConvertToUsingSpecificGravity(value, (double)c.SpecificGravity.Value).ValueAsDec;
										}
										catch (Exception ex)
										{
											MessageBox.Show("Can't perform conversion. " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
										}
									}
								}

								if (shownIncorrectViscosityMessage)
									MessageBox.Show("Couldn't convert at least one viscosity value since specific gravity was missing or 0!", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
							}

							// The unit is stored even when some values were skipped or failed to
							// convert.
							_sizing.ViscosityUnit = value;
							RaisePropertyChanged(() => ViscosityUnit);
						}
					}
				}
			#endregion

		#endregion

		/// <summary>
		/// Each array holds FluidID values; a null or empty array is ignored.
		/// </summary>
		public void UpdateForFluidChanges(int[] newFluids, int[] removedFluids, int[] updatedFluids)
		{
			if (newFluids != null && newFluids.Length > 0)
				_context.Fluids.Where(f => newFluids.Contains(f.FluidID)).ToArray();

			if (removedFluids != null && removedFluids.Length > 0)
			{
				// ToArray copies the matches first, because detaching entries inside the loop
				// changes the collection being queried.
				foreach (var f in _context.LocalNC(c => c.Fluids).Where(e => removedFluids.Contains(e.FluidID)).ToArray())
				{
					// Selections that point at a removed fluid are cleared before the entity is
					// detached.
					if (Fluid == f)
						Fluid = null;

					if (FluidTPG == f)
					{
						FluidTPG = null;
					}
					
					_context.Entry(f).State = EntityState.Detached;
				}
			}

			if (updatedFluids != null && updatedFluids.Length > 0)
			{
				foreach (var f in _context.LocalNC(c => c.Fluids).Where(e => updatedFluids.Contains(e.FluidID)).ToArray())
				{
					// StoreWins overwrites the tracked fluid's values with the current database
					// values.
					_context.ObjectContext.Refresh(RefreshMode.StoreWins, f);
				}
			}

			// The lists are rebuilt after the context changes, so they include new fluids and
			// leave out detached ones.
			RefreshFluids();

			// When FluidDataOverride is set, case data is left as entered.
			if (!FluidDataOverride)
			{
				var hasPrimaryFluid = Fluid != null;
				var hasTPGFluid = IsTwoPhase && FluidTPG != null;

				// null updates both primary and TPG data, true only primary, false only TPG; for
				// example, a primary fluid with no two-phase service calls
				// UpdateCasesForFluid(true).
				if (hasPrimaryFluid && hasTPGFluid)
					UpdateCasesForFluid(null);
				else if (hasPrimaryFluid)
					UpdateCasesForFluid(true);
				else if (hasTPGFluid)
					UpdateCasesForFluid(false);
			}
		}

		public void RefreshFluids()
		{
			// Clearing the cache makes the next read of Fluids rebuild it, and the notification
			// prompts bindings to read it again.
			_fluids = null;
			RaisePropertyChanged(() => Fluids);
			_fluidsTPG = null;
			RaisePropertyChanged(() => FluidsTPG);

			EnsureFluidSelected();
		}

		#region Fluids
			public Fluid[] Fluids
			{
				get
				{
					// Built lazily and cached: liquid-capable fluids for any liquid service, steam
					// fluids for steam service, gas-capable fluids for gas service; custom fluids
					// come first because false sorts before true, then by name.
					if (_fluids == null)
						_fluids = _context.LocalNC(c => c.Fluids).Where(x => (IsAnyLiquidService && x.AllowValveSizingAsLiquid) || (IsSteamService && x.IsSteam) || (IsGasService && x.AllowValveSizingAsGas)).OrderBy(x => !x.IsCustomFluid).ThenBy(x => x.Name).ToArray();

					return _fluids;
				}
			}
		#endregion

		#region Fluid
			public Fluid Fluid
			{
				get
				{
					// Reading the fluid can trigger EnsureFluidSelected when none is set.
					if (_sizing.Fluid == null)
						EnsureFluidSelected();

					return _sizing.Fluid;
				}
				set
				{
					// True when exactly one of old and new is null, or both are set and differ;
					// null to null is a no-op.
					if (_sizing.Fluid == null != (value == null) || (_sizing.Fluid != null && value != null && _sizing.Fluid != value))
					{
						_makingChanges++;
						try
						{
							_sizing.Fluid = value;

							RaisePropertyChanged(() => Fluid);
							RaisePropertyChanged(() => HasAnyCustomFluid);
							RaisePropertyChanged(() => FluidDataOverride);

							// Changing the primary fluid reapplies its data to every case.
							UpdateCasesForFluid(true);
						}
						finally
						{
							_makingChanges--;
						}

						HasChanges = true;
					}
				}
			}
		#endregion

		public MediaStates FluidState { get { return _sizing.GetFluidState(); } }

		/// <summary>
		/// null updates both the primary and the TPG fluid data of each case, true only the
		/// primary, false only the TPG.
		/// </summary>
		public void UpdateCasesForFluid(bool? updatePrimary = null)
		{
			_makingChanges++;
			try
			{
				foreach (var c in _sizing.ValveSizingCases)
				{
					if (updatePrimary == null || updatePrimary.Value)
						UpdateCaseForFluid(c, true, true, false, false, false, false);

					if (updatePrimary == null || !updatePrimary.Value)
						UpdateCaseForFluid(c, false, true, false, false, false, false);
				}
			}
			finally
			{
				_makingChanges--;
			}

			// Runs after the counter is decremented, so the recalculation sees _makingChanges back
			// at its earlier value.
			Calculate(false, true);
		}
	}
}
