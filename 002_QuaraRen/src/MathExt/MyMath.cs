/*
 * Runs decimal square root, power and natural log through double, so results have double
 * precision, not decimal.
 */
using System;

namespace QuaraRen.MathExt {
	public static class MyMath {

		public static decimal Sqrt(decimal d) {
			return (decimal)Math.Sqrt((double)d);
		}

		public static decimal Pow(decimal x, decimal y) {
			return (decimal)Math.Pow((double)x, (double)y);
		}

		public static decimal Log(decimal d) {
			return (decimal)Math.Log((double)d);
		}

	}
}
