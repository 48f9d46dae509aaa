/*
 * Checks that MyDouble stores each quantity in mm, N, MPa or N*mm, reads it back in another unit
 * of the same kind, converts zero, compares quantities across units, and throws ArgumentException
 * when a conversion crosses kinds.
 */
using System;
using Xunit;

namespace steeldesign.Tests
{
    public class MyDoubleTests
    {
        [Fact]
        public void ConvertsToBaseUnitsAndBack()
        {
            // v is the quantity in mm, N, MPa and N*mm.
            Assert.Equal(25.4, new MyDouble(1, Unit.@in).v, 9);
            Assert.Equal(304.8, new MyDouble(1, Unit.ft).v, 9);
            Assert.Equal(4448.2216, new MyDouble(1, Unit.kip).v, 9);
            Assert.Equal(6.8947573, new MyDouble(1, Unit.ksi).v, 9);
            // kipft is kip times ft, so its stored value is the product 4448.2216*304.8 in N*mm.
            Assert.Equal(4448.2216 * 304.8, new MyDouble(1, Unit.kipft).v, 6);

            // and back
            Assert.Equal(1, new MyDouble(25.4, Unit.mm).dblUnit(Unit.@in), 12);
            Assert.Equal(1, new MyDouble(304.8, Unit.mm).dblUnit(Unit.ft), 12);
            Assert.Equal(1, new MyDouble(4448.2216, Unit.N).dblUnit(Unit.kip), 12);
            Assert.Equal(1, new MyDouble(6.8947573, Unit.MPa).dblUnit(Unit.ksi), 12);
            // 1 kipft is 4448.2216 N times 0.3048 m in Nm, or 4.4482216 kN times 0.3048 m in kNm,
            // so both read back as 1.
            Assert.Equal(1, new MyDouble(4448.2216 * 0.3048, Unit.Nm).dblUnit(Unit.kipft), 12);
            Assert.Equal(1, new MyDouble(4.4482216 * 0.3048, Unit.kNm).dblUnit(Unit.kipft), 12);
            MyDouble kip = new MyDouble(10, Unit.kN).toUnit(Unit.kip);
            Assert.Equal(Unit.kip, kip.mUnit);
            // 10 kN is 10000 N, and 10000/4448.2216 = 2.248 kip to three decimals.
            Assert.Equal("2.248 kip", kip.ToString());

            // a zero goes into any other unit
            MyDouble zero = new MyDouble().toUnit(Unit.ksi);
            Assert.Equal(0, zero.mValue);
            Assert.Equal("0 ksi", zero.ToString());
            Assert.Equal("0 in", new MyDouble(0, Unit.mm).toUnit(Unit.@in).ToString());

            // isEqual compares quantities across units
            Assert.True(new MyDouble(1, Unit.ft).isEqual(new MyDouble(12, Unit.@in)));
            Assert.True(new MyDouble(1, Unit.@in).isEqual(new MyDouble(25.4, Unit.mm)));
            Assert.True(new MyDouble(1, Unit.ksi).isEqual(new MyDouble(1000, Unit.psi)));
            // 25 mm is 0.4 mm short of 1 in, so isEqual must report them as different.
            Assert.False(new MyDouble(1, Unit.@in).isEqual(new MyDouble(25, Unit.mm)));
            // mm to N goes from length to force.
            Assert.Throws<ArgumentException>(() => new MyDouble(1, Unit.mm).toUnit(Unit.N));
        }
    }
}
