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
}
