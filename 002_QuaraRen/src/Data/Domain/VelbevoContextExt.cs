/*
 * Extension methods over the VelbevoEntities context and ValveSizing entities. The Inclusive
 * methods are query roots that eagerly load related tables with Include, and two lookups find a
 * person by the current Windows user and a company location by city. The compressibility helpers
 * read the CompressibilityFactors table into a two-level sorted map of Tr to Pr to Z, which the
 * parameterless overload caches in a static field on first use. GetUnitSystem and GetFluidState
 * classify a sizing from its units and service type. GetMaxPressure looks up a pressure rating
 * over temperature for a material group and pressure class.
 */
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Security.Principal;
using QuaraRen.EnumExt;
using QuaraRen.Units;
using QuaraRen.Units.Attributes;
using QuaraRen.BELLATRO;
using System;
using QuaraRen.MathExt;

namespace QuaraRen.Data.Domain
{
   public static class VelbevoContextExt
   {
      /// <summary>
      /// Filled by the parameterless GetCompressibilityMap on its first call and then handed out as
      /// the same instance to every later caller. Changes made to the table after that first load
      /// are not picked up.
      /// </summary>
      private static SortedDictionary<decimal, SortedDictionary<decimal, decimal>> _compressibilityMap;

      /// <summary>
      /// Builds one query that also loads each project's customer, contact and agent with their
      /// companies. It loads every valve sizing with its cases, fluids, pipe nominal sizes and
      /// schedules, valve model, nominal size, pressure class and trim style, so the query itself
      /// fills these navigations.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1502", Justification = "Very long and boring method" )]
      [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1506", Justification = "Need to include many tables" )]
      public static IQueryable<Project> ProjectsInclusive( this VelbevoEntities context )
      {
         return context.Projects.Include( p => p.Customer ).Include( p => p.Contact ).Include( p => p.Contact.Company )
                       .Include( p => p.Agent ).Include( p => p.Agent.Company ).Include( p => p.ValveSizings )
                       .Include( p => p.ValveSizings.Select( v => v.ValveSizingCases ) ).Include( p => p.ValveSizings.Select( v => v.Fluid ) )
                       .Include( p => p.ValveSizings.Select( v => v.FluidTPG ) ).Include( p => p.ValveSizings.Select( v => v.UpstreamPipeNominal ) )
                       .Include( p => p.ValveSizings.Select( v => v.UpstreamPipeSchedule ) )
                       .Include( p => p.ValveSizings.Select( v => v.DownstreamPipeNominal ) )
                       .Include( p => p.ValveSizings.Select( v => v.DownstreamPipeSchedule ) ).Include( p => p.ValveSizings.Select( v => v.ValveModel ) )
                       .Include( p => p.ValveSizings.Select( v => v.ValveNominalSize ) ).Include( p => p.ValveSizings.Select( v => v.PressureClass ) )
                       .Include( p => p.ValveSizings.Select( v => v.TrimStyle ) );
      }

      /// <summary>
      /// Loads each nominal pipe size with its wall thicknesses and the schedule each thickness
      /// belongs to.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1506", Justification = "Need to include many tables" )]
      public static IQueryable<PipeNominal> PipeNominalsInclusive( this VelbevoEntities context )
      {
         return context.PipeNominals.Include( p => p.WallThicknesses ).Include( p => p.WallThicknesses.Select( w => w.PipeSchedule ) );
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1506", Justification = "Need to include many tables" )]
      public static IQueryable<PipeWallThickness> PipeWallThicknessesInclusive( this VelbevoEntities context )
      {
         return context.PipeWallThicknesses.Include( p => p.PipeNominal ).Include( p => p.PipeSchedule );
      }

      /// <summary>
      /// For each valve model, loads pressure classes down to their ratings and material groups. It
      /// also loads nominal sizes, Cv data with trim style and size, and body diameters with size
      /// and pressure class.
      /// </summary>
      [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1506", Justification = "Need to include many tables" )]
      public static IQueryable<ValveModel> ValveModelsInclusive( this VelbevoEntities context )
      {
         return context.ValveModels.Include( v => v.PressureClasses )
                       .Include( v => v.PressureClasses.Select( p => p.PressureRatings ) )
                       .Include( v => v.PressureClasses.Select( p => p.PressureRatings.Select( r => r.MaterialGroup ) ) )
                       .Include( v => v.NominalSizes )
                       .Include( v => v.CvInfo )
                       .Include( v => v.CvInfo.Select( c => c.ValveTrimStyle ) )
                       .Include( v => v.CvInfo.Select( c => c.ValveNominalSize ) )
                       .Include( v => v.BodyDiameters )
                       .Include( v => v.BodyDiameters.Select( b => b.ValveNominalSize ) )
                       .Include( v => v.BodyDiameters.Select( b => b.PressureClass ) );
      }

      public static IQueryable<ValveTrimStyle> ValveTrimStylesInclusive( this VelbevoEntities context )
      {
         return context.ValveTrimStyles.Include( t => t.NoiseSPLDrops );
      }

      [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Maintainability", "CA1506", Justification = "Need to include many tables" )]
      public static IQueryable<Fluid> FluidsInclusive( this VelbevoEntities context )
      {
         // Brings in every per-fluid property table (densities, specific gravities, vapor
         // pressures and the gas and liquid viscosities) in the same query.
         return context.Fluids.Include( f => f.FluidDensitiesLiquid ).Include( f => f.FluidSpecificGravities )
                       .Include( f => f.FluidVaporPressures ).Include( f => f.FluidViscositiesGas )
                       .Include( f => f.FluidViscositiesLiquid );
      }

      public static IQueryable<Person> PeopleInclusive( this VelbevoEntities context )
      {
         return context.People.Include( p => p.Company );
      }

      public static Person GetCurrentAgent( this VelbevoEntities context )
      {
         string userName = WindowsIdentity.GetCurrent().Name;
         return context.People.FirstOrDefault( p => p.UserName.Equals( userName ) );
      }

      public static Company GetVelbevoCompany( this VelbevoEntities context, string city, bool useLocalNC = false )
      {
         // One company can have many locations; the city picks the location.
         var velbevoCompanies = useLocalNC ? context.LocalNC( c => c.Companies ) : ApplicationConfig.VelbevoCompanies( context );
         // Takes the first company whose address city equals the given city, ignoring case.
         // Companies with a null city are skipped, and null is returned when none matches.
         return velbevoCompanies.FirstOrDefault( c => c.Address.City != null && c.Address.City.Equals( city, StringComparison.OrdinalIgnoreCase ) );
      }

      public static IQueryable<PressureClass> PressureClassesInclusive( this VelbevoEntities context )
      {
         return context.PressureClasses.Include( p => p.PressureRatings )
                       .Include( p => p.PressureRatings.Select( r => r.MaterialGroup ) );
      }
      
      /// <summary>
      /// On the first call, while the cache is null, opens a short-lived context, builds the map
      /// through the extension overload and disposes the context. Later calls return the cached map
      /// without touching the database.
      /// </summary>
      public static SortedDictionary<decimal, SortedDictionary<decimal, decimal>> GetCompressibilityMap()
      {
         // Public parameters have to "pick a type and know how to use it". Only context does this, so we grab that from within.
         if ( _compressibilityMap == null ) using ( VelbevoEntities context = new VelbevoEntities() )
            {
               _compressibilityMap = context.GetCompressibilityMap();
            }
         return _compressibilityMap;
      }

      /// <summary>
      /// Reads the whole CompressibilityFactors table into memory once and gives each distinct Tr a
      /// sorted curve keyed by Pr with Z as the value. For example, rows (Tr 1.1, Pr 0.5, Z 0.9)
      /// and (Tr 1.1, Pr 1.0, Z 0.8) produce {1.1: {0.5: 0.9, 1.0: 0.8}}.
      /// </summary>
      public static SortedDictionary<decimal, SortedDictionary<decimal, decimal>> GetCompressibilityMap( this VelbevoEntities context )
      {
         var allFactors = context.CompressibilityFactors.ToArray();
         SortedDictionary<decimal, SortedDictionary<decimal, decimal>> compressCurves = new SortedDictionary<decimal, SortedDictionary<decimal, decimal>>();
         foreach ( decimal tr in allFactors.Select( e => e.Tr ).Distinct() )
         {
            var trValue = tr; // needed to get around closure issues.
            SortedDictionary<decimal, decimal> trCurve = new SortedDictionary<decimal, decimal>();
            compressCurves.Add( trValue, trCurve );
            // Adding a second factor with the same Pr under one Tr throws, so the table must hold
            // unique (Tr, Pr) pairs.
            allFactors.Where( e => e.Tr == trValue ).ToList().ForEach( e => trCurve.Add( e.Pr, e.Z ) );
         }
         return compressCurves;
      }

      /// <summary>
      /// Interprets whether units entered are US or Metric. Universal units count as Metric.
      /// </summary>
      public static UnitSystems GetUnitSystem( this ValveSizing sizing )
      {
         // Each unit choice votes with a weight: pressure 3, flow 2, temperature 1. A metric
         // pressure unit with US flow and temperature ties 3 to 3 and gives English. Metric
         // pressure plus metric temperature gives 4 to 2 and returns Metric.
         int metricPoints = 0, usPoints = 0;

         // Device Settings
         var deviceSetting = sizing.PressureUnit.Unit.GetAttributeOfType<UnitAttribute>().System;
         if ( deviceSetting == UnitSystems.Metric || deviceSetting == UnitSystems.Universal ) metricPoints += 3;
         else usPoints += 3;

         // Fluid Settings
         var unitSetting = sizing.FlowUnit.Unit.GetAttributeOfType<UnitAttribute>().System;
         if ( unitSetting == UnitSystems.Metric || unitSetting == UnitSystems.Universal ) metricPoints += 2;
         else usPoints += 2;

         // View Settings
         var viewSetting = sizing.TemperatureUnit.GetAttributeOfType<UnitAttribute>().System;
         if ( viewSetting == UnitSystems.Metric || viewSetting == UnitSystems.Universal ) metricPoints += 1;
         else usPoints += 1;

         // Only Metric or English is ever returned.
         if ( metricPoints > usPoints ) return UnitSystems.Metric;
         // Reached on a tie as well as when US points lead.
         return UnitSystems.English;
      }

      public static MediaStates GetFluidState( this ValveSizing sizing )
      {
         switch ( sizing.ServiceType )
         {
            // Two-phase service is treated as liquid, while gas and steam both map to Gas.
            case ServiceTypes.Liquid:
            case ServiceTypes.TwoPhase:
               return MediaStates.Liquid;
            case ServiceTypes.Gas:
               return MediaStates.Gas;
            case ServiceTypes.Steam:
               return MediaStates.Gas;
            default:
               // Any other ServiceTypes value, including one outside the defined members, throws.
               throw new ArgumentOutOfRangeException();
         }
      }

      /// <summary>
      /// Gets threshold pressure based on material group, pressure class and temperature.
      /// Uses log-log interpolation, which is acceptable (see document National Board - Guidelines for PRV Threshold Testing 5-11-12.pdf)
      /// </summary>
      public static Pressure? GetMaxPressure( this VelbevoEntities context, decimal materialGroupNo, PressureClass pressureClass, Temperature? temperature,
         bool useLocalNC = true )
      {
         // A null pressure class, a null temperature or a temperature whose inner value is null
         // all yield null rather than an exception.
         if ( pressureClass == null || !temperature.HasValue || !temperature.Value.Value.HasValue ) return default( Pressure? );

         // The local view is the default here, while GetVelbevoCompany defaults to the database
         // set.
         var pressureRatings = ( useLocalNC ? context.LocalNC( c => c.PressureRatings ) : (IEnumerable<PressureRating>)context.PressureRatings )
            .Where( p => p.MaterialGroup.GroupNo == materialGroupNo && p.PressureClass == pressureClass ).ToArray();
         // No rating rows for this material group and pressure class also yields null.
         if ( pressureRatings.Length == 0 ) return default( Pressure? );

         // The rating rows are keyed by their Temperature read as Fahrenheit, so the input is
         // converted first; for example 100 °C becomes 212 before the lookup.
         var temp = temperature.Value.ConvertTo( TemperatureUnits.Fahrenheit ).Value;
         // Builds a sorted temperature-to-rating map from the matching rows and asks
         // MathUtil.GetMappedValue for the value at the converted temperature. Two rows with the
         // same temperature make ToDictionary throw.
         var max = MathUtil.GetMappedValue( (decimal)temp.Value, new SortedDictionary<decimal, decimal>( pressureRatings.ToDictionary( p => (decimal)p.Temperature, p => (decimal)p.Rating ) ) );
         // A null mapped value gives null. Otherwise the value becomes a Pressure in
         // PressureRating.RatingPressureUnit, with the negation of
         // PressureRating.RatingPressureIsGauge as the third argument.
         return max.HasValue ? new Pressure( max, PressureRating.RatingPressureUnit, !PressureRating.RatingPressureIsGauge ) : default( Pressure? );
      }
   }
}
