using System;
using System.Diagnostics;

namespace QuaraRen.Data.Domain
{
    /// <summary>
    /// One stored program setting: a value under a unique name.
    /// </summary>
    [DebuggerDisplay("{Name} = {Value}")]
    [Serializable]
    public class Setting
    {
        public Setting() { }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
