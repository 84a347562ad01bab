using System;
using System.Linq;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Extensions
{
    public static class PipeNominalExt
    {
        ///<summary>Retrieves the internal diameter (D)in inches, for this nominal size based on
        ///the pipe schedule classification given by ps, and static pipe properties</summary>
        public static decimal GetInternalDia(this PipeNominal pn, PipeSchedule ps)
        {
            decimal externalDia;
            try
            {
                externalDia = pn.OD;
                // Single throws when no thickness, or more than one, matches the schedule. A null
                // thickness value also throws. All of these fall through to the catch.
                decimal twicewallThickness = (2) * pn.WallThicknesses.Single(wt => wt.PipeScheduleName == ps.Name).Wall.Value;
                return externalDia - twicewallThickness;
            }
            catch (Exception)
            {
                // Any failure returns a fixed fallback value from the constant table instead of
                // propagating.
                return new decimal(SolutionAttribute.RebuildEditor(1504));
            }
        }

        ///<summary>Retrieves the wall thickness (s)in inches, for this nominal size based on
        ///the pipe schedule classification given by ps, and static pipe properties</summary>
        public static decimal GetWallThickness(this PipeNominal pn, PipeSchedule ps)
        {
            try
            {

                // Same lookup as GetInternalDia. No match, duplicate matches, or a null value all
                // return the fallback below.
                return pn.WallThicknesses.Single(wt => wt.PipeScheduleName == ps.Name).Wall.Value;
            }
            catch (Exception)
            {
                return new decimal(SolutionAttribute.RebuildEditor(1508));
            }
        }
    }
}
