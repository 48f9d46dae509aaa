using System;
using System.Globalization;
using Android.Graphics;
using Android.Util;
using Android.Support.V4.App;

namespace steeldesign
{
	/// <summary>
	/// Stored names come from ToString(), which returns the member name, e.g. "mm" or "in", not the
	/// Description text. The @ is needed because "in" is a C# keyword.
	/// </summary>
	public enum Unit
	{
		mm,
		N,
		@in,
		m,
		ft,
		[System.ComponentModel.Description("mm^2")]
		mm2,
		[System.ComponentModel.Description("in^2")]
		in2,
		kN,
		lbf,
		kip,
		MPa,
		ksi,
		psi,
		kipft,
		kNm,
		Nm,
		[System.ComponentModel.Description("kPa/mm")]
		kPa_per_mm,
		[System.ComponentModel.Description("ksf/in")]
		ksf_per_in,
		[System.ComponentModel.Description("kN/m")]
		kN_per_m,
		[System.ComponentModel.Description("kip/ft")]
		kip_per_ft,
		[System.ComponentModel.Description("lbf/ft")]
		lbf_per_ft,
		[System.ComponentModel.Description("N/m")]
		N_per_m,
		[System.ComponentModel.Description("mm^4")]
		mm4,
		[System.ComponentModel.Description("in^4")]
		in4,
		[System.ComponentModel.Description("mm^3")]
		mm3,
		[System.ComponentModel.Description("in^3")]
		in3
	}

	/// <summary>
	/// Selects metric or imperial units. The add forms map SI to mm and everything else to inches.
	/// </summary>
	public enum UnitType
	{
		SI,
		Imperial
	}

	public static class Util
	{
		public static void LogInfo(string tag, string msg)
		{
			Log.Info(tag, msg);
		}

		/// <summary>
		/// The value rounded to digits decimals (midpoints away from zero), without trailing zeros
		/// and with a '.' decimal point, e.g. r2str(2.50, 3) is "2.5" and r2str(1234.5678, 0) is
		/// "1235".
		/// </summary>
		public static string r2str(double value, int digits)
		{
			// Adding 0.0 turns a rounded -0 into 0, so tiny negatives do not print as "-0".
			double rounded = Math.Round(value, digits, MidpointRounding.AwayFromZero) + 0.0;
			return rounded.ToString(CultureInfo.InvariantCulture);
		}
	}
}
