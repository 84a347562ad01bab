/*
 * Looks up values in decimal-keyed tables, using linear interpolation between neighbouring keys.
 * The one-dimensional GetMappedValue finds the key pair that brackets the point and interpolates
 * through GetInterpolatedValue. The two-dimensional overload brackets the outer key, resolves each
 * chosen inner table with the one-dimensional overload, and then interpolates between those
 * results. The generic overload brackets an alternate key that is read by reflection from the
 * table values, and returns a primary key rather than a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace QuaraRen.MathExt
{
    public static class MathUtil
    {
        public static decimal? GetMappedValue(decimal dataPoint, SortedDictionary<decimal, decimal> table)
        {
            // A null or empty table gives null rather than a value.
            if (table == null || table.Count == 0)
            {
                return null;
            }
            // SortedDictionary keys come in ascending order, so zipping the keys with themselves
            // shifted by one pairs each key with its neighbour: keys 1, 2, 4 give (1,2) and (2,4).
            // A single key gives no pairs.
            var boundries = table.Keys
                .Zip(table.Keys.Skip(1), (k1, k2) => new
                {
                    Z1 = k1,
                    Z2 = k2
                })
                .Where(b => b.Z1 <= dataPoint && dataPoint <= b.Z2);

            // A point equal to a shared key, such as 2, matches both pairs; the first pair is
            // taken and its Z2 branch returns table[2].
            var boundry = boundries.FirstOrDefault();

            if (boundry == null)
            {
                //s1 is selection dependent for lookup usage, but values aren't
                //interpolated
                if (dataPoint < table.Keys.First())
                {
                    return table.Values.First();
                }
                else
                {
                    return table.Values.Last();
                }
            }

            if (boundry.Z1 == dataPoint)
            {
                return table[boundry.Z1];
            }
            if (boundry.Z2 == dataPoint)
            {
                return table[boundry.Z2];
            }

            // With 1→10 and 2→20, the point 1.5 gives ratio 0.5 and so returns 15.
            return GetInterpolatedValue(boundry.Z1, table[boundry.Z1],
                    boundry.Z2, table[boundry.Z2], dataPoint);
        }

        public static decimal? GetMappedValue(decimal outerDataPoint, decimal innerDataPoint, SortedDictionary<decimal, SortedDictionary<decimal, decimal>> table)
        {
            // The outer keys are paired the same way as in the one-dimensional overload, and the
            // inner point is looked up in whichever inner tables are chosen.
            var boundries = table.Keys
                .Zip(table.Keys.Skip(1), (k1, k2) => new
                {
                    Z1 = k1,
                    Z2 = k2,
                })
                .Where(b => b.Z1 <= outerDataPoint && outerDataPoint <= b.Z2);

            var boundry = boundries.FirstOrDefault();
            if (boundry == null)
            {
                //s1 is selection dependent for lookup usage, but values aren't
                //interpolated
                if (outerDataPoint < table.Keys.First())
                {
                    return GetMappedValue(innerDataPoint, table.Values.First());
                }
                else
                {
                    return GetMappedValue(innerDataPoint, table.Values.Last());
                }
            }

            if (boundry.Z1 == outerDataPoint)
            {
                return GetMappedValue(innerDataPoint, table[boundry.Z1]);
            }
            if (boundry.Z2 == outerDataPoint)
            {
                return GetMappedValue(innerDataPoint, table[boundry.Z2]);
            }

            // Example: if the inner lookups give 0.9 at outer key 1.0 and 0.95 at 1.2, the outer
            // point 1.1 gives 0.925.
            return GetInterpolatedValue(boundry.Z1, GetMappedValue(innerDataPoint, table[boundry.Z1]).Value,
                    boundry.Z2, GetMappedValue(innerDataPoint, table[boundry.Z2]).Value, outerDataPoint);
        }

        public static decimal GetInterpolatedValue(decimal loRef, decimal loValue,
                        decimal hiRef, decimal hiValue, decimal interpolate)
        {
            // Equal references would divide by zero, so the low value is returned instead.
            if (loRef == hiRef) { return loValue; }

            // The ratio is 0 at loRef and 1 at hiRef, and beyond these it extrapolates linearly:
            // (2,10) and (4,30) give 20 at 3.
            var ratio = (interpolate - loRef) / (hiRef - loRef);
            var newValue = ratio * (hiValue - loValue) + loValue;

            return newValue;
        }

        /// <summary>
        /// Allows for interpolating a dictionary based off an alternate key
        /// that isn't one-to-one of the current key.  The key provided in the
        /// map must be unique!  The PropertyInfo object returns a property on
        /// the map value as a string.  The alternate key is used to get 
        /// interpolated values instead of the primary key, but the original
        /// primary key value is returned.
        /// </summary>
        public static decimal? GetMappedValue<T, K1>(decimal preferedMapping, decimal alternateKey, 
            IDictionary<K1, T> table, PropertyInfo prop, Expression<Func<T, bool>> f1) where K1 : struct
        {
            var vals = table.Values.ToList();
            decimal min, max = 0.0M;
            decimal? upper = null, lower = null;
            if (f1 != null)
            {
                // Only entries that satisfy f1 are considered; with no filter, every value is.
                vals = vals.Where(v => f1.Compile().Invoke(v)).ToList();  
            }
                
            if (vals.Count() == 0)
            {
                return null;
            }

            min = vals.Min(v => Convert.ToDecimal(prop.GetValue(v, null)));
            max = vals.Max(v => Convert.ToDecimal(prop.GetValue(v, null)));
            // When every filtered entry has the same property value, the primary key of the first
            // one is returned.
            if (min == max) { return Convert.ToDecimal(table.Where(m => m.Value.Equals(vals.First())).First().Key); }
            
            // A primary key is found by searching the table for an entry whose value Equals the
            // candidate, so equal values map to the first such key in enumeration order.
            var extracts = from o in vals
                           where (Convert.ToDecimal(prop.GetValue(o, null)) == alternateKey)
                           select Convert.ToDecimal(table.Where(m => m.Value.Equals(o)).First().Key);

            if (extracts.Count() > 0) { return extracts.First(); }

            //We don't have an exact match
            if (alternateKey < min) { alternateKey = min; }
            // The alternate key is clamped into the property range: with min 2 and max 8, a key of
            // 10 becomes 8.
            if (alternateKey > max) { alternateKey = max; }
           
            var lowers = from o in vals
                         where (Convert.ToDecimal(prop.GetValue(o, null)) <= alternateKey)
                         select new
                         {
                             pm = Convert.ToDecimal(table.Where(m => m.Value.Equals(o)).First().Key),
                             av = Convert.ToDecimal(prop.GetValue(o, null))
                         };
            if (lowers.Count() > 0)
            {
                // The lower entry with the largest property value is the one nearest the key.
                var first = lowers.AsEnumerable().OrderBy(l => l.av).Last();
                // These are the entries above the nearest lower entry, in ascending order, so the
                // first one is the nearest upper neighbour.
                var extrators = from o in vals
                                where Convert.ToDecimal(prop.GetValue(o, null)) > first.av
                                orderby Convert.ToDecimal(prop.GetValue(o, null))
                                select Convert.ToDecimal(table.Where(m => m.Value.Equals(o)).First().Key);
                if (extrators != null && extrators.Count() > 0) {
                    // Lower and upper are both set only when entries exist on both sides of the
                    // alternate key.
                    lower = first.pm;
                    upper = extrators.First();
                }

            }

            if (lower != null)
            {
                // Taken together, these steps clamp the preferred mapping between the lower and
                // upper primary keys, because the final expression reduces to preferedMapping.
                // With lower 2 and upper 6, preferred 1 gives 2, 7 gives 6, and 3 gives 2 +
                // 4·(1/4) = 3.
                if (lower > upper.GetValueOrDefault() || lower > preferedMapping) { return lower; }
                if (upper < lower || upper <= preferedMapping) { return upper; }
                var difference = (upper - lower).GetValueOrDefault(1.0M);
                return lower + (difference) * ((preferedMapping - lower.GetValueOrDefault()) / difference);
            }
            else
            {
                // This path is reached when no bracketing pair was found, for example when the
                // clamped key equals the largest property value. In that case the first entry in
                // list order at or above the key supplies the primary key.
                var uppers = from o in vals
                             where (Convert.ToDecimal(prop.GetValue(o, null)) >= alternateKey)
                             select new
                             {
                                 pm = Convert.ToDecimal( table.Where(m => m.Value.Equals(o)).First().Key),
                                 av = Convert.ToDecimal(prop.GetValue(o, null))
                             };
                if (uppers.Count() > 0)
                {
                    return uppers.First().pm;
                }

                return max;
            }
        }
    }
}
