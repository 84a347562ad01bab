using System;
using System.Collections.Generic;
using System.Windows;

namespace QuaraRen.MathExt
{
    /// <summary>
    /// Implementace kubicke spline.
    /// </summary>
    public class CubicSpline : ICloneable
    {
        // While the coefficients are computed, these vectors hold the tridiagonal system:
        // L the diagonal, C the values below it, D the values above it and B the right side.
        double[] B;  // linear coefficients vector
        double[] C;  // quadratic coefficients vector
        double[] D;  // cubic coefficients vector
        double[] L;  // constant coefficients vector

        List<double> X = new List<double>();
        List<double> Y = new List<double>();

        public CubicSpline(decimal[] xIn, decimal[] yIn)
        {
            if (xIn.Length != yIn.Length)
            {
                throw new Exception("CubicSpline.CubicSpline: garbage in...");
            }

            decimal[] x = (decimal[])xIn.Clone();
            decimal[] y = (decimal[])yIn.Clone();

            // Sorting x also reorders y, so each pair stays together. Sorting works on clones so
            // the caller's arrays are untouched.
            Array.Sort(x, y); // We are changing second array in the same order

            // Index 0 is a zero placeholder and real knots start at 1; every loop and lookup below
            // relies on this offset.
            X.Add(0);
            Y.Add(0);

            // For example, three input points give X = {0, x1, x2, x3} and NMax = 3.
            for (int i = 1; i <= xIn.Length; i++)
            {
                X.Add((double)x[i - 1]);
                Y.Add((double)y[i - 1]);
            }
            
            InitCoeficients();
        }

        // the private default constructor is used internally to make a deep copy of an CubicSpline object
        private CubicSpline()
        {
        }

        /// <summary>
        /// Returns the count of elements in "X" and "Y" lists minus one.
        /// Be careful as X[0] and Y[0] exist but contain zero.
        /// </summary>
        private int NMax
        {
            get { return X.Count - 1; }
        }

        private void InitCoeficients()
        {
            double[] dx = new double[NMax + 1];  // delta x vector

            int i = 0;
            int k = 0;
            double[] q = new double[NMax + 1];  // quadratic coefficients solved from the system

            C = new double[NMax + 1];
            L = new double[NMax + 1];
            D = new double[NMax + 1];
            B = new double[NMax + 1];

            double eL = 0;
            int last = 0;

            // dx[i] is the width of interval i; equal x values give zero and then divide by zero
            // below.
            for (i = 1; i <= NMax - 1; i++)
            {
                dx[i] = X[i + 1] - X[i];
            }

            // Row k of the tridiagonal system belongs to interior knot k+2; the system has NMax-2
            // rows.
            for (i = 2; i <= NMax - 1; i++)
            {
                k = i - 2;
                L[k] = 2.0 * (dx[i - 1] + dx[i]);
                D[k] = dx[i];
                C[k] = dx[i - 1];
            }

            for (i = 2; i <= NMax - 1; i++)
            {
                k = i - 2;
                B[k] = 3.0 * ((Y[i + 1] - Y[i]) / dx[i] - (Y[i] - Y[i - 1]) / dx[i - 1]);
            }

            // Forward elimination followed by back substitution (the Thomas algorithm); with
            // fewer than three knots last is negative and there is no system to solve.
            last = NMax - 3;
            if (last >= 0)
            {
                for (i = 1; i <= last; i++)
                {
                    eL = C[i] / L[i - 1];
                    L[i] = L[i] - eL * D[i - 1];
                    B[i] = B[i] - eL * B[i - 1];
                }

                B[last] = B[last] / L[last];
                for (i = last - 1; i >= 0; i--)
                {
                    B[i] = (B[i] - D[i] * B[i + 1]) / L[i];
                }
            }

            for (i = 2; i <= NMax - 1; i++)
            {
                k = i - 2;
                q[i] = B[k];
            }

            // The second derivative is zero at both ends, which gives a natural spline.
            q[1] = 0.0;
            q[NMax] = 0.0;

            // coeficie = (yi1 - yi)/dx - (2C+Ci1)*dx/3
            for (i = 1; i <= NMax - 1; i++)
            {
                // After this loop D, C, B and L hold the cubic, quadratic, linear and constant
                // terms of interval i, taken relative to X[i].
                D[i] = (q[i + 1] - q[i]) / (3.0 * dx[i]);
                C[i] = q[i] / 1.0;
                B[i] = (Y[i + 1] - Y[i]) / dx[i] - (2.0 * dx[i] * q[i] + dx[i] * q[i + 1]) / 3.0;
                L[i] = Y[i];
            }
        }

        private int GetSubIntervalIndexXX(double xin)
        {
            int i = 0;

            // Above the last knot the last interval's polynomial is extended.
            if (xin > X[NMax])
            {
                return Math.Max(1, NMax - 1);
            }

            // Below the first knot the first interval's polynomial is extended.
            if (xin < X[1])
            {
                return 1;
            }

            for (i = 1; i <= NMax; i++)
            {
                if (xin >= X[i])
                {
                    if (i == NMax || xin < X[i + 1])
                    {
                        return i;
                    }
                }
            }

            throw new Exception("This stuff is nuts!");
        }

        public double GetAt(double x)
        {
            int i = 0;
            double result = 0;

            i = GetSubIntervalIndexXX(x);


            // Exactly at the last knot the stored Y is returned, because interval NMax has no
            // polynomial.
            if (x == X[i])
            {
                if (i == NMax)
                {
                    result = Y[i];
                    return result;
                }
            }

            x = x - X[i];

            result = D[i] * Math.Pow(x, 3) + C[i] * Math.Pow(x, 2) + B[i] * x + L[i];
            return result;
        }

        public Point PointAt(double x)
        {
            return new Point(x, GetAt(x));
        }
     
        public double TangentAt(double x)
        {
            int i = 0;
            double result = 0;

            i = GetSubIntervalIndexXX(x);

            if (x == X[i])
            {
                if (i == 1 || i == NMax)
                {
                    throw new Exception("Divide by zero. There is no time to lose. There is no destiny but our own. We must make haste!"); // first and last points has no meaningful slope (tangent),
                }
            }

            // A slope is given only inside the knot range, never extrapolated.
            if (x < X[1] || X[NMax] < x)
            {
                throw new Exception("BHESFQHUEWFKHUDSFYRSDFW GIVE ME DATA OR GIVE ME DEATH!"); // x není v intervalu
            }

            x = x - X[i];

            result = 3.0 * D[i] * Math.Pow(x, 2) + 2 * C[i] * x + B[i];

            return result;
        }

        public void InsertAt(double x)
        {
            if (x < X[1] || X[NMax] < x)
            {
                throw new Exception("Sorry pardon me, could you be so kind, not to make an exception, I am making a request - for a scratch..."); // x není v intervalu
            }


            double y = 0;
            int i = GetSubIntervalIndexXX(x);

            // A point already on a knot adds nothing, so X never holds duplicates.
            if (X[i] == x)
            {
                return; // stejná X nelze zadat
            }

            // The new knot is taken from the current curve, so the shape changes only through the
            // refit.
            y = GetAt(x);

            X.Insert(i + 1, x);
            Y.Insert(i + 1, y);

            InitCoeficients();
        }

        /// <summary>
        /// Count of knot points (number of points we used to create spline)
        /// </summary>
        public int PointCount
        {
            // X[0] is excluded, so this counts real knots; the indexer, however, treats index 0 as
            // the placeholder.
            get { return X.Count - 1; }
        }

        /// <summary>
        /// Get i-th point
        /// </summary>
        /// <param name="index"></param>
        public Point this[int index]
        {
            get { return new Point(X[index], Y[index]); }
        }

        /// <summary>
        /// Deep copy of the isntance, captain!
        /// </summary>
        public object Clone()
        {
            CubicSpline result = null;
            result = new CubicSpline();

            // Only the knots are copied; coefficients are computed again so that the copy owns
            // separate arrays.
            result.X.AddRange(X.ToArray());
            result.Y.AddRange(Y.ToArray());

            result.InitCoeficients();

            return result;
        }




    }
}
