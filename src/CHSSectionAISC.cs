using System;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using Android.Util;
using Android.Views.InputMethods;

using System.Linq;

namespace steeldesign
{
    /// <summary>
    /// Round HSS properties and capacities computed from D and a design wall thickness of 0.93 ×
    /// nominal. All arithmetic treats lengths as mm, stresses as MPa and forces as N.
    /// </summary>
    class CHSSectionAISC
    {
        readonly double mE = 200000; //MPa

        public string shapeName;
        public MyDouble A;
        public MyDouble D;
        public MyDouble tnom;
        //this is designated by aisc (how much it can be thinned by over the design life of 
        //the section against corrosion). Reduce thickness by 7% to get actual nominal thickness
        public MyDouble Ix;
        public MyDouble Zx;
        public MyDouble Sx;
        public MyDouble rx;
        public MyDouble mFy;
        public MyDouble mFu;
        /// <summary>
        /// sqrt(E/Fy), used for the elastic/inelastic buckling limit.
        /// </summary>
        double mroot_EFy;
        

        //capacities
        public MyDouble mphiPnc;
        public MyDouble mphiPnt;
        public MyDouble mphiMnMajor;

        //compactness check 
        double mlamda_r_axial; //lambda_r for flexural buckling
        double mlamda;
        double mlamda_p;    //for flexure web bending compact
        double mlamda_r;    //for flexure web bending slender
        public MyDouble tdes;

        #region Cstor

        public CHSSectionAISC(string sname, MyDouble dt, MyDouble tft, MyDouble Fyt, MyDouble Fut)
        {
            shapeName = sname;
            D = dt;
            tnom = tft;

            //aisc design thickness for circular hss
            //t_chs_des = 0.93 tnom
            tdes = new MyDouble(tft.v * 0.93, Unit.mm);

            // Annulus area uses the outside diameter and the design thickness, e.g. D=100 and
            // tdes=4.65 give about 1393 mm².
            A = new MyDouble(Math.PI / 4 * (Math.Pow(D.v, 2) - Math.Pow(D.v - 2 * tdes.v, 2)), Unit.mm2); //area

            // Ix equals π(D⁴ − (D−2t)⁴)/64, written as π(D⁴/16 − (D/2 − t)⁴)/4.
            Ix = new MyDouble(Math.PI * (Math.Pow(D.v, 4) / 16 - Math.Pow(D.v / 2 - tdes.v, 4)) / 4, Unit.mm4); //I
            // Elastic modulus is I/(D/2).
            Sx = new MyDouble(Ix.v / D.v * 2, Unit.mm3);
            // Plastic modulus of a tube is (D³ − (D−2t)³)/6.
            Zx = new MyDouble((Math.Pow(D.v, 3) - Math.Pow(D.v - 2 * tdes.v, 3)) / 6, Unit.mm3);

            rx = new MyDouble(Math.Sqrt(Ix.v / A.v), Unit.mm);

            mFy = Fyt; mFu = Fut;
            // The slenderness ratio is D/t with the design thickness; it is compared against the
            // axial limit 22000/Fy and the flexural limits 0.07E/Fy and 0.31E/Fy.
            mlamda = D.v / tdes.v; //b/t

            //lamda_r_axial = 22000 / Fy
            mlamda_r_axial = 22000 / mFy.v;

            mlamda_p =  0.07* mE/mFy.v;
            mlamda_r = 0.31 * mE / mFy.v;

            //used in flexural buckling eqn
            mroot_EFy = Math.Sqrt(mE / (mFy.v));
        }

        #endregion

        #region Capacity Methods
        /// <summary>
        /// Net-section tension capacity. The shear-lag factor U is 1 when Ls ≥ 1.3D, otherwise 1 −
        /// x̄/Ls with x̄ = D/π, floored at 0. Ls of zero gives an infinite x̄/Ls, so U becomes 0.
        /// Two slot cuts of width tslot through the wall are removed from the area.
        /// </summary>
        public MyDouble GetphiPnt(double Ls, double tslot)
        {
            //area correction
            double xbar = D.v / Math.PI;
            double U = 0;
            if (Ls >= 1.3 * D.v)
            {
                U = 1;
            }
            else
            {
                U = Math.Max(0, (1 - xbar / Ls)  );
            }

            //apply area correction on net area
            double An = Math.Max(0, A.v - tslot * 2 * tdes.v);

            //compute phiPnt0 and take minimum as phiPnt
            double result = Math.Min(0.9 * mFy.v * A.v, 0.75 * mFu.v * U * An);

            return new MyDouble(result, Unit.N);
        }


        //flexural buckling
        double Pn_flexBuckling_noSlenderElements(double Lx)
        {
            //NO SLENDER ELEMENTS
            //slenderness ratio for flexural buckling along x, major axis
            double lx = Lx / rx.v;

            //Euler's Elastic Buckling Stress Fe for flexural buckling
            double Fe = Math.Pow(Math.PI, 2) * mE / Math.Pow(lx, 2);

            double Fcr; //critical inelastic buckling stress

            // Above 4.71·sqrt(E/Fy) the elastic formula 0.877Fe applies; otherwise the inelastic
            // 0.658^(Fy/Fe)·Fy. Lx = 0 gives lx = 0 and an infinite Fe, so Fcr becomes Fy.
            if (lx > 4.71 * mroot_EFy)
            {
                Fcr = 0.877 * Fe;
            }
            else
            {
                Fcr = Math.Pow(0.658, mFy.v / Fe) * mFy.v;
            }

            //Nominal Compressive Strength
            double result = Fcr * A.v;

            return result;
        }
        //flexural buckling with slender elements
        double Pn_flexBuckling_withSlenderElements(double Lx, double Qa)
        {
            //WITH SLENDER ELEMENTS
            //slenderness ratio for flexural buckling along x, major axis
            double lx = Lx / rx.v;

            double Fe = Math.Pow(Math.PI, 2) * mE / Math.Pow(lx, 2);

            double Fcr; //critical inelastic buckling stress

            // Same curve, with Fy scaled by the reduction factor Q.
            if (lx > 4.71* Math.Sqrt(mE/(Qa*mFy.v)))
            {
                Fcr = 0.877 * Fe;
            }
            else
            {
                Fcr = Math.Pow(0.658, mFy.v * Qa / Fe) * mFy.v * Qa;
            }

            //Nominal Compressive Strength
            double result = Fcr * A.v;

            return result;
        }

        //Sect E.7
        //Flexural Buckling of Round HSS
        double getQa()
        {
            // Qa = 0.038E/(Fy·D/t) + 2/3 with E = 200000, hence 7600.
            return 7600  / (mFy.v * mlamda) + 2.0 / 3;
        }

        

        #endregion

        #region Bending


        //apply on tdes
        double Mn_chs
        {
            get
            {
                
                // Compact uses the plastic moment Fy·Zx; slender uses 0.33E/(D/t)·Sx (66000);
                // otherwise the interpolated expression.
                if (isCompact())
                {
                    return (mFy.v * Zx.v); //account for tdes not tnom
                }
                else if (isSlender())
                {
                    return 66000 / mlamda * Sx.v;
                }
                else
                {
                    return (0.021 * mE / (mlamda) + mFy.v) * Sx.v;
                }
            }
        }
        #endregion


        #region Design Method

        /// <summary>
        /// Returns the maximum ratio between Pu and Mu with respect to capacity
        /// must be less than 1.0 to pass.
        /// </summary>
        /// <param name="Pu"></param>
        /// <param name="Mu"></param>
        /// <param name="Lx"></param>
        /// <param name="Ls">connection length for tensile capacityC</param>
        /// <param name="tslot">slot width for tensile capacity</param>
        /// <param name="Fy">Min yield, MPa</param>
        /// <param name="Fu">Min tensile, MPa</param>
        /// <returns></returns>
        public double designratio(double Pu, double Mu, double Lx, double Ls, double tslot, double mFy, double mFu)
        {
            // Axial demand and capacity are given a common sign: in tension both are flipped
            // positive and the net-section tension capacity, with shear lag and slots, is used as
            // the denominator.
            double Pr = Pu;
            double Pc;

            if (Pu < 0)
            {
                mphiPnt = GetphiPnt(Ls, tslot);

                mphiPnc = new MyDouble();

                Pc = mphiPnt.v;
                Pr = -Pu;
            }
            else
            {
                //not in tension
                mphiPnt = new MyDouble();

                if (mlamda > mlamda_r_axial)
                {
                    Pc = 0.9 * Pn_flexBuckling_withSlenderElements(Lx, getQa());
                    mphiPnc = new MyDouble(Pc, Unit.N);
                }
                else
                {
                    Pc = 0.9 * Pn_flexBuckling_noSlenderElements(Lx);
                    mphiPnc = new MyDouble(Pc, Unit.N);
                }
            }

            // Moment capacity stays in N·mm for the ratio; only the reported value is converted to
            // N·m.
            double Mx = 0.9 * Mn_chs;  //phi Mnx

            //setting output moment capacity
            mphiMnMajor = new MyDouble(Mx / 1000, Unit.Nm); //  Nmm to Nm

            // H1-1 interaction: below Pr/Pc = 0.2 the axial term is halved; above it the moment
            // term carries 8/9. Example: Pr/Pc 0.5 and Mu/Mc 0.3 give 0.5 + 0.267 = 0.767.
            if ((Pr / Pc) < 0.2)
            {
                return Pr / 2 / Pc + Mu / (Mx);
            }
            else
            {
                return Pr / Pc + (8.0 / 9) * (Mu / (Mx));
            }
        }
        #endregion

        #region Utility
        //does section pass compactness
        public bool isCompact()
        {
            // A ratio exactly equal to a limit counts as noncompact, not compact or slender.
            if (mlamda < mlamda_p)
                return true;
            return false;
        }

        //is section slender?
        public bool isSlender()
        {
            if (mlamda > mlamda_r)
                return true;
            return false;
        }



        #endregion

    }
}
