using System.Linq;
using QuaraRen.MathExt;
using QuaraRen.Data.Domain;

namespace QuaraRen.Data.Domain.Extensions {
	public static class ValveTrimStyleExt {

		/// <summary>
		/// Returns the rated Fd given the trim and valve flow direction
		/// </summary>
		public static decimal GetRatedFd( this ValveTrimStyle trim, bool flowDirectionIsUp ) {
			// True selects the U-suffixed rating and false the D-suffixed one; there is no neutral
			// value.
			return flowDirectionIsUp ? trim.FsubdOpen : trim.FsubdClose;
		}
		/// <summary>
		/// Returns the rated Fl given the trim and valve flow direction
		/// </summary>
		public static decimal GetRatedFL( this ValveTrimStyle trim, bool flowDirectionIsUp ) {
			return flowDirectionIsUp ? trim.FsubLOpen : trim.FsubLClose;
		}
		/// <summary>
		/// Returns the rated Xt given the trim and valve flow direction
		/// </summary>
		public static decimal GetRatedXt( this ValveTrimStyle trim, bool flowDirectionIsUp ) {
			return flowDirectionIsUp ? trim.xsubTOpen : trim.xsubTClose;
		}

		/// <summary>
		/// Returns the SPLDrop interpolated given PC ratio parameter
		/// </summary>
		public static decimal? GetSPLDrop(this ValveTrimStyle trim, decimal? pcRatio) {
			// A null ratio is passed straight on, so callers must handle a null result as well as
			// the point list.
			return pcRatio.HasValue ? MathUtil.GetMappedValue(pcRatio.Value, new System.Collections.Generic.SortedDictionary<decimal, decimal>(trim.NoiseSPLDrops.ToDictionary((p) => p.PcRatio, (p) => p.SPLDrop))) : null;
		}

	}
}
