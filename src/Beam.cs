using System;

namespace steeldesign
{
    /// <summary>
    /// The dimensions of a wide-flange Shape as quantities in the shape's own unit ("mm" or "in"):
    /// depth D, flange width Bt, web thickness Tw, flange thickness Tt and root radius Rr. A number
    /// that does not parse throws FormatException.
    /// </summary>
    public class Beam
    {
        public MyDouble d, bf, tw, tf, rr;

        public Beam(Shape shape)
        {
            Unit unit = (Unit)Enum.Parse(typeof(Unit), shape.unit);
            d = new MyDouble(Double.Parse(shape.D), unit);
            bf = new MyDouble(Double.Parse(shape.Bt), unit);
            tw = new MyDouble(Double.Parse(shape.Tw), unit);
            tf = new MyDouble(Double.Parse(shape.Tt), unit);
            rr = new MyDouble(Double.Parse(shape.Rr), unit);
        }
    }
}
