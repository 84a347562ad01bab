/*
 * Prepares the data for a valve's Cv chart from a tracked sizing. The constructor does all the
 * work once: it picks the X axis label from the model's ratings, looks up CvInfo, builds a spline
 * in percent of maximum Cv, and places each sizing result on that curve. Afterward the chart, Cv
 * info and points are read-only. Labels, the title and paging values can be set and raise change
 * notifications through MVVM Light. Title and file-name strings are composed from the sizing's
 * project, size, model and tag.
 */
using QuaraRen.Data.Domain;
using QuaraRen.BELLATRO;
using QuaraRen.MathExt;
using GalaSoft.MvvmLight;
using System;
using System.Data.Entity;
using System.Linq;
using System.Windows;
using QuaraRen.Data.Domain.Extensions;

namespace MelveVo.ViewModel
{
    public class CvChartViewModel: ViewModelBase
    {
        private VelbevoEntities _context;
        private ValveSizing _sizing;
        private SizingResult[] _results;
        private CvInfo _cvInfo;
        /// <summary>
        /// The Cv curve with Y in percent of maximum Cv; it also maps result percentages back to
        /// travel for _highlightedPoints.
        /// </summary>
        private CubicSpline _spline;
        private Point[] _highlightedPoints;
        private string _cvLineLabel = "Cv Curve";
        private string _cvChartTitle = " ";
        private string _cvChartXAxisLabel;
        private string _cvChartYAxisLabel = "% of Maximum Cv";

        /// <summary>
        /// Zero-based page index; DisplayPageNum presents it one-based.
        /// </summary>
        private int _displayPageOffset;
        /// <summary>
        /// Null until set; DisplayPageCount reads it as 1.
        /// </summary>
        private int? _displayPageCount;

        /// <summary>
        /// Resolution of the points to be plotted (per point on plot Y axis)
        /// </summary>
        public const double ChartResolution = 0.5;

        /// <summary>
        /// Constructor
        /// </summary>
        public CvChartViewModel(ValveSizing sizing, SizingResult[] results, VelbevoEntities context)
        {
            if (sizing == null)
            {
                throw new ArgumentNullException("sizing");
            }
 	        if (context == null)
	        {
                throw new ArgumentNullException("context");
	        }

            _sizing = sizing;
            // results may be null, and then HighlightedPoints stays null.
            _results = results;
            _context = context;

            //verify that sizing is being tracked by db context
            try
            {
                // Any exception from Entry is rethrown wrapped with the tracking message, with the
                // original as the inner exception.
                _context.Entry<ValveSizing>(_sizing);
            }
            catch (Exception e)
            {
                throw new Exception("ValveSizing must be tracked by DBContext!", e);
            }

            //X Axis Label
            if (_sizing.ValveModel != null)
            {
                // Degrees are chosen if any of the model's CvInfo entries rates in degrees, even
                // when the others use travel percent.
                if (_sizing.ValveModel.CvInfo.Any(c => c.AreRatingsInDegrees()))
                {
                    _cvChartXAxisLabel = "Valve Opening - Degrees Open";
                }
                else
                {
                    _cvChartXAxisLabel = "Valve Opening - % of Total Travel";
                }
            }
            else
            {
                _cvChartXAxisLabel = "--";
            }

            // Model, nominal size, trim style and trim size must all be set to look up CvInfo;
            // otherwise CvInfo, Spline and HighlightedPoints stay null.
            if (sizing.ValveModel != null && sizing.ValveNominalSize != null && sizing.TrimStyle != null)
            {
                if (sizing.TrimSize.HasValue)
                {
                    _cvInfo = sizing.GetCvInfo(_context, true);

                    if (_cvInfo != null)
                    {
                        _spline = _cvInfo.GetCvChartSplineAsPercentMax();

                        if (_results != null)
                        {
                            // Each result with a PercentageCv is mapped to travel on the spline,
                            // and results whose lookup returns X = -1 are dropped; a result at 50
                            // % Cv that the curve reaches at 35 gives Point(35, 50).
                            _highlightedPoints = _results.Where(r => r.PercentageCv.HasValue)
                                .Select(r => new Point(_spline.PercentCvToTravel((double)r.PercentageCv, 0.1), (double)r.PercentageCv))
                                .Where(p => p.X != -1).ToArray();
                        }
                    }
                }
            }
        }

        public ValveSizing Model
        {
            get { return _sizing; }
        }

        public string DefaultOutputText
        {
            // The project name "  Plant A " with a null tag gives "Plant A - Cv Chart"; with tag
            // "FV-101" it gives "Plant A - FV-101 Cv Chart".
            get { return (!string.IsNullOrWhiteSpace(_sizing.Project.Name) ? _sizing.Project.Name.Trim() : Localization.General.UNNAMED_PROJECT) + " - " + ((_sizing.TagNumber ?? "") + " Cv Chart").Trim(); }
        }

        //default page properties
        public int PageCount { get { return 1; } } //arbitrary, not important
        public int DisplayPageOffset
        {
            get { return _displayPageOffset; }
            set
            {
                if (_displayPageOffset != value)
                {
                    _displayPageOffset = value;
                    RaisePropertyChanged(() => DisplayPageOffset);
                    // DisplayPageNum is derived from the offset, so it is raised too; an offset of
                    // 2 shows page 3.
                    RaisePropertyChanged(() => DisplayPageNum);
                }
            }
        }
        public int DisplayPageNum
        {
            get { return DisplayPageOffset + 1; }
        }
        public int DisplayPageCount
        {
            get { return _displayPageCount ?? 1; }
            set
            {
                // The field starts null, so the first assignment raises the event even when the
                // value is 1.
                if (_displayPageCount != value)
                {
                    _displayPageCount = value;
                    RaisePropertyChanged(() => DisplayPageCount);
                }
            }
        }

        public CvInfo CvInfo
        {
            get { return _cvInfo; }
        }

        public CubicSpline Spline
        {
            get { return _spline; }
        }

        public Point[] HighlightedPoints
        {
            get { return _highlightedPoints; }
        }

        public string CvLineLabel
        {
            get { return _cvLineLabel; }
            set
            {
                if (_cvLineLabel != value)
                {
                    _cvLineLabel = value;
                    RaisePropertyChanged(() => CvLineLabel);
                }
            }
        }

        public string CvChartTitle
        {
            get { return _cvChartTitle; }
            set
            {
                if (_cvChartTitle != value)
                {
                    _cvChartTitle = value;
                    RaisePropertyChanged(() => CvChartTitle);
                }
            }
        }

        public string CvChartXAxisLabel
        {
            get { return _cvChartXAxisLabel; }
            set
            {
                if (_cvChartXAxisLabel != value)
                {
                    _cvChartXAxisLabel = value;
                    RaisePropertyChanged(() => CvChartXAxisLabel);
                }
            }
        }

        public string CvChartYAxisLabel
        {
            get { return _cvChartYAxisLabel; }
            set
            {
                if (_cvChartYAxisLabel != value)
                {
                    _cvChartYAxisLabel = value;
                    RaisePropertyChanged(() => CvChartYAxisLabel);
                }
            }
        }

        public string NameForTitle
        {
            // Size 4, model "Model" and tag "FV-101" give "4in Model - FV-101"; a null tag leaves
            // the string ending in " - ".
            get { return string.Format("{0}in {1} - {2}", _sizing.ValveSize, _sizing.ValveModel.Name, _sizing.TagNumber); }
        }

        public string TrimDescription
        {
            get { return _sizing.TrimStyle.Description; }
        }
    }
}
