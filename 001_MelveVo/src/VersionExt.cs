using System;

namespace MelveVo
{
    public static class VersionExt
    {
        /// <summary>
        /// Version for display, without trailing zero parts: 2.1.0.0 gives "2.1", 2.1.3.0 gives
        /// "2.1.3".
        /// </summary>
        public static string TranslateToText(this Version version)
        {
            return version.ToString(version.Revision > 0 ? 4 : version.Build > 0 ? 3 : 2);
        }
    }
}
