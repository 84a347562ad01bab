using QuaraRen.Data.Domain;

namespace QuaraRen.BELLATRO.FlowEq
{
    /// <summary>
    /// Turns what a flow equation pass found into the case's warnings and notes.
    /// </summary>
    public static class MessageProcessor
    {
        /// <summary>
        /// Adds to the results' messages: choked flow when the pressure drop reaches the choked
        /// drop, and the rated Cv when the coefficient the flow needs is more than the valve gives.
        /// </summary>
        public static void RegisterWarnings(ValveSizingCase caseData, FlowEquationVariables data, ref FlowEquationResults results)
        {
            // CompileResults may run twice in one pass; the warnings are registered anew each time.
            results.Messages.RemoveAll(m => m.Source == MessageSources.FLOW_EQUATION_WARNING);
            if (data.PressureDrop >= data.CriticalPressureDrop)
                results.Messages.Add(CaseMessage.NewFlowEquationWarning(FlowEquationWarnings.WARNING_CHOKED_FLOW, caseData));
            if (data.ChokedFlowRatio > data.Coefficient)
                results.Messages.Add(CaseMessage.NewFlowEquationWarning(FlowEquationWarnings.WARNING_RATED_CV, caseData));
        }
    }
}
