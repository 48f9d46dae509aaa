/*
 * Computes section properties of an angle whose longer leg lies on the connection plane, and
 * checks it as a tension or compression member. The constructor derives area, centroid offset,
 * second moment and radius of gyration once from the leg sizes, thickness and root radius. The
 * check methods only read those fields. designratio sends a negative Pu to the tension strength
 * from phiPnt, which uses getNetArea for bolted ends, and any other Pu to the compression strength
 * from Pn_simplfied.
 */
using System;
using System.Linq;

namespace steeldesign
{
    class AngleSectionLongSideCon_aisc
    {
        public string shapeName;
        public MyDouble Ag ; // cross-sectional area
        public MyDouble L1 ; // short leg length
        public MyDouble L2 ; // long leg length
        public MyDouble tw ; // web thickness
        public MyDouble rr ; // root radius
        public MyDouble Ix; // second moment of area
        public MyDouble rx; // radius of gyration
        /// <summary>
        /// Measured from the outer face of the long leg: the long-leg rectangle's centroid is taken
        /// at tw/2 and the short-leg rectangle's at tw + (L1 − tw)/2. phiPnt uses it in the
        /// shear-lag factor 1 − xbar/Ls.
        /// </summary>
        double xbar; // distance of c.g from conn-plane in mm

        public AngleSectionLongSideCon_aisc(string sname, MyDouble L1t, MyDouble L2t, MyDouble twt, MyDouble rrt)
        {
            this.shapeName = sname;
            this.L1 = MyDouble.dMin(L1t, L2t);
            this.L2 = MyDouble.dMax(L1t, L2t);
            this.tw = twt;
            this.rr = rrt;

            double l=rr.v/2;
            // Sums the two leg rectangles less their shared tw×tw corner, adds the root fillet (an
            // rr×rr square less a quarter circle of radius rr), and subtracts the rounding at both
            // toes (each an l×l square swapped for a quarter circle, with l = rr/2). Example:
            // L1=75, L2=100, tw=8, rr=10 gives 600 − 64 + 800 + 100 − 78.54 − 50 + 39.27 = 1346.7
            // mm².
            Ag = new MyDouble(L1.v * tw.v -tw.v*tw.v + L2.v * tw.v + rr.v*rr.v - (Math.PI*rr.v*rr.v)/4 -2*l*l + (Math.PI*l*l)/2, Unit.mm2); 
            // xbar is the first moment of the same pieces divided by their area, Ag.
            xbar = ((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2);


            // Parallel-axis sum over the same pieces about the centroidal axis parallel to the
            // connected leg: each piece adds its own second moment plus area × (centroid distance
            // − xbar)². The long quotient inside every Pow is the xbar expression from above, so a
            // change to the geometry must be made in both places.
            Ix=new MyDouble(tw.v*Math.Pow(L1.v-tw.v,3)/12+(L1.v*tw.v-tw.v*tw.v)*Math.Pow(L1.v/2+tw.v/2-((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2)+L2.v*Math.Pow(tw.v,3)/12+L2.v*tw.v*Math.Pow(tw.v/2-((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2) + Math.Pow(rr.v,4)/12 + rr.v*rr.v*Math.Pow(rr.v/2+tw.v-((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2)-Math.PI*Math.Pow(rr.v,4)/16-Math.PI*rr.v*rr.v*Math.Pow(tw.v+rr.v-(4*rr.v/(3*Math.PI)) -((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2)/4 - Math.Pow(l,4)/6 - l*l*Math.Pow(L1.v-l/2-((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2) + Math.PI*Math.Pow(l,4)/8 + Math.PI*l*l*Math.Pow(L1.v - l + 4*l/(3*Math.PI) -((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2)/4 - l*l*Math.Pow(tw.v-l/2 -((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2) + Math.PI*l*l*Math.Pow(tw.v-l/2 -((L1.v * tw.v - tw.v * tw.v) * (L1.v/2+tw.v/2) + L2.v * tw.v * tw.v/2 + rr.v*rr.v*(rr.v/2+tw.v) - Math.PI*rr.v*rr.v * (tw.v + rr.v - (4*rr.v/(3*Math.PI)))/4 - l*l * (L1.v - l/2) + Math.PI * l * l * (L1.v -l + (4*l/(3*Math.PI)))/4 - l*l*(tw.v - l/2) + Math.PI * l * l*(tw.v - l + (4*l/(3*Math.PI)))/4) / (L1.v * tw.v - tw.v * tw.v + L2.v * tw.v + rr.v*rr.v - Math.PI*rr.v*rr.v/4 -2*l*l + Math.PI*l*l/2),2)/4,Unit.mm4);
            rx = new MyDouble(Math.Sqrt(Ix.v / Ag.v), Unit.mm);
        }
        double E { get { return 200000; } }

        /// <summary>
        /// Design tension strength in newtons: the smaller of 0.9·Fy·Ag and 0.75·Fu·Ae. Ae is the
        /// gross area for welded ends or the net area for bolted ends, times U = 1 − xbar/Ls
        /// clamped at zero. Example: xbar=20, Ls=100 gives U=0.8, and an Ls of xbar or less gives
        /// zero strength.
        /// </summary>
        public double phiPnt(double Ls, double s, double g, double nholes, double dh,double Fy, double Fu, bool welded)
        {
            double Ae;
            if(welded)
            {
                Ae = Math.Max(0, 1 - xbar / Ls) * Ag.v;
            }
            else
            {
                Ae = Math.Max(0, 1 - xbar / Ls) * getNetArea(s,g,nholes,dh,L2.v,L1.v) ;
           }
            double retval = Math.Min(Ag.v * 0.9 * Fy, 0.75*Fu * Ae); // N
            return retval;
        }

        /// <summary>
        /// Flattens the angle into one plate of width Lcon + Lf − tw, adds s²/(4g) for each of the
        /// nholes − 1 gaps, subtracts nholes·dh and clamps at zero before multiplying by tw and
        /// adding the fillet rr²(1 − π/4). Example: 100 + 75 − 8 + 2500/240 − 44 = 133.42 for
        /// nholes=2, s=50, g=60, dh=22, giving about 1088.8 mm² with tw=8, rr=10.
        /// </summary>
        private double getNetArea(double s, double g, double nholes, double dh, double Lcon, double Lf)
        {
            double retval =Math.Max(0, Lcon + Lf - tw.v +((nholes -1)*s* s )/ (4 * g)-nholes*dh)* tw.v + rr.v*rr.v * (1 - Math.PI / 4);
            return retval;
        }
        /// <summary>
        /// Turns λ = Lx/rx into an effective slenderness (72 + 0.75λ up to 80, 32 + 1.25λ capped at
        /// 200 above), then picks the elastic or inelastic curve at 4.71√(E/Fy). Example: λ=100,
        /// Fy=250 gives L=157 above the 133.2 limit, Fe=80.08 and a critical stress of 70.23.
        /// </summary>
        public double Pn_simplfied(double Lx, double Fy)
        {
            double L = 0;
            if (Lx / rx.v > 80)
            {
                L = Math.Min(32 + 1.25 * Lx / rx.v, 200);
            }
            else
            {
                L = 72 + 0.75 * Lx / rx.v;
            }

            double Fe = (Math.Pow(Math.PI, 2) * E) / Math.Pow(L, 2);
            double ksi;
            if(L > 4.71*Math.Sqrt(E/Fy))
            {
                ksi = 0.877 * Fe;
            }
            else
            {
                ksi = Math.Pow(0.658, Fy / Fe) * Fy;
            }
            return ksi * Ag.v;
        }
        /// <summary>
        /// Negative Pu is tension, checked with its sign dropped; zero or positive Pu is
        /// compression against 0.9·Pn. A zero tension strength gives an infinite ratio.
        /// </summary>
        public double designratio(double Pu, double Lx, double Ls, double s, double g,double nholes,double dh,double Fy, double Fu, bool welded)
        {
            if(Pu<0)
            {
                return  Math.Abs(Pu / phiPnt(Ls, s, g, nholes, dh,Fy, Fu, welded));
            }
            else
            {
                return Pu / (0.9 *Pn_simplfied(Lx, Fy ));
            }
        }
    }
}
