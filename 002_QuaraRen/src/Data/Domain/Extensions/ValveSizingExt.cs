using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace QuaraRen.Data.Domain.Extensions
{
    public static class ValveSizingExt
    {
        /// <summary>
        /// Looks up the Cv row that matches this sizing's valve model, size, trim style and trim
        /// size (the four parts of the Cv key). Returns null when any of these four keys is missing or when no row
        /// matches. A context passed in by the caller stays open; a context created here is
        /// disposed before returning.
        /// </summary>
        public static CvInfo GetCvInfo(this ValveSizing sizing, VelbevoEntities existingContext = null, bool useLocalData = false)
        {
            var context = existingContext ?? new VelbevoEntities();
            try
            {
                if (sizing.ValveModel == null || sizing.ValveSize == null || sizing.TrimStyle == null || !sizing.TrimSize.HasValue)
                    return null;

                // Local (already loaded) entities are searched only when the caller supplies its
                // own context. A context created here has nothing loaded, so it always queries the
                // store.
                IEnumerable<CvInfo> cvInfos = existingContext != null && useLocalData
                    ? QuaraRen.Extensions.LocalNC<VelbevoEntities, CvInfo>(context, c => c.CvInfo)
                    : context.CvInfo;

                return cvInfos.FirstOrDefault(cv => cv.ValveModelID == sizing.ValveModel.ValveModelID &&
                                                    cv.NominalSize == sizing.ValveSize &&
                                                    cv.ValveTrimStyleID == sizing.TrimStyle.ValveTrimStyleID &&
                                                    cv.TrimSize == sizing.TrimSize);
            }
            catch (Exception)
            {
                Debugger.Break();
                // Rethrowing with a bare throw keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                // Dispose only the context this method created. A context passed in by the caller
                // belongs to the caller.
                if (existingContext == null && context != null)
                    context.Dispose();
            }
        }
    }
}
