/*
 * Derives a tension thickness for the four-bolt case in the constructor, on top of the compression
 * thickness from BPPinW. It builds five alfa candidates from bfc1, s, y, ab and sp, picks the ones
 * that apply by comparing y with ab and sp/2, and feeds the chosen alfa into the thickness
 * formula.
 */
using System;

namespace steeldesign
{
    class BPPinW4bolts : BPPinW
    {
        public MyDouble ab,yc,yd,tf, tw, dh, sg, sp;   
        public MyDouble ti_min_ten, s, bfc1, y, Vu;
        public double alfa_a, alfa_b, alfa_c, alfa_d, alfa_e, alfa;

        public BPPinW4bolts(MyDouble fc, MyDouble fy, MyDouble Bi, MyDouble Ni, MyDouble Bp, MyDouble Np,
                      MyDouble df, MyDouble bf, MyDouble tPu, MyDouble tw, MyDouble tf, MyDouble dh,
                      MyDouble sg, MyDouble tsp) : base(fc, fy, Bi, Ni, Bp, Np, df, bf, tPu)
        {

            this.tw = tw;
            this.tf = tf;
            this.dh = dh;
            this.sg = sg;
            sp = tsp;

            bfc1 = new MyDouble(bf.v - tw.v, Unit.mm);
            s = new MyDouble((sg.v - tw.v) / 2, Unit.mm);
            y = new MyDouble(Math.Sqrt((bfc1.v - dh.v) / 2 * bfc1.v), Unit.mm);
            // ab is half of what remains of d after removing 2·tf and sp; yc and yd are both
            // capped at ab.
            ab = new MyDouble((d.v - 2 * tf.v - sp.v) / 2, Unit.mm);
            yc = new MyDouble(Math.Min(ab.v, y.v), Unit.mm);
            yd = new MyDouble(Math.Min(ab.v, Math.Sqrt((bfc1.v - dh.v) / 2 * s.v)), Unit.mm);

            alfa_a = (2 * Math.Pow(bfc1.v, 2) - 2 * bfc1.v * dh.v + 4 * Math.Pow(y.v, 2)) / (2 * s.v * y.v);
            alfa_b = (bfc1.v * (bfc1.v - dh.v) * (ab.v + y.v) + 2 * (y.v + ab.v) * ab.v * y.v) / (2 * s.v * ab.v * y.v);
            alfa_c = (Math.Pow(bfc1.v, 2) - dh.v * bfc1.v + 2 * Math.Pow(yc.v, 2) + sp.v * yc.v) / (2 * s.v * yc.v);
            alfa_d = (bfc1.v * s.v - dh.v * s.v + 2 * Math.Pow(yd.v, 2) + sp.v * yd.v - dh.v * yd.v) / (s.v * yd.v);
            alfa_e = (bfc1.v * s.v - 2 * dh.v * s.v + 4 * Math.Pow(ab.v, 2) + 2 * ab.v * sp.v - 2 * ab.v * dh.v) / (2 * ab.v * s.v);

            // Below sp/2 the first branch takes y <= ab and the second ab < y. The final zero case
            // can only arise from NaN comparisons, and it then makes the thickness divide by zero.
            if (y.v <= ab.v && y.v < sp.v / 2)
            {
                alfa = Math.Max(alfa_a, alfa_b);
            }
            else if (ab.v < y.v && y.v < sp.v / 2)
            {
                alfa = alfa_b;
            }
            else if (y.v >= sp.v / 2)
            {
                // From sp/2 upward the largest of alfa_c, alfa_d and alfa_e governs, whatever ab
                // is.
                alfa = Math.Max(alfa_c, Math.Max(alfa_d, alfa_e));
            }
            else 
            {
                alfa = 0;
            }

            // A larger alfa gives a thinner plate, since thickness scales with 1/√alfa; Math.Abs
            // ignores the sign of Pu.
            ti_min_ten = new MyDouble(Math.Sqrt(Math.Abs(Pu.v) / (0.9 * fy.v * alfa)), Unit.mm);    
        }
    }
}
