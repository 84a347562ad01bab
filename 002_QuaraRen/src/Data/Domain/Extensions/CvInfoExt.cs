using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;

using QuaraRen.MathExt;


namespace QuaraRen.Data.Domain.Extensions
{
    public static class CvInfoExt
    {
        public static bool AreRatingsInDegrees(this CvInfo cvInfo)
        {
            // Ratings not given at a percentage of travel are given in degrees of rotation.
            return !cvInfo.IsPercentageValveOpening;
        }

        public static CubicSpline GetCvChartSplineAsPercentMax(this CvInfo cvInfo)
        {
            // Ratings are divided by CvRating and scaled to 0..100, e.g. a rating of
            // 45 with a maximum of 90 becomes 50. A zero maximum throws DivideByZeroException.
            return GetCvChartSplineInternal(cvInfo, (rating) => rating / cvInfo.CvRating * 100m);
        }

        public static CubicSpline GetCvChartSpline(this CvInfo cvInfo)
        {
            // Same transform as the percent variant but scaled to 0..1, so a rating of 45 with a
            // maximum of 90 becomes 0.5.
            return GetCvChartSplineInternal(cvInfo, (rating) => rating / cvInfo.CvRating * 1m);
        }

        /// <summary>
        /// Builds the curve from the origin plus every rated travel point that has a value; missing
        /// points are skipped, not zero-filled. Returns null when fewer than four points exist.
        /// </summary>
        private static CubicSpline GetCvChartSplineInternal(CvInfo cvInfo, Func<decimal, decimal> ratingTransform)
        {
            var areRatingsInDegrees = cvInfo.AreRatingsInDegrees();
            CubicSpline spline = null;
            var xyValues = new List<Tuple<decimal, decimal>>();
            // Each point is stored as (travel percent, transformed rating), so travel is the
            // spline's x axis.
            var action = new Action<decimal, decimal>((percent, rating) => xyValues.Add(new Tuple<decimal, decimal>(percent, ratingTransform(rating))));

            // add the origin
            xyValues.Add(new Tuple<decimal, decimal>(0m, 0m));

            if (cvInfo.At10.HasValue)
            {
                action(10, cvInfo.At10.Value);
            }

            if (cvInfo.At20.HasValue)
            {
                action(20, cvInfo.At20.Value);
            }

            if (cvInfo.At30.HasValue)
            {
                action(30, cvInfo.At30.Value);
            }

            if (cvInfo.At40.HasValue)
            {
                action(40, cvInfo.At40.Value);
            }

            if (cvInfo.At50.HasValue)
            {
                action(50, cvInfo.At50.Value);
            }

            if (cvInfo.At60.HasValue)
            {
                action(60, cvInfo.At60.Value);
            }

            if (cvInfo.At70.HasValue)
            {
                action(70, cvInfo.At70.Value);
            }

            if (cvInfo.At80.HasValue)
            {
                action(80, cvInfo.At80.Value);
            }

            if (cvInfo.At90.HasValue)
            {
                action(90, cvInfo.At90.Value);
            }

            // The 100 percent rating is left out of the curve when ratings are in degrees.
            if (cvInfo.At100.HasValue && !areRatingsInDegrees)
            {
                action(100, cvInfo.At100.Value);
            }

            // if we have enough data, then create the spline
            if (xyValues.Count > 3)
            {
                spline = new CubicSpline(xyValues.Select(t => t.Item1).ToArray(),
                                              xyValues.Select(t => t.Item2).ToArray());
            }

            return spline;
        }


        public static double PercentCvToTravel(this CvInfo cvInfo, double percentCv, double precision = 1)
        {
            // Uses the 0..100 curve, the range percentCv is checked against below.
            var curve = cvInfo.GetCvChartSplineAsPercentMax();

            return PercentCvToTravel(curve, percentCv, precision);
        }

        /// <summary>
        /// Returns -1 for NaN, a value outside 0..100 or a null curve. Otherwise bisects travel
        /// until the bracket is no wider than precision and returns its midpoint; with the default
        /// precision of 1 and a start of 0..100 this ends after seven halvings.
        /// </summary>
        public static double PercentCvToTravel(this CubicSpline cvCurve, double percentCv, double precision = 1)
        {
            if (double.IsNaN(percentCv) || percentCv < 0 || percentCv > 100)
            {
                return -1;
            }

            if (cvCurve == null)
            {
                return -1;
            }

            // first find rectangle portion of curve so we can save calculation time
            var bFoundRect = false;
            double leftX = 0, rightX = 100;
            // Each rectangle spans cvCurve[i] to cvCurve[i + 1], so every segment is tested; the
            // knots sit at 1..PointCount behind the spline's zero placeholder at 0.
            for (int i = 0; i <= cvCurve.PointCount - 1; i += 1)
            {
                var r = new Rect(cvCurve[i], cvCurve[i + 1]);
                // Testing the horizontal midpoint only checks whether percentCv lies between the
                // two points' heights.
                if (r.Contains((r.Left + r.Right) / 2, percentCv))
                {
                    leftX = r.Left;
                    rightX = r.Right;
                    bFoundRect = true;
                    break;
                }
            }

            // Throws whenever no rectangle holds percentCv; it breaks into an attached debugger
            // first.
            if (bFoundRect == false)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                throw new Exception("Debug this - Bucharest 2013");
            }

            while (rightX - leftX > precision)
            {
                var left = cvCurve.PointAt(leftX);
                var right = cvCurve.PointAt(rightX);

                var midX = (leftX + rightX) / 2;
                var mid = cvCurve.PointAt(midX);

                var leftRect = new Rect(left, mid);
                var rightRect = new Rect(right, mid);

                // When the target height is in neither half, both bounds stay the same and the
                // loop does not end.
                if (leftRect.Contains((leftX + midX) / 2, percentCv))
                {
                    rightX = midX;
                }
                else if (rightRect.Contains((rightX + midX) / 2, percentCv))
                {
                    leftX = midX;
                }
            }

            return (leftX + rightX) / 2;
        }
    }
}
