/*
 * Finds the factored concrete bearing capacity under a Bi×Ni plate on a Bp×Np pedestal; all
 * results are computed once in the constructor and held in public fields.
 */
using System;
using System.Linq;


namespace steeldesign
{
    class BasePlate
    {
        public double phi_c;
        // in MPa
        public MyDouble fc;
        public MyDouble fy;

        // in mm
        public MyDouble Bi;
        public MyDouble Ni;
        public MyDouble Bp;
        public MyDouble Np;
        public MyDouble d;
        public MyDouble bf;

        public double phiPpmax; // capacity in N
        public double fpmax; // max bearing stress in MPa
        public MyDouble fpmaxp;
        public MyDouble phiPn_bearing; // capacity in kN

        public MyDouble A1; // mm2
        public MyDouble A2; // mm2
        public double edge_ped;



        public BasePlate(MyDouble fc, MyDouble fy, MyDouble Bi, MyDouble Ni, MyDouble Bp, MyDouble Np, MyDouble df, MyDouble bf)
        {

            phi_c = 0.65;
            this.fy = fy;
            this.fc = fc;
            this.d = df;
            this.bf = bf;
            this.Bi = Bi;
            this.Ni = Ni;
            this.Bp = Bp;
            this.Np = Np;
            this.edge_ped = Math.Min((Np.v - Ni.v) / 2, (Bp.v - Bi.v) / 2);

            A1 = new MyDouble(Bi.v * Ni.v, Unit.mm2);
            A2 = new MyDouble((Bi.v + 2 * edge_ped) * (Ni.v + 2 * edge_ped), Unit.mm2);
            // A2 grows the plate by the smaller pedestal overhang on every side. Example: fc=25
            // with a 400×400 plate on a 600×600 pedestal gives an edge of 100, √(360000/160000) =
            // 1.5, fpmax = 0.65·0.85·25·1.5 = 20.72, and phiPn_bearing = 3315 kN.
            this.fpmax = phi_c * Math.Min((0.85 * fc.v) * Math.Min(2, Math.Sqrt(A2.v / A1.v)), 1.7*fc.v);// max bearing stress
            this.phiPpmax = A1.v * fpmax;
            this.phiPn_bearing = new MyDouble(phiPpmax / 1000, Unit.kN);
        }


    }
}
