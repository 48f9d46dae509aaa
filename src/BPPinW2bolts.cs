/*
 * Adds a tension thickness for the two-bolt case to the compression result of BPPinW, all worked
 * out in the constructor from the stored inputs.
 */
using System;
namespace steeldesign
{
    class BPPinW2bolts : BPPinW
    {
        public MyDouble tf,tw,dh,sg;   
        public MyDouble ti_min_ten,s,dc1,bfc1,y,Vu;
        public double alfa;

        public BPPinW2bolts(MyDouble fc, MyDouble fy, MyDouble Bi, MyDouble Ni, MyDouble Bp, MyDouble Np,
                      MyDouble df, MyDouble bf, MyDouble tPu, MyDouble tw, MyDouble tf, MyDouble dh, MyDouble sg)
                      : base(fc, fy, Bi, Ni, Bp, Np,df, bf, tPu)
        {

            this.tw = tw;
            this.tf = tf;
            this.dh = dh;
            this.sg = sg;
                   
            dc1 = new MyDouble(df.v - 2 * tf.v, Unit.mm);
            bfc1 = new MyDouble(bf.v - tw.v, Unit.mm);
            s = new MyDouble((sg.v - tw.v) / 2, Unit.mm);
            // y takes the smaller of dc1/2 and √((bfc1 − dh)/2 · bfc1), and alfa then divides by
            // 4·s·y.
            y = new MyDouble(Math.Min(dc1.v / 2, Math.Sqrt((bfc1.v - dh.v) / 2 * bfc1.v)), Unit.mm);
            alfa = (2 * bfc1.v * bfc1.v - 2 * bfc1.v * dh.v + 4 * y.v * y.v) / (4 * s.v * y.v);

            // Math.Abs makes the result independent of the sign of Pu.
            ti_min_ten = new MyDouble(Math.Sqrt(Math.Abs(Pu.v) / (0.9 * fy.v * alfa)), Unit.mm);
        }

       
    }

}
