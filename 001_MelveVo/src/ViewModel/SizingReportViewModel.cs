/*
 * Splits one valve sizing's cases, results and messages into report pages and exposes the slice
 * for a single page to bind against. The static helpers work out the page count and how many cases
 * fit on each page, and the instance properties use them with ThisPageNum to pick the current
 * slice. Setting ThisPageNum raises change notices for every property that depends on it.
 * DisplayPageOffset and DisplayPageCount let the page be numbered within a larger document.
 */
using System;
using System.Linq;

namespace MelveVo.ViewModel {
    public class SizingReportViewModel : GalaSoft.MvvmLight.ViewModelBase {
        /// <summary>
        /// Upper limit on cases per page; the page count is the case count divided by this, rounded
        /// up.
        /// </summary>
        public const int MaxCasesPerPage = 4;
        public const int PreferredMinPerPage = 3;
        private ProjectViewModel _project;
        private ValveSizingViewModel _sizing;
        private int _displayPageOffset;
        private int? _displayPageCount;
        private int _thisPageNum = 1;

        /// <summary>
        /// Both arguments are required; a null one throws ArgumentNullException.
        /// </summary>
        public SizingReportViewModel(ProjectViewModel project, ValveSizingViewModel sizing) {
            if (project == null)
                throw new ArgumentNullException("project");
            if (sizing == null)
                throw new ArgumentNullException("sizing");

            _project = project;
            _sizing = sizing;
        }

        public ProjectViewModel Project {
            get { return _project; }
        }

        public ValveSizingViewModel Sizing {
            get { return _sizing; }
        }

        public Localization.TranslatedString<QuaraRen.BELLATRO.ServiceTypes> ServiceTypeName {
            get {
                // Returns the first cached service type whose Tag matches the sizing's service
                // type, or null when none matches.
                return DataCache.ServiceTypes
                    .FirstOrDefault(st => st.Tag == _sizing.ServiceType);
            }
        }

        /// <summary>
        /// For two-phase service the first page carries no cases, so cases start on
        /// page 2 and GetPageCount adds one page for it.
        /// </summary>
        public static bool NoCasesOnFirstPage(ValveSizingViewModel v) {
            return v.ServiceType == QuaraRen.BELLATRO.ServiceTypes.TwoPhase;
        }

        public static int GetPerPageCaseCount(ValveSizingViewModel v) {
            // Case pages needed at up to MaxCasesPerPage each, e.g. 9 cases give 3 pages.
            int pageCount = (int)Math.Ceiling(v.SizingCases.Count / (double)SizingReportViewModel.MaxCasesPerPage);
            int totalCases = v.SizingCases.Count;
            // Spreads the cases evenly over those pages, so 9 cases give 3 per page and 5 cases
            // give 3 and then 2, rather than filling early pages to the maximum.
            int perPage = (int)Math.Ceiling(totalCases / (double)pageCount);

            if (pageCount > 1) {
                // if we have less than the preferred # of cases per page on last page...
                for (int c = totalCases - perPage * (pageCount - 1);
                    c - SizingReportViewModel.PreferredMinPerPage >= pageCount - 1 &&
                    perPage < SizingReportViewModel.MaxCasesPerPage;
                    ++perPage, c -= pageCount - 1)
                    ;
            }

            return perPage;
        }

        public int PageCount {
            get { return GetPageCount(_sizing); }
        }

        public static int GetPageCount(ValveSizingViewModel v) {
            // Same case-page count as GetPerPageCaseCount uses, plus one case-free first page for
            // two-phase service, e.g. 9 two-phase cases give 3 + 1 = 4 pages.
            return (int)Math.Ceiling(v.SizingCases.Count / (double)SizingReportViewModel.MaxCasesPerPage) + (NoCasesOnFirstPage(v) ? 1 : 0);
        }

        /// <summary>
        /// Amount of page number to add to page number of first page. This is so report can show report page
        /// at pages like "page of 8 of 8 pages", since proposals are only part of multiple report pages.
        /// </summary>
        public int DisplayPageOffset {
            get { return _displayPageOffset; }
            set {
                if (_displayPageOffset != value) {
                    _displayPageOffset = value;
                    RaisePropertyChanged(() => DisplayPageOffset);
                    // DisplayPageNum is derived from the offset, so it is announced too.
                    RaisePropertyChanged(() => DisplayPageNum);
                }
            }
        }

        public int DisplayPageNum {
            // E.g. page 2 of this report with an offset of 5 shows as page 7.
            get { return ThisPageNum + DisplayPageOffset; }
        }

        public int DisplayPageCount {
            // Falls back to this report's own PageCount until a value is set; setting null
            // restores the fallback.
            get { return (_displayPageCount ?? PageCount); }
            set {
                // note: this must be set before the page number is drawn in XPS output.
                if (_displayPageCount != value) {
                    _displayPageCount = value;
                    RaisePropertyChanged(() => DisplayPageCount);
                }
            }
        }

        /// <summary>
        /// The 1-based page of report on which sizing summary page is displayed. First page is page 1.
        /// </summary>
        public int ThisPageNum {
            get { return _thisPageNum; }
            set {
                // note: all other properties in here must be reset when value changes.
                if (_thisPageNum != value) {
                    // Only pages 1 to PageCount are accepted; anything else throws without
                    // changing the page.
                    if (value < 1 || value > PageCount)
                        throw new ArgumentOutOfRangeException("value");
                    _thisPageNum = value;
                    RaisePropertyChanged(() => ThisPageNum);
                    RaisePropertyChanged(() => DisplayPageNum);
                    RaisePropertyChanged(() => ThisPageSizingCaseCount);
                    RaisePropertyChanged(() => ThisPageSizingCases);
                    RaisePropertyChanged(() => ThisPageSizingResults);
                    RaisePropertyChanged(() => ThisPageSizingMessages);
                    RaisePropertyChanged(() => IsFirstPage);
                    RaisePropertyChanged(() => ShowingAnyCases);
                    RaisePropertyChanged(() => NumberOfCasesBeforeThisPage);
                }
            }
        }

        public bool IsFirstPage {
            get {
                return _thisPageNum == 1;
            }
        }

        public bool ShowingAnyCases {
            get {
                return ThisPageSizingCaseCount > 0;
            }
        }

        public int NumberOfCasesBeforeThisPage {
            get {
                if (ThisPageNum == 1)
                    return 0;
                int perPageCount = GetPerPageCaseCount(_sizing);
                int firstPageCount = NoCasesOnFirstPage(_sizing) ? 0 : perPageCount;
                // Page 1 holds perPageCount cases, or none for two-phase service, and each later
                // page holds perPageCount. E.g. 9 cases at 3 per page: page 3 starts after 3 + 1 *
                // 3 = 6 cases; for two-phase, page 4 starts after 0 + 2 * 3 = 6.
                return firstPageCount + (ThisPageNum - 2) * perPageCount;
            }
        }

        /// <summary>
        /// # of sizing cases shown on this page.
        /// </summary>
        public int ThisPageSizingCaseCount {
            get {
                // The last page gets only what is left, e.g. 5 cases at 3 per page leave min(5 -
                // 3, 3) = 2 for page 2.
                if (ThisPageNum == 1)
                    return NoCasesOnFirstPage(_sizing) ? 0 : GetPerPageCaseCount(_sizing);
                else
                    return Math.Min(_sizing.SizingCases.Count - NumberOfCasesBeforeThisPage, GetPerPageCaseCount(_sizing));
            }
        }

        public ValveSizingCaseViewModel[] ThisPageSizingCases {
            get {
                // Uses the same offset and count as NumberOfCasesBeforeThisPage and
                // ThisPageSizingCaseCount, so the page shows consecutive cases in list order.
                return _sizing.SizingCases
                    .Skip(NumberOfCasesBeforeThisPage)
                    .Take(ThisPageSizingCaseCount).ToArray()
                    ;
            }
        }

        private ValveSizingCaseViewModel GetSizingCase(int index) {
            // Index is relative to this page; past the page's last case the result is null.
            if (index > ThisPageSizingCaseCount - 1)
                return null;
            return _sizing.SizingCases[NumberOfCasesBeforeThisPage + index];
        }

        public ValveSizingResultsViewModel[] ThisPageSizingResults {
            get {
                // Results are sliced with the same offsets as the cases, so the i-th result on a
                // page pairs with the i-th case by position.
                return _sizing.SizingResults
                    .Skip(NumberOfCasesBeforeThisPage)
                    .Take(ThisPageSizingCaseCount).ToArray()
                    ;
            }
        }

        public System.Collections.Generic.KeyValuePair<ValveSizingCaseViewModel, string>[] ThisPageSizingMessages {
            get {
                var dict = new System.Collections.Generic.Dictionary<ValveSizingCaseViewModel, string>();
                foreach (var msg in ThisPageSizingResults) {
                    // Messages holds the errors, after the FlowEq.CASEMSG_ERROR prefix, and the other messages.
                    var msgText = msg.Messages;
                    // Strips leading and trailing line breaks, then repeats the replace until no
                    // blank lines remain, since a single pass can leave runs of three or more
                    // breaks only partly collapsed.
                    msgText = msgText.Trim('\r', '\n');
                    while (msgText.Contains("\r\n\r\n"))
                        msgText = msgText.Replace("\r\n\r\n", "\r\n");
                    // Cases whose messages are empty or whitespace get no entry; Add throws if two
                    // results share the same CaseData.
                    if (!String.IsNullOrWhiteSpace(msgText))
                        dict.Add(msg.CaseData, msgText);
                }
                return dict.ToArray();
            }
        }

        public string ValveStyle {
            get {
                // No valve model yet gives null rather than a style name.
                if (_sizing.ValveModel == null)
                    return null;
                // Each known valve style maps to its localized display string; any other style
                // throws ArgumentOutOfRangeException.
                switch (_sizing.ValveModel.ValveStyle) {
                    case QuaraRen.BELLATRO.ValveStyles.ControlValve:
                        return QuaraRen.Strings.General.VALVESTYLES_CONTROLVALVE;
                    case QuaraRen.BELLATRO.ValveStyles.ButterflyValve:
                        return QuaraRen.Strings.General.VALVESTYLES_BUTTERFLYVALVE;
                    case QuaraRen.BELLATRO.ValveStyles.BallValve:
                        return QuaraRen.Strings.General.VALVESTYLES_BALLVALVE;
                    case QuaraRen.BELLATRO.ValveStyles.CheckValve:
                        return QuaraRen.Strings.General.VALVESTYLES_CHECKVALVE;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }
}
