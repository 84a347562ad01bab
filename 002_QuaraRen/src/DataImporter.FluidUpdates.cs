/*
 * Seeds reference data for three built-in (non-custom) fluids, looked up by name: air, methane and
 * ethane. ApplyFluidUpdates opens one database context, sets fixed temperature, pressure and
 * specific gravity values on each fluid, and copies the static temperature-keyed tables below into
 * that fluid's density and viscosity child collections. All changes are saved together by one
 * SaveChanges call at the end. Nothing is removed or checked first, so every call appends a full
 * new set of rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaraRen.Data.Domain;
using QuaraRen.Data;
using FluentValidation;
using FluentValidation.Validators;
using FluentValidation.Results;

namespace QuaraRen
{
	public partial class DataImporter
	{
		/// <summary>
		/// Temperature in F	Density in lbm/ft^3
		/// </summary>
		private static readonly Dictionary<decimal, decimal> Water_Tmp_Density_Table = new Dictionary<decimal, decimal>
																						   {
																										{32M, 62.416M},
																										{40M, 62.422M},
																										{50M, 62.410M},
																										{60M, 62.371M},
																										{70M, 62.316M},
																										{80M, 62.250M},
																										{90M, 62.172M},
																										{100M, 62.081M},
																										{110M, 61.981M},
																										{120M, 61.871M},
																										{130M, 61.752M},
																										{140M, 61.625M},
																										{150M, 61.487M},
																										{160M, 61.343M},
																										{170M, 61.190M},
																										{180M, 61.029M},
																										{190M, 60.859M},
																										{200M, 60.683M},
																										{210M, 60.499M},
																										{212M, 60.458M},
																								   };

		/// <summary>
		/// Temperature in F	Viscosity in Ibf/in^2
		/// </summary>
		private static readonly Dictionary<decimal, decimal> Water_Tmp_Viscosity_Table = new Dictionary<decimal, decimal>
																							 {
																									{ 40M, 1.88E-5M},
																									{ 50M, 1.64E-5M},
																									{ 60M, 1.42E-5M},
																									{ 70M, 1.24E-5M},
																									{ 80M, 1.09E-5M},
																									{ 90M, 9.54E-6M},
																									{ 100M, 8.43E-6M},
																									{ 110M, 7.53E-6M},
																									{ 120M, 6.78E-6M},
																									{ 130M, 6.14E-6M},
																									{ 140M, 5.60E-6M},
																									{ 150M, 5.14E-6M},
																									{ 160M, 4.75E-6M},
																									{ 170M, 4.41E-6M},
																									{ 180M, 4.12E-6M},
																									{ 190M, 3.87E-6M},
																									{ 200M, 3.65E-6M},
																									{ 210M, 3.46E-6M},
																									{ 212M, 3.43E-6M},
																							 };

		/// <summary>
		/// Temperature key to gas viscosity value; the keys are not evenly spaced, and each pair
		/// becomes one FluidViscosityGas row on the air fluid unchanged.
		/// </summary>
		private static readonly Dictionary<decimal, decimal> Air_Tmp_Viscosity_Table = new Dictionary<decimal, decimal>
																						   {
																										{ -60M, 1.122E-6M},
																										{ -40M, 1.23E-6M},
																										{ -20M, 1.33E-6M},
																										{ 0M, 1.44E-6M},
																										{ 40M, 1.65E-6M},
																										{ 80M, 1.85E-6M},
																										{ 120M, 2.04E-6M},
																										{ 160M, 2.22E-6M},
																										{ 200M, 2.40E-6M},
																										{ 300M, 2.85E-6M},
																										{ 400M, 3.26E-6M},
																										{ 500M, 3.64E-6M},
																										{ 600M, 4.00E-6M},
																										{ 700M, 4.35E-6M},
																										{ 800M, 4.66E-6M},
																										{ 900M, 4.97E-6M},
																										{ 1000M, 5.27E-6M},
																										{ 1200M, 5.80E-6M},
																										{ 1500M, 6.58E-6M},
																										{ 2000M, 7.65E-6M},
																										{ 4000M, 1.19E-5M},
																						   };

		/// <summary>
		/// Temperature key to gas viscosity value; each pair is copied as one FluidViscosityGas row
		/// onto the methane fluid.
		/// </summary>
		private static readonly Dictionary<decimal, decimal> Methane_Tmp_Viscosity_Table = new Dictionary<decimal, decimal>
																						   {
																										{ -200M, 5.2E-7M},
																										{ -120M, 7.39E-7M},
																										{ -60M, 8.90E-7M},
																										{ 0M, 1.03E-6M},
																										{ 70M, 1.27E-6M},
																										{ 120M, 1.44E-6M},
																										{ 200M, 1.69E-6M},
																										{ 300M, 1.98E-6M},
																										{ 400M, 2.26E-6M},
																										{ 500M, 2.52E-6M},
																										{ 600M, 2.77E-6M},
																										{ 700M, 3.02E-6M},
																										{ 800M, 3.25E-6M},
																										{ 900M, 3.47E-6M},
																										{ 1000M, 3.69E-6M},
																										{ 1100M, 3.88E-6M},
																										{ 1200M, 4.07E-6M},
																						   };

		/// <summary>
		/// Temperature key to gas viscosity value; each pair is copied as one FluidViscosityGas row
		/// onto the ethane fluid, including the negative-temperature entries.
		/// </summary>
		private static readonly Dictionary<decimal, decimal> Ethane_Tmp_Viscosity_Table = new Dictionary<decimal, decimal>
																						   {
																										{ -200M, 1.16E-7M},
																										{ -120M, 3.00E-7M},
																										{ -60M, 4.30E-7M},
																										{ 0M, 5.43E-7M},
																										{ 120M, 7.76E-7M},
																										{ 200M, 9.45E-7M},
																										{ 300M, 1.16E-6M},
																										{ 400M, 1.37E-6M},
																										{ 500M, 1.56E-6M},
																										{ 600M, 1.74E-6M},
																										{ 700M, 1.92E-6M},
																										{ 800M, 2.09E-6M},
																										{ 900M, 2.24E-6M},
																										{ 1000M, 2.40E-6M},
																						   };
		/// <summary>
		/// Updates three existing fluids and attaches the tables as new child rows, then commits
		/// everything in one save; the method returns nothing and ignores the saved-row count.
		/// </summary>
		public void ApplyFluidUpdates()
		{
			// All three fluids are loaded and tracked by this one context, which is disposed when
			// the block ends, so the new rows must be saved before then.
			using (var context = new VelbevoEntities())
			{
				// Single throws if there is no matching built-in fluid or more than one, which
				// stops the method before anything is saved; custom fluids with the same name are
				// excluded by the IsCustomFluid test.
				var fluid_i_q = context.Fluids.Single(f => !f.IsCustomFluid && f.Name.Equals("air", StringComparison.CurrentCultureIgnoreCase));
				fluid_i_q.Temperature = 27.3M;
				fluid_i_q.Pressure = 1.38M;
				fluid_i_q.SpecificGravity = 1M;
				// Each key/value pair turns into a new entity; existing rows for the same
				// temperature are left in place, so a repeated run duplicates them.
				foreach (var t_d_i_kvp in Water_Tmp_Density_Table)
				{
					// The row is linked to its parent both through the Fluid property and by being
					// added to the parent's collection.
					var fdl_i = new FluidDensityLiquid { Fluid = fluid_i_q, Temperature = t_d_i_kvp.Key, Value = t_d_i_kvp.Value };
					fluid_i_q.FluidDensitiesLiquid.Add(fdl_i);
				}
				foreach (var t_v_i_kvp in Water_Tmp_Viscosity_Table)
				{
					var fvl_i = new FluidViscosityLiquid { Fluid = fluid_i_q, Temperature = t_v_i_kvp.Key, Value = t_v_i_kvp.Value };
					fluid_i_q.FluidViscositiesLiquid.Add(fvl_i);
				}
				foreach (var t_v_i_kvp in Air_Tmp_Viscosity_Table)
				{
					var fvl_i = new FluidViscosityGas { Fluid = fluid_i_q, Temperature = t_v_i_kvp.Key, Value = t_v_i_kvp.Value };
					fluid_i_q.FluidViscositiesGas.Add(fvl_i);
				}

				// The same lookup rule as for air applies here: exactly one built-in fluid with
				// this name must exist.
				var fluid_m_q = context.Fluids.Single(f => !f.IsCustomFluid && f.Name.Equals("methane", StringComparison.CurrentCultureIgnoreCase));
				fluid_m_q.Temperature = 27.3M;
				fluid_m_q.Pressure = 1.38M;
				fluid_m_q.SpecificGravity = 0.554M;
				// Methane receives only gas viscosity rows, with no density table.
				foreach (var t_v_m_kvp in Methane_Tmp_Viscosity_Table)
				{
					var fvl_m = new FluidViscosityGas { Fluid = fluid_m_q, Temperature = t_v_m_kvp.Key, Value = t_v_m_kvp.Value };
					fluid_m_q.FluidViscositiesGas.Add(fvl_m);
				}

				// The ethane lookup follows the same rule; if it fails after the air and methane
				// changes, those tracked edits are discarded with the context.
				var fluid_e_q = context.Fluids.Single(f => !f.IsCustomFluid && f.Name.Equals("ethane", StringComparison.CurrentCultureIgnoreCase));
				fluid_e_q.Temperature = 27.3M;
				fluid_e_q.Pressure = 1.38M;
				fluid_e_q.SpecificGravity = 1.038M;
				foreach (var t_v_e_kvp in Ethane_Tmp_Viscosity_Table)
				{
					var fvl_e = new FluidViscosityGas { Fluid = fluid_e_q, Temperature = t_v_e_kvp.Key, Value = t_v_e_kvp.Value };
					fluid_e_q.FluidViscositiesGas.Add(fvl_e);
				}

				// Only reached once all three lookups have succeeded, so the scalar updates and
				// every new row are written in this one call.
				var result = context.SaveChanges();
			}
		}
	}
}
