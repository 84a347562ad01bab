/*
 * Reworks the stored data for the valve model named J2531 inside one Entity Framework context. The
 * work happens in a fixed order. Sizing rows are deleted first. Then pressure classes, body
 * diameters, Cv rows and nominal sizes are removed or edited, and the 6300 cage trim style goes.
 * The micro-form cage style, its Cv row and its noise drop table are created only if they are
 * missing. The local lambdas share the context `db`, and everything is committed by the one
 * SaveChanges call at the end.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SqlServerCe;
using System.Data.Entity.Infrastructure;
using System.Diagnostics.Contracts;
using System.Linq;
using QuaraRen.Data.Domain;
using FluentValidation;
using FluentValidation.Results;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace QuaraRen
{
	public partial class DataImporter
	{
		/// <summary>
		/// A model named J2531 must exist, along with every pressure class, nominal size and Cv row
		/// looked up below. If any of these is missing or duplicated, Single throws before
		/// SaveChanges is reached.
		/// </summary>
		public void ApplyValveTrimUpdates()
		{
			using (VelbevoEntities db = new VelbevoEntities())
			{
				// Matches the name ignoring case and requires exactly one model; Single throws on
				// zero or several matches.
				Func<String, ValveModel> getModelIfNull = (modelName) => { return db.ValveModels.Single(vmod => vmod.Name.Equals(modelName, StringComparison.OrdinalIgnoreCase)); };
				// Searches the model's own CvInfo collection rather than the DbSet, keyed by body
				// size, trim size and trim style name; Single throws unless exactly one row
				// matches.
				Func<ValveModel, decimal, String, decimal, CvInfo> getCvInfo = (model, nSize, trimStyleName, tSize) =>
				{
					return model.CvInfo.Single(cvI => cvI.NominalSize == nSize && cvI.TrimSize == tSize && cvI.ValveTrimStyle.Name.Equals(trimStyleName, StringComparison.OrdinalIgnoreCase));
				};
				// Does a lowercase prefix match, so any style whose name begins with styleName
				// qualifies; it returns null when none match and throws when several do.
				Func<String, ValveTrimStyle> getTrimStyleByName = (styleName) => { return db.ValveTrimStyles.Where(ts => ts.Name.ToLower().StartsWith(styleName.ToLower())).SingleOrDefault(); };
				// Only marks the row for deletion in the context; nothing is written until
				// SaveChanges.
				Action<CvInfo> removeValveModelByCvInfo = (cvI) => { db.CvInfo.Remove(cvI); };

				// New, unsaved classes; these same two instances are added to the model again at
				// the later Add calls.
				PressureClass cl150 = new PressureClass() { Name = "CL150" };
				PressureClass cl300 = new PressureClass() { Name = "CL300" };

				ValveModel model_J2531 = getModelIfNull("J2531");

				// Sizing rows that point at the model are deleted, so no sizing is left referring to
				// the classes, trims and sizes that are changed below; the model itself stays.
				DeleteValveSizings(db, v => (v.ValveModelID ?? -1) == model_J2531.ValveModelID);
				model_J2531.ValveSizings.Clear();

				model_J2531 = getModelIfNull("J2531");

				PressureClass pressureClass = null;
				// Each string must equal a pressure class name exactly, with case counting, or
				// Single throws inside the loop.
				string[] j2711valveSizes = new string[] { "3/4", "1", "1-1/2", "2", "3" };
				foreach (string vSize in j2711valveSizes)
				{
					pressureClass = model_J2531.PressureClasses.Single(pClass => pClass.Name.Equals(vSize));
					DeleteValveSizings(db, v => (v.ValveModelID ?? -1) == model_J2531.ValveModelID && (v.PressureClassID ?? -1) == pressureClass.PressureClassID);
					model_J2531.PressureClasses.Remove(pressureClass);

					// ToArray copies the matches first, so removing them does not change the
					// collection while it is being enumerated.
					ValveBodyDia[] bodies2Remove = model_J2531.BodyDiameters.Where(vBodyDia => vBodyDia.PressureClass == pressureClass).ToArray();
					foreach (ValveBodyDia vBodyDia in bodies2Remove)
						model_J2531.BodyDiameters.Remove(vBodyDia);
				}

				// Removes the 0.75 body rows with a 0.3125 trim for 6300 cage and with a 0.25 trim
				// for micro-form cage.
				removeValveModelByCvInfo(getCvInfo(model_J2531, 0.75m, DATA_TRIM_STYLE_6300_CAGE, 0.3125m));
				removeValveModelByCvInfo(getCvInfo(model_J2531, 0.75m, DATA_TRIM_STYLE_MICRO_FORM_CAGE, 0.25m));

				model_J2531 = getModelIfNull("J2531");
				model_J2531.PressureClasses.Add(cl150);
				model_J2531.PressureClasses.Add(cl300);

				// For example, the 1 body with a 0.375 micro-form trim gets a Cv of 1.5, and the 2
				// body with a 0.5 trim gets 4.2.
				getCvInfo(model_J2531, 1m, DATA_TRIM_STYLE_MICRO_FORM_CAGE, 0.375m).CvRating = 1.5m;
				removeValveModelByCvInfo(getCvInfo(model_J2531, 1m, DATA_TRIM_STYLE_6300_CAGE, 0.3125m));
				getCvInfo(model_J2531, 2m, DATA_TRIM_STYLE_MICRO_FORM_CAGE, 0.5m).CvRating = 4.2m;
				removeValveModelByCvInfo(getCvInfo(model_J2531, 2m, DATA_TRIM_STYLE_6300_CAGE, 0.3125m));

				// Sets both the foreign key and the navigation property, so the new row links to
				// the model whether EF resolves it by id or by reference.
				CvInfo cvInfoLayout = new CvInfo() {
					ValveModelID = model_J2531.ValveModelID,
					ValveModel = model_J2531, 
					NominalSize = 0.75m, 
					ValveNominalSize = model_J2531.NominalSizes.Single(vns => vns.NominalSize == 0.75m),
					ValveTrimStyle = db.ValveTrimStyles.Single(vts => vts.Name.Equals(DATA_TRIM_STYLE_MICRO_FORM_CAGE, StringComparison.OrdinalIgnoreCase)), 
					TrimSize = 0.25m, 
					CvRating = 0.4m,
					IsActive = true
				};
				db.CvInfo.Add(cvInfoLayout);

				model_J2531 = getModelIfNull("J2531");
				model_J2531.PressureClasses.Add(cl150);
				model_J2531.PressureClasses.Add(cl300);

				removeValveModelByCvInfo(getCvInfo(model_J2531, 0.75m, DATA_TRIM_STYLE_6300_CAGE, 0.3125m));
				getCvInfo(model_J2531, 1.5m, DATA_TRIM_STYLE_MICRO_FORM_CAGE, 1m).Mach1HPCoeff = 0.1m;
				removeValveModelByCvInfo(getCvInfo(model_J2531, 1.5m, DATA_TRIM_STYLE_MICRO_FORM_CAGE, 0.5m));

				ValveTrimStyle tStyle = getTrimStyleByName(DATA_TRIM_STYLE_MICRO_FORM_CAGE);

				// Any runs against the store, so it sees only saved rows; the row added through
				// db.CvInfo.Add above is still pending and is not counted.
				if (!db.CvInfo.Any(cI => cI.ValveModelID == model_J2531.ValveModelID && cI.NominalSize == 0.75m && cI.ValveTrimStyleID == tStyle.ValveTrimStyleID && cI.TrimSize == 0.25m))
				{
					cvInfoLayout = new CvInfo() {
						ValveModelID = model_J2531.ValveModelID,
						ValveModel = model_J2531, 
						NominalSize = 0.75m, 
						ValveNominalSize = model_J2531.NominalSizes.Single(vns => vns.NominalSize == 0.75m),
						ValveTrimStyle = tStyle, 
						TrimSize = 0.25m, 
						OpenAreaFactor = 1.0m,
						TravelAdj = 0.0m,
						Xt = 0.7m,
						Xtp = 0.7m,
						M3 = 0.5m,
						Mach1LPCoeff = 1m,
						Mach1HPCoeff = 1m,
						Mach2LPCoeff = 0.5m,
						Mach2HPCoeff = 0.5m,
						Cavitation1LPCoeff = 1m,
						CvRating = 1m,
						IsActive = true
					};
					
					db.CvInfo.Add(cvInfoLayout);
				}

				model_J2531 = getModelIfNull("J2531");

				ValveNominalSize nominalSize = model_J2531.NominalSizes.Single(vns => vns.NominalSize == 1.5m);
				// A null ValveSize is compared as -1, so rows with no size never match 1.5.
				DeleteValveSizings(db, vSizing => (vSizing.ValveModelID ?? -1) == model_J2531.ValveModelID && (vSizing.ValveSize ?? -1) == nominalSize.NominalSize);
				model_J2531.NominalSizes.Remove(nominalSize);

				model_J2531 = getModelIfNull("J2531");

				nominalSize = model_J2531.NominalSizes.Single(vns => vns.NominalSize == 3m);
				DeleteValveSizings(db, vSizing => (vSizing.ValveModelID ?? -1) == model_J2531.ValveModelID && (vSizing.ValveSize ?? -1) == nominalSize.NominalSize);
				model_J2531.NominalSizes.Remove(nominalSize);

				tStyle = getTrimStyleByName(DATA_TRIM_STYLE_6300_CAGE);
				// Sizings with no trim style id compare as -1 and are kept.
				DeleteValveSizings(db, vSize => (vSize.ValveTrimStyleID ?? -1) == tStyle.ValveTrimStyleID);
				// The style's noise drop rows are detached before the style itself is removed.
				tStyle.NoiseSPLDrops.Clear();
				db.ValveTrimStyles.Remove(tStyle);

				tStyle = getTrimStyleByName(DATA_TRIM_STYLE_6300_CAGE);
				DeleteValveSizings(db, vSize => (vSize.ValveTrimStyleID ?? -1) == tStyle.ValveTrimStyleID);
				db.ValveTrimStyles.Remove(tStyle);

				// Clears every coefficient column, leaving them null, on each Cv row whose trim
				// style name starts with the 6300 cage name in any case.
				foreach (CvInfo rem in db.CvInfo.Where(cvI => cvI.ValveTrimStyle.Name.ToLower().StartsWith(DATA_TRIM_STYLE_6300_CAGE.ToLower())))
				{
					rem.OpenAreaFactor = null;
					rem.TravelAdj = null;
					rem.Xt = null;
					rem.Xtp = null;
					rem.M3 = null;
					rem.Mach1LPCoeff = null;
					rem.Mach1HPCoeff = null;
					rem.Mach2LPCoeff = null;
					rem.Mach2HPCoeff = null;
					rem.Cavitation1LPCoeff = null;
				}

				// The style, its default Cv row and its drop table are created together, and only
				// when no style with this exact name (ignoring case) is stored.
				if (!db.ValveTrimStyles.Any(valveTrim => valveTrim.Name.Equals(DATA_TRIM_STYLE_MICRO_FORM_CAGE, StringComparison.OrdinalIgnoreCase)))
				{
					tStyle = new ValveTrimStyle() {
						Name = DATA_TRIM_STYLE_MICRO_FORM_CAGE,
						Description = "",
						NoiseAtten = 0m,
						NoiseAttenHP = 0m,
						Angle_90 = 0m,
						Angle_60 = 0.1m,
						Angle_45 = 0.1m,
						Angle_30 = 0.2m,
						NumOfStages = 1,
						FsubLOpen = 0.9m,
						FsubdOpen = 0.1m,
						IsCage = true,
						Notes = ""
					};

					cvInfoLayout = new CvInfo() {
						ValveModelID = model_J2531.ValveModelID,
						ValveModel = model_J2531,
						NominalSize = 0.75m,
						ValveNominalSize = model_J2531.NominalSizes.Single(vns => vns.NominalSize == 0.75m),
						ValveTrimStyle = tStyle,
						TrimSize = 0.25m,
						OpenAreaFactor = 1.0m,
						TravelAdj = 0.0m,
						Xt = 0.7m,
						Xtp = 0.7m,
						M3 = 0.5m,
						Mach1LPCoeff = 0.5m,
						Mach1HPCoeff = 0.5m,
						Mach2LPCoeff = 1m,
						Mach2HPCoeff = 1m,
						Cavitation1LPCoeff = 0.5m,
						CvRating = 0.4m,
						IsActive = true
					};

					db.ValveTrimStyles.Add(tStyle);
					db.CvInfo.Add(cvInfoLayout);

					// Maps each PcRatio to its SPLDrop, with 23 entries; for example, a ratio of
					// 0.5 gets a drop of 0.044.
					Dictionary<decimal, decimal> trimMap = new Dictionary<decimal, decimal>() {
						{0.3125m, 0.048m},
						{0.375m, 0.032m},
						{0.4375m, 0.041m},
						{0.5m, 0.044m},
						{0.625m, 0.04m},
						{0.75m, 0.037m},
						{1m, 0.033m},
						{1.5m, 0.03m},
						{2m, 0.029m},
						{2.5m, 0.029m},
						{3m, 0.029m},
						{3.5m, 0.029m},
						{4m, 0.028m},
						{5m, 0.027m},
						{6m, 0.026m},
						{7m, 0.026m},
						{8m, 0.026m},
						{9m, 0.025m},
						{10m, 0.024m},
						{11m, 0.024m},
						{12m, 0.028m},
						{13m, 0.028m},
						{14m, 0.028m}
					};
					
					foreach (KeyValuePair<decimal, decimal> trimEntry in trimMap)
					{
						// Each drop links to the unsaved style by reference, so EF fills in the
						// style's key when both are inserted.
						ValveTrimNoiseSPLDrop valveTrimNoiseSplDrop = db.ValveTrimNoiseSPLDrops.Add(new ValveTrimNoiseSPLDrop()
																	   {
																			ValveTrimStyle = tStyle,
																			PcRatio = trimEntry.Key,
																			SPLDrop = trimEntry.Value
																	   });
					}
				}

				// Writes all the changes this context tracked in one call; if an exception is
				// thrown earlier, the context is disposed and those tracked changes are never
				// written.
				db.SaveChanges();
			}
        }
	}
}
