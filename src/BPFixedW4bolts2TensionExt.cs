/*
 * Works out a base plate thickness for axial load with moment, keeping intermediate results in
 * fields. The constructor saves its inputs, derives m and n, and runs getTpWithLargeMoment,
 * discarding its result but leaving Y and _Tu set. Both moment methods overwrite Y, so getQpu
 * reflects whichever ran last, while Tu reads _Tu. getTpWithLargeMoment and getTpConcentric return
 * -1 and fill error_report when their check fails.
 */
using System;

namespace steeldesign
{
    class BPFixedW4bolts2TensionExt : BasePlate
    {
        public MyDouble tw, tf, dh, sg, sp;  
        public MyDouble Pu, Mu;
        private MyDouble _Tu;
        public MyDouble lamda_n;
        public MyDouble m, n, Y;
        public string error_report;
     
        public BPFixedW4bolts2TensionExt(MyDouble fc, MyDouble fy, MyDouble Bi, MyDouble Ni, MyDouble Bp, MyDouble Np,
                                         MyDouble df, MyDouble bf, MyDouble tw, MyDouble tf, MyDouble dh, MyDouble sg,
                                         MyDouble tsp, MyDouble tPu, MyDouble tMu) : base(fc, fy, Bi, Ni, Bp, Np, df, bf)
        {
            this.tw = tw;
            this.tf = tf;
            this.dh = dh;
            this.sg = sg;
            this.sp = tsp;

            Pu = tPu;
            Mu = tMu;

            m = new MyDouble((Ni.v - 0.95 * d.v) / 2, Unit.mm);
            n = new MyDouble((Bi.v - 0.8 * bf.v) / 2, Unit.mm);

            getTpWithLargeMoment();
        }

        public double getTpWithLargeMoment()
        {
            double C1 = fpmax * Bi.v;
            double Tp1 = 0, Tp2 = 0, Rx = 0, BSQRT = 0, QRT = 0;

            double alfa = Mu.v / (Pu.v + 1);
            Rx = sp.v / 2;
            QRT = Math.Pow(Rx + Ni.v / 2, 2);
            BSQRT = (2 * Pu.v * (alfa + Rx)) / C1;

            // Y is the smaller root of C1·Y·(Rx + Ni/2 − Y/2) = Pu·(alfa + Rx), and BSQRT > QRT
            // leaves no real root. Example: Rx + Ni/2 = 350 gives QRT = 122500, and BSQRT = 22500
            // gives Y = 350 − √100000 ≈ 33.8.
            if (BSQRT <= QRT)
            {
                double lamda = Math.Max(m.v, n.v);
                Y = new MyDouble(Rx + Ni.v / 2 - Math.Sqrt(QRT - BSQRT), Unit.mm);
                // What remains after the bearing force C1·Y offsets Pu; Tu reports it with the
                // sign flipped.
                _Tu = new MyDouble(C1 * Y.v - Pu.v, Unit.N);

                if (m.v <= Y.v)
                {
                    Tp1 = 1.5 * lamda * Math.Sqrt(fpmax / fy.v);
                }
                else
                {
                    Tp1 = 2.11 * Math.Sqrt(fpmax * Y.v * (lamda - Y.v / 2) / fy.v);
                }

                double ecc = (sp.v - d.v) / 2;
                // Bolt-side requirement from _Tu at lever ecc across width Bi; the larger of this
                // and the bearing-side value is returned.
                Tp2 = 2.11 * Math.Sqrt(_Tu.v * ecc / Bi.v / fy.v);

                return Math.Max(Tp1, Tp2);
            }
            else
            {
                error_report = "Increase base plate dimension \r\n\r\n";
                return -1;
            }
        }

        public double getTpWithSmallMoment()
        {
            // Uniform stress over a length shortened by twice the eccentricity: Ni = 400 and Mu/Pu
            // = 50 give Y = 300 and fmax = Pu/(Bi·300). Only m governs here, and the shared Y is
            // replaced.
            double alfa = Mu.v / Pu.v;
            Y = new MyDouble(Ni.v - 2 * alfa, Unit.mm);
            double fmax = Pu.v / Bi.v / Y.v;
            double Tp = 0;

            if (m.v <= Y.v)
            {
                Tp = 1.5 * m.v * Math.Sqrt(fmax / fy.v);
            }
            else
            {
                Tp = 2.11 * Math.Sqrt(fmax * Y.v * (m.v - Y.v / 2) / fy.v);
            }

            return Tp;
        }

        public double getTpConcentric()
        {
            double r, x, Lp;
            double Ap = d.v * bf.v;
            double edge = Math.Min(Np.v - d.v, Bp.v - bf.v) / 2;
            double A2 = (bf.v + edge) * (d.v + edge);
            double Pu_available = phi_c * Ap * Math.Min(1.7 * fc.v, 0.85 * fc.v * Math.Min(2, Math.Sqrt(A2 / Ap)));

            if (Pu_available > Pu.v)
            {
                // d·bf/(d + bf)² never exceeds 1/4, so Pu < Pu_available keeps x below 1 and √(1 −
                // x) real; with d = bf, x = Pu/Pu_available.
                x = 4 * Pu.v / Pu_available * d.v * bf.v * Math.Pow(d.v + bf.v, -2);
                r = Math.Min(1, 2 * Math.Sqrt(x) / (1 + Math.Sqrt(1 - x)));
                lamda_n = new MyDouble(r * Math.Sqrt(d.v * bf.v) / 4, Unit.mm);
                return lamda_n.v * Math.Sqrt(2 * Pu.v / 0.9 / fy.v / bf.v / d.v);
            }
            else
            {
                Ap = A1.v;
                // this.A2 reaches the base member because the local A2 shadows it; the retry uses
                // the A1 and A2 areas in place of d × bf.
                A2 = this.A2.v;
                Pu_available = phi_c * Ap * Math.Min(1.7 * fc.v, 0.85 * fc.v * Math.Min(2, Math.Sqrt(A2 / Ap)));

                if (Pu_available > Pu.v)
                {
                    x = 4 * Pu.v / Pu_available * d.v * bf.v * Math.Pow(d.v + bf.v, -2);
                    r = Math.Min(1, 2 * Math.Sqrt(x) / (1 + Math.Sqrt(1 - x)));
                    lamda_n = new MyDouble(r * Math.Sqrt(d.v * bf.v) / 4, Unit.mm);
                    Lp = Math.Max(Math.Max(m.v, n.v), lamda_n.v);
                    return Lp * Math.Sqrt(2 * Pu.v / 0.9 / fy.v / Bi.v / Ni.v);
                }
                else
                {
                    error_report = "Increase base plate dimension \r\n\r\n";
                    return -1;
                }
            }

        }

        public MyDouble getQpu
        {
            get
            {
                return new MyDouble(fpmax * Bi.v * Y.v, Unit.N);
            }
        }

        public MyDouble Tu
        {
            get
            {
                return new MyDouble(-_Tu.v, Unit.N);
            }
        }

    }

}
