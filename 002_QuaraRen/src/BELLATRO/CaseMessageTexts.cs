using System;
using System.Linq.Expressions;

namespace QuaraRen.BELLATRO
{
    /// <summary>
    /// The texts of the warnings: each warning's name is its key in Strings.FlowEq or
    /// Strings.Noise, read in the culture current when the message is read.
    /// </summary>
    public static class CaseMessageTexts
    {
        public static Expression<Func<string>> Message(this FlowEquationWarnings messageID)
        {
            var key = messageID.ToString();
            return () => Strings.FlowEq.ResourceManager.GetString(key, Strings.FlowEq.Culture);
        }

        public static Expression<Func<string>> Message(this NoisePredictionWarnings messageID, params object[] args)
        {
            var key = messageID.ToString();
            return () => String.Format(Strings.Noise.ResourceManager.GetString(key, Strings.Noise.Culture), args);
        }
    }
}
