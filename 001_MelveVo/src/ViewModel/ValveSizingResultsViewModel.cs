using System.Collections.Generic;
using System.Linq;
using QuaraRen.BELLATRO;

namespace MelveVo.ViewModel
{
    /// <summary>
    /// Shows the calculated result of one sizing case, next to the case it belongs to.
    /// </summary>
    public class ValveSizingResultsViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        readonly SizingResult _result;
        readonly ValveSizingCaseViewModel _caseData;

        public ValveSizingResultsViewModel(SizingResult result, ValveSizingCaseViewModel caseData, ValveSizingViewModel parentVM)
        {
            _result = result;
            _caseData = caseData;
        }

        public SizingResult Model
        {
            get { return _result; }
        }

        public ValveSizingCaseViewModel CaseData
        {
            get { return _caseData; }
        }

        /// <summary>
        /// The errors of the case (after the FlowEq.CASEMSG_ERROR prefix), then the notes and
        /// warnings of the flow equations, the noise prediction and the pressure rating check, one
        /// per line; empty when there are none.
        /// </summary>
        public string Messages
        {
            get
            {
                var messages = (_result.FlowResults != null ? _result.FlowResults.Messages : new List<CaseMessage>())
                    .Concat(_result.NoiseResults != null ? _result.NoiseResults.Messages : new List<CaseMessage>())
                    .Concat(_result.PressureRatingMessages);
                var errors = GetErrorMessages(QuaraRen.Strings.FlowEq.CASEMSG_ERROR + " ");
                return string.Join("\r\n", new[] { errors }.Where(e => e != "").Concat(messages.Select(m => m.Message)));
            }
        }

        /// <summary>
        /// The errors that stopped the flow, noise or other calculation of the case, one per line,
        /// each after the prefix; empty when there are none.
        /// </summary>
        public string GetErrorMessages(string prefix)
        {
            return string.Join("\r\n", new[] { _result.FlowException, _result.NoiseException, _result.OtherException }
                .Where(e => e != null).Select(e => prefix + e.Message));
        }
    }
}
