/*
 * Holds one message raised for a ValveSizingCase, with its text kept as an expression tree
 * together with a source kind, an optional integer ID and a warning flag. The two static factories
 * build flow-equation and noise-prediction messages from enum IDs and set IsWarning by where the
 * ID falls in its enum's order. Message compiles and runs the stored expression on every read, so
 * the text is produced fresh each time rather than stored. Clone uses the ID and source to pick
 * the matching way to rebuild a copy.
 */
using System;
using System.Linq.Expressions;
using QuaraRen.Data.Domain;
using QuaraRen.EnumExt;

namespace QuaraRen.BELLATRO
{
    public class CaseMessage : ICloneable
    {
        #region Fields
        private MessageSources _Source;
        private int? _MessageID;
        private ValveSizingCase _Case;
        private bool _IsWarning;
        private Expression<Func<string>> _Message;
        #endregion

        #region Constructors
        /// <summary>
        /// Free-text messages leave _Source at its default and _IsWarning false; the null ID is
        /// what Clone checks to tell them apart.
        /// </summary>
        public CaseMessage(Expression<Func<string>> message, ValveSizingCase caseData)
        {
            _Message = message;
            _Case = caseData;
            _MessageID = null;
        }
        protected internal CaseMessage(FlowEquationWarnings messageID, Expression<Func<string>> message, ValveSizingCase caseData, bool isWarning)
        {
            this._Source = MessageSources.FLOW_EQUATION_WARNING;
            this._MessageID = (int)messageID;
            this._Message = message;
            this._Case = caseData;
            this._IsWarning = isWarning;
        }
        protected internal CaseMessage(NoisePredictionWarnings messageID, Expression<Func<string>> message, ValveSizingCase caseData, bool isWarning)
        {
            this._Source = MessageSources.NOISE_PREDICTION_WARNING;
            this._MessageID = (int)messageID;
            this._Message = message;
            this._Case = caseData;
            this._IsWarning = isWarning;
        }
        #endregion

        #region Properties
        public ValveSizingCase Case { get { return this._Case; } }
        /// <summary>
        /// The expression is compiled again on each read, which costs time and reflects whatever
        /// values it captured at the moment of the read.
        /// </summary>
        public string Message { get { return this._Message.Compile().Invoke(); } }
        public bool IsWarning { get { return this._IsWarning; } }
        public string MessageType { get { return this._Source.GetName(); } }
        public int? MessageID { get { return this._MessageID; } }
        public FlowEquationWarnings? FlowEquationWarningID
        {
            get
            {
                // Returns the typed ID only when the source matches, so a noise or free-text
                // message gives null here.
                if (this._Source != MessageSources.FLOW_EQUATION_WARNING) return null;
                return (FlowEquationWarnings)this._MessageID.Value;
            }
        }
        public NoisePredictionWarnings? NoisePredictionWarningID
        {
            get
            {
                if (this._Source != MessageSources.NOISE_PREDICTION_WARNING) return null;
                return (NoisePredictionWarnings)this._MessageID.Value;
            }
        }
        public MessageSources Source { get { return this._Source; } }
        #endregion

        #region Non-Virtual Member Functions
        /// <summary>
        /// Creates a CaseMessage object using the given messageID on the given ValveSizingCase object
        /// </summary>
        /// <param name="messageID">The ID of the message to create</param>
        /// <param name="caseData">The ValveSizingCase object the message will be associated with</param>
        /// <returns>A CaseMessage object which represents the message</returns>
        public static CaseMessage NewFlowEquationWarning(FlowEquationWarnings messageID, ValveSizingCase caseData)
        {
            // Only IDs ordered after PossibleInlineReducerNeeded count as warnings; that value and
            // every earlier one are not.
            return new CaseMessage(messageID, messageID.Message(), caseData, messageID > FlowEquationWarnings.PossibleInlineReducerNeeded);
        }

        public static CaseMessage NewNoisePredictionWarning(NoisePredictionWarnings messageID, ValveSizingCase caseData, params object[] args)
        {
            // The args fill the message text; IDs from HighPLevelNote onward are flagged as
            // warnings.
            return new CaseMessage(messageID, messageID.Message(args), caseData, messageID >= NoisePredictionWarnings.HighPLevelNote);
        }
        public object Clone()
        {
            if (this._MessageID == null)
            {
                return new CaseMessage(this._Message, this._Case);
            }
            switch (this._Source)
            {
                case MessageSources.FLOW_EQUATION_WARNING:
                    // Going through the factory recomputes both the text and IsWarning from the
                    // ID.
                    return CaseMessage.NewFlowEquationWarning((FlowEquationWarnings)this._MessageID.Value, this._Case);
                case MessageSources.NOISE_PREDICTION_WARNING:
                    // The message is rebuilt from the stored expression, which keeps its format arguments.
                    return new CaseMessage((NoisePredictionWarnings)this._MessageID.Value, this._Message, this._Case, this._IsWarning);
            }
            // Reached only when an ID is set but the source is neither known kind.
            throw new ArgumentException("Invalid MessageSource type");
        }
        #endregion
    }
}
