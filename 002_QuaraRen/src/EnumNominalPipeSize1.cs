/*
 * Defines two immutable generic record types: one holds four values (a wall thickness ID, a
 * nominal size, a schedule name and a wall), and the other holds a single name. Each type is
 * filled once by its constructor and exposes its values through read-only properties. Its text
 * form interleaves those values with labels fetched from DialogStack.GetString. Equality compares
 * the fields with each type argument's default comparer, and the hash folds the same fields in a
 * fixed order into a running value whose seed and multipliers come from
 * SolutionAttribute.RebuildEditor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace QuaraRen
{
    sealed class LineLoader<T0, TPipeNominalSize, TPipeScheduleName, TWall>
    {
        readonly T0 pipeWallThicknessId;
        readonly TPipeNominalSize pipeNominalSize;
        readonly TPipeScheduleName pipeScheduleName;
        readonly TWall wall;

        /// <summary>
        /// Arguments map to fields by position: filterHandle to the ID, a to the nominal size, b to
        /// the schedule name and c to the wall, so swapping arguments changes ToString, Equals and
        /// GetHashCode alike.
        /// </summary>
        public LineLoader(T0 filterHandle, TPipeNominalSize a, TPipeScheduleName b, TWall c)
        {
            this.pipeWallThicknessId = filterHandle;
            this.pipeNominalSize = a;
            this.pipeScheduleName = b;
            this.wall = c;
        }

        public T0 PipeWallThicknessID
        {
            get
            {
                return pipeWallThicknessId;
            }
        }

        public TPipeNominalSize PipeNominalSize
        {
            get
            {
                return pipeNominalSize;
            }
        }

        public TPipeScheduleName PipeScheduleName
        {
            get
            {
                return pipeScheduleName;
            }
        }

        public TWall Wall
        {
            get
            {
                return wall;
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();

            // Label text comes from DialogStack.GetString; a null field appends nothing,
            // leaving just the surrounding labels.
            builder.Append(DialogStack.GetString(47327));
            builder.Append(this.pipeWallThicknessId);
            builder.Append(DialogStack.GetString(47376));
            builder.Append(this.pipeNominalSize);
            builder.Append(DialogStack.GetString(47417));
            builder.Append(this.pipeScheduleName);
            builder.Append(DialogStack.GetString(47460));
            builder.Append(this.wall);
            builder.Append(DialogStack.GetString(43794));

            return builder.ToString();
        }

        public override bool Equals(object value)
        {
            // The as cast gives null for a null argument or any other type, including a LineLoader
            // built with different type arguments, and such values skip to the fallback below.
            var cast = value as LineLoader<T0, TPipeNominalSize, TPipeScheduleName, TWall>;
            if (cast != null)
            {
                // The nested checks stop at the first unequal field, in ID, size, schedule, wall
                // order, and the default comparer counts two null fields as equal.
                if (EqualityComparer<T0>.Default.Equals(this.pipeWallThicknessId, cast.pipeWallThicknessId))
                {
                    if (EqualityComparer<TPipeNominalSize>.Default.Equals(this.pipeNominalSize, cast.pipeNominalSize))
                    {
                        if (EqualityComparer<TPipeScheduleName>.Default.Equals(this.pipeScheduleName, cast.pipeScheduleName))
                        {
                            if (EqualityComparer<TWall>.Default.Equals(this.wall, cast.wall))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            // When the cast fails or a field differs, the result is not a fixed false but whether
            // RebuildEditor(38000) returns a nonzero value.
            return SolutionAttribute.RebuildEditor(38000) != 0;
        }

        public override int GetHashCode()
        {
            // The seed also comes from RebuildEditor, so two equal instances hash alike only as
            // long as these calls give stable results.
            int hash = SolutionAttribute.RebuildEditor(38004);

            // Each step multiplies the running hash by a factor and adds the next field's hash,
            // with a null field adding 0; for example, a running value of 2, a factor of 3 and a
            // field hash of 4 give 10.
            hash = SolutionAttribute.RebuildEditor(38008) * hash + EqualityComparer<T0>.Default.GetHashCode(this.pipeWallThicknessId);
            hash = SolutionAttribute.RebuildEditor(38012) * hash + EqualityComparer<TPipeNominalSize>.Default.GetHashCode(this.pipeNominalSize);
            hash = SolutionAttribute.RebuildEditor(38016) * hash + EqualityComparer<TPipeScheduleName>.Default.GetHashCode(this.pipeScheduleName);
            // Because the fields are folded in sequence, reordering these lines changes every hash
            // even though Equals is unaffected.
            hash = SolutionAttribute.RebuildEditor(38020) * hash + EqualityComparer<TWall>.Default.GetHashCode(this.wall);

            return hash;
        }
    }
    /// <summary>
    /// A single-field counterpart that follows the same pattern for text, equality and hashing.
    /// </summary>
    sealed class DeploymentSite<T0>
    {
        readonly T0 name;

        public DeploymentSite(T0 filterHandle)
        {
            this.name = filterHandle;
        }

        public T0 Name
        {
            get
            {
                return name;
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.Append(DialogStack.GetString(47479));
            builder.Append(this.name);
            builder.Append(DialogStack.GetString(43794));

            return builder.ToString();
        }

        public override bool Equals(object value)
        {
            var cast = value as DeploymentSite<T0>;
            if (cast != null)
            {
                if (EqualityComparer<T0>.Default.Equals(this.name, cast.name))
                {
                    return true;
                }
            }

            // A failed cast or an unequal name falls back to whether RebuildEditor(38024) is
            // nonzero.
            return SolutionAttribute.RebuildEditor(38024) != 0;
        }

        public override int GetHashCode()
        {
            int hash = SolutionAttribute.RebuildEditor(38028);

            // With only one field, the hash is the seed times one factor plus the name's hash,
            // which is 0 when the name is null.
            hash = SolutionAttribute.RebuildEditor(38032) * hash + EqualityComparer<T0>.Default.GetHashCode(this.name);

            return hash;
        }
    }
}
