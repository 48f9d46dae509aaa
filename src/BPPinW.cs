/*
 * Computes a compression thickness in the constructor: m and n, the term lambda_n from X, and l as
 * the largest of the three, which then scales the thickness.
 */
using System;


namespace steeldesign
{
    class BPPinW : BasePlate
    {
        public MyDouble ti_min_com, Pu, m, n, lambda_n;   
        public double X, l;

        public BPPinW(MyDouble fc, MyDouble fy, MyDouble Bi, MyDouble Ni, MyDouble Bp, MyDouble Np,
                      MyDouble df, MyDouble bf, MyDouble tPu): base(fc,fy,Bi,Ni,Bp,Np,df,bf)
        {

            Pu = tPu;
            m = new MyDouble((Ni.v - 0.95 * df.v) / 2, Unit.mm);
            n = new MyDouble((Bi.v - 0.8 * bf.v) / 2, Unit.mm);

            // The factor 4·df·bf/(df + bf)² is at most 1, so X stays at or below Pu/phiPpmax.
            X = 4.0 * df.v * bf.v / Math.Pow(df.v + bf.v, 2) * (Pu.v / phiPpmax);
            lambda_n = new MyDouble(Math.Min(1.0, 2.0 * Math.Sqrt(X) / (1 + Math.Sqrt(1 - X))) * Math.Sqrt(df.v * bf.v) / 4, Unit.mm);
            l = Math.Max(lambda_n.v, Math.Max(m.v, n.v));

            ti_min_com = new MyDouble(l * Math.Sqrt(2.0 * Pu.v / (0.9 * fy.v * Bi.v * Ni.v)),Unit.mm);            
        }
    }
}
