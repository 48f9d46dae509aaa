using System;
using System.Collections.Generic;

namespace steeldesign
{
    /// <summary>
    /// A quantity: a number (mValue) in a unit (mUnit). v is the same quantity in the base units
    /// the calculation classes compute in: mm, mm2, mm3, mm4, N, N*mm, MPa, N/mm and N/mm3.
    /// Converting between different dimensions throws ArgumentException, except for zero, which is
    /// zero in every unit. MyDouble() is 0 N (most callers use it as a zero force), and thanks to
    /// that rule it also stands for a zero length or stress, e.g. Bolt compares stresses with it.
    /// </summary>
    public class MyDouble
    {
        enum Dim { Length, Area, Modulus, Inertia, Force, Moment, Stress, ForcePerLength, ForcePerVolume }

        const double inch = 25.4, foot = 304.8, kip = 4448.2216, lbf = 4.4482216;

        /// <summary>Each unit's dimension and the factor that turns its number into base units.</summary>
        static readonly Dictionary<Unit, (Dim dim, double factor)> units = new Dictionary<Unit, (Dim, double)>
        {
            { Unit.mm, (Dim.Length, 1) },
            { Unit.@in, (Dim.Length, inch) },
            { Unit.m, (Dim.Length, 1000) },
            { Unit.ft, (Dim.Length, foot) },
            { Unit.mm2, (Dim.Area, 1) },
            { Unit.in2, (Dim.Area, inch * inch) },
            { Unit.mm3, (Dim.Modulus, 1) },
            { Unit.in3, (Dim.Modulus, inch * inch * inch) },
            { Unit.mm4, (Dim.Inertia, 1) },
            { Unit.in4, (Dim.Inertia, inch * inch * inch * inch) },
            { Unit.N, (Dim.Force, 1) },
            { Unit.kN, (Dim.Force, 1000) },
            { Unit.lbf, (Dim.Force, lbf) },
            { Unit.kip, (Dim.Force, kip) },
            { Unit.Nm, (Dim.Moment, 1000) },
            { Unit.kNm, (Dim.Moment, 1e6) },
            { Unit.kipft, (Dim.Moment, kip * foot) },
            { Unit.MPa, (Dim.Stress, 1) },
            { Unit.ksi, (Dim.Stress, 6.8947573) },
            { Unit.psi, (Dim.Stress, 0.0068947573) },
            { Unit.N_per_m, (Dim.ForcePerLength, 1 / 1000.0) },
            { Unit.kN_per_m, (Dim.ForcePerLength, 1) },
            { Unit.lbf_per_ft, (Dim.ForcePerLength, lbf / foot) },
            { Unit.kip_per_ft, (Dim.ForcePerLength, kip / foot) },
            { Unit.kPa_per_mm, (Dim.ForcePerVolume, 0.001) },
            { Unit.ksf_per_in, (Dim.ForcePerVolume, kip / (foot * foot) / inch) },
        };

        /// <summary>
        /// Relative tolerance of isEqual; FragmentW4boltExt also uses it as the "no eccentricity"
        /// limit in mm.
        /// </summary>
        public const double Tolerance = 1e-6;

        public readonly double mValue;
        public readonly Unit mUnit;

        public MyDouble() : this(0, Unit.N) { }

        public MyDouble(double value, Unit unit)
        {
            mValue = value;
            mUnit = unit;
        }

        /// <summary>The quantity in base units (mm, N, MPa and their products).</summary>
        public double v
        {
            get { return mValue * units[mUnit].factor; }
        }

        public MyDouble toUnit(Unit unit)
        {
            if (unit == mUnit)
            {
                return new MyDouble(mValue, mUnit);
            }
            if (mValue == 0)
            {
                return new MyDouble(0, unit);
            }
            CheckSameDim(mUnit, unit);
            return new MyDouble(v / units[unit].factor, unit);
        }

        public double dblUnit(Unit unit)
        {
            return toUnit(unit).mValue;
        }

        /// <summary>True when both are the same quantity, within Tolerance relative to the larger.</summary>
        public bool isEqual(MyDouble other)
        {
            if (other == null)
            {
                return false;
            }
            if (mValue != 0 && other.mValue != 0)
            {
                CheckSameDim(mUnit, other.mUnit);
            }
            double a = v, b = other.v;
            return Math.Abs(a - b) <= Tolerance * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));
        }

        /// <summary>The number in its own unit, rounded, without the unit (the sketches' labels).</summary>
        public string RoundTo(int digits)
        {
            return Util.r2str(mValue, digits);
        }

        public static MyDouble dMin(MyDouble a, MyDouble b)
        {
            CheckSameDim(a.mUnit, b.mUnit);
            return b.v < a.v ? b : a;
        }

        public static MyDouble dMax(MyDouble a, MyDouble b)
        {
            CheckSameDim(a.mUnit, b.mUnit);
            return b.v > a.v ? b : a;
        }

        public override string ToString()
        {
            var field = typeof(Unit).GetField(mUnit.ToString());
            var description = (System.ComponentModel.DescriptionAttribute)Attribute.GetCustomAttribute(
                field, typeof(System.ComponentModel.DescriptionAttribute));
            return Util.r2str(mValue, 3) + " " + (description != null ? description.Description : mUnit.ToString());
        }

        static void CheckSameDim(Unit from, Unit to)
        {
            if (units[from].dim != units[to].dim)
            {
                throw new ArgumentException("cannot convert " + from + " to " + to);
            }
        }
    }
}
