/*
 * Computes section properties and AISC-style design capacities for an I-section with equal flanges
 * and four root fillets, working in mm, N and MPa. Both full constructors copy the dimensions and
 * yield stress and then call Init. Init derives the area, stiffness, moduli, radii, torsion
 * constants and slenderness limits that every later method reads. designratio chooses the axial
 * path from element slenderness, the major-axis path from the web class and the minor-axis value
 * from the flange class. It stores phiPnc, phiMnMajor and phiMnMinor and returns an interaction
 * ratio. An object from the parameterless constructor has none of these values set.
 */
using System;
namespace steeldesign
{
	class IbeamSectionAISC
	{
		// Units in mm
		public string shapeName;
		public MyDouble A;
		public MyDouble d;
		public MyDouble bf;
		public MyDouble tw;
		public MyDouble tf;
        /// <summary>
        /// Distance from the outer flange face to the toe of the fillet, tf + rr; the clear web
        /// depth h is d - 2·kdes.
        /// </summary>
        double kdes;
		public MyDouble Ix;
		public MyDouble Zx;
		public MyDouble Sx;
		public MyDouble rx;
		public MyDouble Iy;
		public MyDouble Zy;
		public MyDouble Sy;
        public MyDouble ry;
        /// <summary>
        /// ho is the distance between flange centroids, d - tf.
        /// </summary>
        double ho;
        double J;
		public MyDouble rr;
        /// <summary>
        /// rts = sqrt(Iy·ho/(2·Sx)) feeds lateral-torsional buckling of compact webs; rt, built
        /// from bf and the web-to-flange area ratio, feeds the non-compact and slender web checks.
        /// </summary>
        double rts;
        double rt;
        double Cw;

        UnitType munitType;
        public MyDouble mFy;
		public MyDouble mE;
        double mG;

        /// <summary>
        /// Limits scaled by sqrt(E/Fy): _pf/_rf and _pw/_rw bound compact and slender flanges and
        /// webs in bending, the _axial pair bounds slender elements in compression. mlamda_f is
        /// bf/(2·tf) and mlamda_w is h/tw.
        /// </summary>
        double mroot_EFy;
        double mlamda_rf_axial;
        double mlamda_rw_axial;
        double mlamda_f;
        double mlamda_w;
        double mlamda_pf;
        double mlamda_rf;
        double mlamda_pw;
        double mlamda_rw;

        double h;
        double hc;
		/// <summary>
		/// Set by designratio (phiMnMajor also by SecMomentCapacity); null until one of those runs.
		/// </summary>
		public MyDouble phiPnc;
		public MyDouble phiMnMajor;
		public MyDouble phiMnMinor;

        /// <summary>
        /// Torsional effective-length factor, fixed at 1 in Init.
        /// </summary>
        double mKz;

        public IbeamSectionAISC(){

		}

		public IbeamSectionAISC(Beam beam, MyDouble Fy)
		{

            d = beam.d;
            bf = beam.bf;
            tw = beam.tw;
            tf = beam.tf;
            rr = beam.rr;
            mFy = Fy;
            Init();
		}

        public IbeamSectionAISC(string sname, MyDouble dt, MyDouble bft, MyDouble twt, MyDouble tft, MyDouble rrt, MyDouble Fy){
            shapeName = sname;
            d = dt;
            bf = bft;
            tw = twt;
            tf = tft;
            rr = rrt;
            mFy = Fy;
            Init();
        }

        void Init(){
            // Worked: d=300, bf=150, tw=7, tf=10, rr=12 gives kdes=22, ho=290, h=256.
            kdes = tf.v + rr.v;
            ho = d.v - tf.v;
            h = d.v - 2 * kdes;
            hc = h;

            // The constant equals 1 - pi/4, the area one fillet adds. Across four fillets that
            // gives 4·rr²·(1-pi/4).
            A = new MyDouble(bf.v * tf.v * 2 + tw.v * (d.v - tf.v * 2) + 4 * (Math.Pow(rr.v, 2)) * 0.2146018366025517, Unit.mm2);
            // Sums the flanges and web about the centroid, adds four rr×rr squares centred at d/2
            // - tf - rr/2, and subtracts circles of radius rr whose centroid term uses 4·rr/(3π).
            Ix = new MyDouble((bf.v * Math.Pow(tf.v, 3)) / 6 + Math.Pow(ho, 3) * tw.v / 12 - Math.Pow(tf.v, 3) * tw.v / 12 + bf.v * Math.Pow(ho, 2) * tf.v / 2 +
                    ho * Math.Pow(tf.v, 2) * tw.v / 4 - Math.Pow(ho, 2) * tf.v * tw.v / 4 + 1.0 / 3 * Math.Pow(rr.v, 4) + 4 * Math.Pow(rr.v, 2) *
                    Math.Pow(d.v / 2 - tf.v - rr.v / 2, 2) - 4 * Math.Pow(rr.v, 4) * 0.05487848032323286 - Math.PI * Math.Pow(rr.v, 2) *
                    Math.Pow(d.v / 2 - kdes + 4 * rr.v / (3 * Math.PI), 2), Unit.mm4);
            // Elastic modulus Ix/(d/2); Sy below uses bf/2 the same way.
            Sx = new MyDouble(Ix.v / d.v * 2, Unit.mm3);
            // Plastic modulus: the flanges act at ho apart, the web halves act about mid-depth,
            // and the same square-minus-circle fillet correction is applied.
            Zx = new MyDouble(bf.v * tf.v * ho + tw.v * Math.Pow(d.v / 2 - tf.v, 2) + 4 * rr.v * rr.v * (d.v / 2 - tf.v - rr.v / 2)
                                - Math.PI * rr.v * rr.v * (d.v / 2 - kdes + (4 * rr.v) / (3 * Math.PI)), Unit.mm3);
            rx = new MyDouble(Math.Sqrt(Ix.v / A.v), Unit.mm);

            // Iy and Zy count the flanges and a web strip of length ho - tf; fillets are left out.
            Iy = new MyDouble(tf.v * Math.Pow(bf.v, 3) / 6 + (ho - tf.v) * Math.Pow(tw.v, 3) / 12, Unit.mm4);
            Sy = new MyDouble(Iy.v / bf.v * 2, Unit.mm3);
            Zy = new MyDouble(Math.Pow(bf.v, 2) / 2 * tf.v, Unit.mm3);
            ry = new MyDouble(Math.Sqrt(Iy.v / A.v), Unit.mm);

            // Thin-plate torsion constant, Σ b·t³/3. The warping constant below is Cw = Iy·ho²/4.
            J = (2 * bf.v * Math.Pow(tf.v, 3) + ho * Math.Pow(tw.v, 3)) / 3;
            mKz = 1;
            Cw = Iy.v * Math.Pow(ho, 2) / 4;
            rts = Math.Sqrt(Iy.v * ho / 2 / Sx.v);

            // Ratio of the web area h·tw to one flange's area, used only in rt.
            double c = hc * tw.v / (bf.v * tf.v);
            rt = bf.v / Math.Sqrt(12 * (ho / d.v + c / 6 * (Math.Pow(h, 2) / (ho * d.v))));

            mE = new MyDouble(200000, Unit.MPa); //MPa
            mG = 79200;  //MPa, 77200 for A36 from wiki
            // Worked: Fy=250 gives sqrt(800)≈28.28, so λpf≈10.75, λrf≈28.28, λpw≈106.3, λrw≈161.2,
            // λrf_axial≈15.84, λrw_axial≈42.14. The example section has bf/(2tf)=7.5 and
            // h/tw≈36.6, so both its flange and its web are compact.
            mroot_EFy = Math.Sqrt(mE.v / mFy.v);
            mlamda_pf = 0.38 * mroot_EFy;
            mlamda_rf = 1.0 * mroot_EFy;
            mlamda_pw = 3.76 * mroot_EFy;
            mlamda_rw = 5.7 * mroot_EFy;
            mlamda_rf_axial = 0.56 * mroot_EFy;
            mlamda_rw_axial = 1.49 * mroot_EFy;
            mlamda_f = bf.v / 2 / tf.v;
            mlamda_w = h / tw.v;
        }

        /// <summary>
        /// Design tensile yield strength 0.9·A·Fy in N; designratio uses it as the capacity when Pu
        /// is negative.
        /// </summary>
        public MyDouble phiPnt{
			get{
				return new MyDouble (A.v * 0.9 * mFy.v, Unit.N);
			}
		}

        /// <summary>
        /// Compressive strength with no slender element. Slenderness is the larger of Ly/ry and
        /// Lx/rx, and Fez is torsional buckling with Ly as the torsional length. Above
        /// 4.71·sqrt(E/Fy) (≈133.2 for Fy=250) the elastic branch applies, otherwise the inelastic
        /// curve; either way the weaker of flexural and torsional stress governs.
        /// </summary>
        double Pn_flexBuckling_noSlenderElements(double Lx, double Ly){
            double lamda = Math.Max(Ly / ry.v, Lx / rx.v); //2.15
            double Fez = (Math.Pow(Math.PI, 2) * mE.v * Cw / Math.Pow(Ly * mKz, 2) + mG * J) / (Ix.v + Iy.v); //E3-4

            double Feyx = Math.Pow(Math.PI, 2) * mE.v / Math.Pow(lamda, 2); //E4-5
            double root_EFy = Math.Sqrt(mE.v / mFy.v);
            double Fn;
            if (lamda > 4.71 * root_EFy){
                Fn = 0.877 * Math.Min(Feyx, Fez);
            } else {
                Fn = Math.Min(Math.Pow(0.658, mFy.v / Feyx), Math.Pow(0.658, mFy.v / Fez)) * mFy.v;
            }
            return Fn * A.v;
        }

        /// <summary>
        /// Same curve with Fy replaced by Q·Fy, Q = Qs·Qa, in both the transition slenderness and
        /// the inelastic formula. Feyx is already the lower of the flexural and torsional stresses.
        /// </summary>
        double Pn_flexBuckling_withSlenderElements(double Lx, double Ly, double Qs, double Qa){
            double lamda = Math.Max(Ly / ry.v, Lx / rx.v); //2.15
            double Fez = (Math.Pow(Math.PI, 2) * mE.v * Cw / Math.Pow(Ly * mKz, 2) + mG * J) / (Ix.v + Iy.v); //E3-4

            double Feyx = Math.Min(Math.Pow(Math.PI, 2) * mE.v / Math.Pow(lamda, 2), Fez); //E4-5
            double Fn;
            double f = Qs * Qa;
            if (lamda > 4.71 * Math.Sqrt(mE.v/(f*mFy.v))){
                Fn = 0.877 * Feyx;
            } else {
                Fn = Math.Pow(0.658, mFy.v * f / Feyx) *  mFy.v * f;
            }
            return Fn * A.v;
        }

        /// <summary>
        /// Flange reduction by b/t = bf/(2tf): 1 up to 0.56·sqrt(E/Fy), a linear drop up to
        /// 1.03·sqrt(E/Fy), then 0.69E/(Fy·t²). Worked with Fy=250: the limits are 15.84 and 29.13,
        /// and t=20 gives 1.415 - 0.74·20/28.28 ≈ 0.892.
        /// </summary>
        public double Qs{
            get{
                double t = bf.v / 2 / tf.v;
                if (t <= 0.56 * mroot_EFy){
                    return 1.0;
                } else if (t < 1.03 * mroot_EFy){
                    return (float)(1.415  - 0.74 * t / mroot_EFy) ;
                } else {
                    return 0.69 * mE.v / mFy.v / Math.Pow(t, 2);
                }
            }
        }

        /// <summary>
        /// Web reduction. Fcr comes from the slender-element curve with Q=1, and h/tw is compared
        /// with 1.49·sqrt(E/Fcr). Beyond that limit the effective width be stands in for h, and Qa
        /// is the effective area over the gross area A.
        /// </summary>
        double getQa(double Lx, double Ly){
            
            double Fcr = Pn_flexBuckling_withSlenderElements(Lx, Ly, 1, 1) / A.v;
            double lamda = h / tw.v;
            double root_EFy = Math.Sqrt(mE.v / Fcr);
            if (lamda < 1.49 * root_EFy){
                return 1;
            } else {
                double be = Math.Min(h, 1.92 * tw.v * root_EFy * (1 - 0.34 / lamda * root_EFy));
                if (be > h){
                    return 1;
                } else {
                    double Afl = 2 * bf.v * tf.v;             //two flanges
                    double Ax = tw.v * (be + 2 * rr.v);     //effective web and the web beside the fillets
                    double Ac = 4 * rr.v * rr.v * (1-Math.PI/4); //four corners
                    return (Afl + Ax + Ac) / A.v;
                }
            }
        }

        // doesn't apply to round HSS
        double Mnxx_CompactWeb(double Lb, double Cb){
            double Mpx = mFy.v * Zx.v;
            double Mnxx;
            double lamda_Lp = 1.76 * ry.v * mroot_EFy;
            double c = J / Sx.v / ho;
            double lamda_Lr = 1.95 * rts * mE.v/(0.7 * mFy.v) * Math.Sqrt(c + Math.Sqrt(Math.Pow(c, 2) + 6.76 * Math.Pow(0.7 * mFy.v / mE.v, 2)));
            double Fcr = Cb * Math.Pow(Math.PI, 2) * mE.v * Math.Sqrt(0.078 * c * Math.Pow(Lb / rts, 2) + 1) / Math.Pow(Lb / rts, 2);
            if (Lb > lamda_Lr){
                Mnxx = Math.Min(Fcr * Sx.v, Mpx);
            } else {
                Mnxx = Math.Min(Cb * (Mpx - (Mpx - 0.7 * mFy.v * Sx.v) * (Lb - lamda_Lp) / (lamda_Lr - lamda_Lp)), Mpx);
            }
            if (isFlangeCompact()){
                if (Lb <= lamda_Lp){
                    return Mpx;
                } else {
                    return Mnxx;
                }
            } else if (isFlangeSlender()){
                // kc = 4/sqrt(h/tw), clamped to [0.35, 0.76]; h/tw = 100 gives 0.4, inside the
                // range.
                double kc = 4 / Math.Sqrt(h / tw.v);
                if (kc < 0.35){
                    kc = 0.35;
                } else if (kc > 0.76){
                    kc = 0.76;
                }
                return Math.Min(0.9 * mE.v * kc * Sx.v / Math.Pow(mlamda_f, 2), Mnxx);
            } else {
                return Math.Min(Mpx - (Mpx - 0.7 * mFy.v * Sx.v) * (mlamda_f - mlamda_pf) / (mlamda_rf - mlamda_pf), Mnxx);
            }
        }

        /// <summary>
        /// Non-compact web. Rpg falls linearly from Mp/(Fy·Sx) at λpw to 1 at λrw, with Mp capped
        /// at 1.6·Fy·Sx. The result is the least of web yielding, lateral-torsional buckling using
        /// rt, and flange local buckling.
        /// </summary>
        double Mnxx_NonCompactWeb(double Lb, double Cb){
            double Mpx = Math.Min(mFy.v * Zx.v, 1.6 * mFy.v * Sx.v);
            double fsx = mFy.v * Sx.v;

            double Rpg;
            if (mlamda_w > mlamda_pw){
                Rpg = Math.Min(Mpx / fsx - (Mpx / fsx - 1) * (mlamda_w - mlamda_pw) / (mlamda_rw - mlamda_pw), Mpx / fsx);
            } else {
                Rpg = Mpx / fsx;
            }
            double Mnweb = Rpg * mFy.v * Sx.v;

            double Mnxx1;
            double lamda_Lp = 1.1 * rt * mroot_EFy;
            double fl = 0.7 * mFy.v;
            double c = J / Sx.v / ho;
            double lamda_Lr = 1.95 * rt * mE.v/fl * Math.Sqrt(c + Math.Sqrt(Math.Pow(c, 2) + 6.76 * Math.Pow(fl / mE.v, 2)));
            if (Lb <= lamda_Lp){
                Mnxx1 = Mnweb;
            } else if (Lb > lamda_Lr){
                double Fcr = Cb * Math.Pow(Math.PI, 2) * mE.v / Math.Pow(Lb / rt, 2) * Math.Sqrt(1 + 0.078 * c * Math.Pow(Lb/rt, 2));
                Mnxx1 = Math.Min(Rpg * fsx, Fcr * Sx.v);
            } else {
                Mnxx1 = Math.Min(Cb * (Rpg * fsx - (Rpg * fsx - fl * Sx.v) * (Lb - lamda_Lp) / (lamda_Lr - lamda_Lp)), Rpg * fsx);
            }
            double Mnxx2;
            if (isFlangeCompact()){
                Mnxx2 = Mnweb;
            } else if (isFlangeSlender()){
                double kc = 4 / Math.Sqrt(mlamda_w);
                if (kc < 0.35){
                    kc = 0.35;
                } else if (kc > 0.76){
                    kc = 0.76;
                }
                Mnxx2 = 0.9 * mE.v * kc * Sx.v / Math.Pow(mlamda_f, 2);
            } else {
                Mnxx2 = Rpg * fsx - (Rpg * fsx - fl * Sx.v) * (mlamda_f - mlamda_pf) / (mlamda_rf - mlamda_pf);
            }
            return Math.Min(Mnxx1, Math.Min(Mnweb, Mnxx2));
        }

        /// <summary>
        /// Slender web. ar drops below 1 as h/tw passes λrw, scaled by ksi, the web-to-flange area
        /// ratio. Lateral-torsional buckling uses rt with Lr = π·rt·sqrt(E/(0.7Fy)), the flange
        /// check uses the same three flange ranges, and the least of these and web yielding
        /// governs.
        /// </summary>
        double Mnxx_SlenderWebs(double Lb, double Cb){
            double ksi = (d.v - 2 * kdes) * tw.v / bf.v / tf.v;
            double ar = Math.Min(1, 1 - ksi / (1200 + 300 * ksi) * (mlamda_w - mlamda_rw));
            double Mnweb = ar * mFy.v * Sx.v;
            double Mn1;
            // lateral torsional buckling affected by web proportion
            double Lp = 1.1 * rt * mroot_EFy;
            double Lr = Math.PI * rt * Math.Sqrt(mE.v / 0.7 / mFy.v);  //0.7 * mFy is the case for 'I' sections bending about strong axis 
            if (Lb <= Lp){  // fully yielded
                Mn1 = Mnweb;
            } else if (Lb > Lr){ //lateral torsional buckling governs for slender sections
                double Fcr = Cb * Math.Pow(Math.PI, 2) * mE.v / Math.Pow(Lb / rt, 2);
                Mn1 = ar * Sx.v * Math.Min(Fcr, mFy.v);
            } else { // lateral torsional buckling partially yieldes
                double Fcr = Cb * (mFy.v - 0.3 * mFy.v * (Lb - Lp) / (Lr - Lp));
                Mn1 = ar * Sx.v * Math.Min(Fcr, mFy.v);
            }

            double Mn2;
            if (mlamda_f <= mlamda_pf){ //fully yielded
                Mn2 = Mnweb;
            } else if (mlamda_f > mlamda_rf){
                double k = 4 / Math.Sqrt((d.v - kdes * 2) / tw.v);
                double Fcr = 0.9 * mE.v * k / Math.Pow(bf.v / 2 / tf.v, 2);
                Mn2 = ar * Sx.v * Fcr;
            } else {
                double Fcr = mFy.v - 0.3 * mFy.v * (mlamda_f - mlamda_pf) / (mlamda_rf - mlamda_pf);
                Mn2 = ar * Sx.v * Fcr;
            }

            return Math.Min(Math.Min(Mn2, Mn1), Mnweb);
        }

        /// <summary>
        /// Minor-axis nominal moment in N·mm, set by flange slenderness alone, with Mpy capped at
        /// 1.6·Fy·Sy.
        /// </summary>
        public double Mnyy{
            get{
                double Mpy = Math.Min(mFy.v * Zy.v, 1.6 * mFy.v * Sy.v);
                double Mnyy;
                if (isFlangeCompact()){
                    Mnyy = Mpy;
                } else if (isFlangeSlender()){ //slender
                    Mnyy = 0.69 * mE.v / Math.Pow(mlamda_f, 2) * Sy.v;
                } else {
                    Mnyy = Mpy - (Mpy - 0.7 * mFy.v * Sy.v) * (mlamda_f - mlamda_pf) / (mlamda_rf - mlamda_pf);
                }
                return Mnyy;
            }
        }

        /// <summary>
        /// Pu in N, moments in N·mm and lengths in mm, since the capacities are formed in those
        /// units; the stored phiMn fields are divided by 1000 to N·m. A flange or web beyond its
        /// axial limit sends compression through Qs and Qa. A negative Pu is checked as tension
        /// against phiPnt using its magnitude.
        /// </summary>
        public double designratio(double Pu, double Mux, double Muy, double Lx, double Ly, double Lb, double Cb){
            double Pu1 = Pu;
            double Pnc; 

            if (mlamda_f > mlamda_rf_axial || mlamda_w > mlamda_rw_axial){
                double qa = getQa(Lx, Ly);
                Pnc = 0.9 * Pn_flexBuckling_withSlenderElements(Lx, Ly, Qs, qa);
                phiPnc = new MyDouble (Pnc, Unit.N);
            } else {
                Pnc = 0.9 * Pn_flexBuckling_noSlenderElements(Lx, Ly);
                phiPnc = new MyDouble(Pnc, Unit.N);
            }
            phiPnc = new MyDouble(Pnc, Unit.N);

            if(Pu < 0){
                Pnc = phiPnt.v;
                Pu1 = -Pu;
            } 
            double Mnx;
            if (isWebCompact()){
                    Mnx = 0.9 * Mnxx_CompactWeb(Lb, Cb);
                    phiMnMajor = new MyDouble (Mnx/1000, Unit.Nm);
            } else if (isWebSlender()){
                    Mnx = 0.9 * Mnxx_SlenderWebs(Lb, Cb);
                    phiMnMajor = new MyDouble (Mnx/1000, Unit.Nm);
            } else {
                    Mnx = 0.9 * Mnxx_NonCompactWeb(Lb, Cb);
                    phiMnMajor = new MyDouble(Mnx/1000, Unit.Nm);
            }
            double Mny = 0.9 * Mnyy;
            phiMnMinor = new MyDouble(Mny/1000, Unit.Nm);

            // Worked: Pu/φPn=0.1 with moment ratios summing to 0.5 gives 0.05+0.5=0.55; at 0.4 the
            // second form gives 0.4+8/9·0.5≈0.844.
            if (Pu1/Pnc < 0.2){
                    return Pu1 / 2 / Pnc + (Mux / Mnx + Muy / Mny);
            } else{
                    return (Pu1 / Pnc + 8.0/9 * (Mux / Mnx + Muy / Mny));
            } 
        }

        /// <summary>
        /// Major-axis design moment with Lb = 1 mm and Cb = 1, so it reflects a fully braced member
        /// and depends on the section classes; it stores phiMnMajor in N·m and returns it.
        /// </summary>
        public MyDouble SecMomentCapacity{
            get{
                double Mnx = 0;
                double Lb = 1;
                double Cb = 1;
                if (isWebCompact()){
                    Mnx = 0.9 * Mnxx_CompactWeb(Lb, Cb);
                    phiMnMajor = new MyDouble (Mnx/1000, Unit.Nm);
                } else if (isWebSlender()){
                    Mnx = 0.9 * Mnxx_SlenderWebs(Lb, Cb);
                    phiMnMajor = new MyDouble (Mnx/1000, Unit.Nm);
                } else {
                    Mnx = 0.9 * Mnxx_NonCompactWeb(Lb, Cb);
                    phiMnMajor = new MyDouble(Mnx/1000, Unit.Nm);
                }
                return phiMnMajor;
            }
        }

        /// <summary>
        /// Strict &lt; here and strict &gt; in the slender tests, so a ratio exactly on a limit
        /// counts as non-compact; the web checks follow the same rule.
        /// </summary>
        public bool isFlangeCompact(){
            if (mlamda_f < mlamda_pf){
                return true;
            } else {
                return false;
            }
        }

        public bool isFlangeSlender(){
            if (mlamda_f > mlamda_rf){
                return true;
            } else {
                return false;
            }
        }
        public bool isWebCompact(){
            if (mlamda_w < mlamda_pw){
                return true;
            } else {
                return false;
            }
        }

        public bool isWebSlender(){
            if (mlamda_w > mlamda_rw){
                return true;
            } else {
                return false;
            }
        }
	}


}
