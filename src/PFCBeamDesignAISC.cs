/*
 * Derives the section properties of a parallel flange channel from depth, flange width, web and
 * flange thickness and root radius, and checks it for combined axial force and biaxial bending
 * with the AISC equations named in its comments. The constructor computes all geometry and
 * slenderness ratios once; designratio then chooses the compressive strength with or without
 * slender-element reduction, gets the flexural strength for each axis, stores the factored
 * strengths in public fields and returns the interaction ratio. The formulas use the raw .v
 * numbers, with E fixed at 200000 and areas tagged mm2, so dimensions are taken in mm and forces
 * in N.
 */
using System;

namespace steeldesign{
	public class PFCBeamDesignAISC
	{
		//properties
		public String shapeName;
		public MyDouble A;
		public MyDouble d;
		public MyDouble bf;
		public MyDouble tw;
		public MyDouble tf;

		/// <summary>
		/// Flange thickness plus root radius, the distance from the outer face to the end of the
		/// fillet.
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
		/// Distance between flange centroids, d - tf.
		/// </summary>
		double ho;
		double J;
		public MyDouble rr;

		double rts;
		double rt;
		double Cw;
		//shearcentre
		double c;
		
		//material properties
		public MyDouble mFy;
		public MyDouble mE;
		double mG;
		//more parameters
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

		//output properties
		public MyDouble phiPnc;
		public MyDouble phiMnMajor;
		public MyDouble phiMnMinor;

		double mKz; //most unfavourable buckling, k=1 assuming pinned ends

		//plastic axial yielding
		public MyDouble phiPnt{
			get{
				// Tension yield strength 0.9·A·Fy, e.g. A = 1000 mm², Fy = 300 gives 270000 N.
				return new MyDouble(A.v*mFy.v*0.90d, Unit.N);
			}
		}

		
		public PFCBeamDesignAISC(String sname, MyDouble dt, MyDouble bft, 
			MyDouble twt, MyDouble tft, MyDouble rrt, MyDouble Fy)
		{
			this.shapeName = sname;
			this.d = dt;
			this.bf = bft; 
			this.tw = twt;
			this.tf = tft;
			this.rr = rrt;
			this.kdes = tf.v + rr.v; //distance to end of web/flange
			this.ho = d.v - tf.v;
			this.h = d.v - 2.0d * kdes;
			this.hc = this.h;

			// Two flanges, two half-webs from flange to mid-depth, and two fillets as squares of
			// rr minus quarter circles. Example d = 200, bf = 75, tw = 6, tf = 12, rr = 12: 1800 +
			// 1056 + 288 - 226.2 = 2917.8 mm².
			A = new MyDouble ((2 * tf.v * bf.v) + (2 * tw.v * (d.v / 2 - tf.v)) + 2 * rr.v * rr.v - Math.PI * (rr.v * rr.v) / 2, Unit.mm2);
			Ix =  new MyDouble ((bf.v * Math.Pow (tf.v, 3) / 6) +
				(tf.v * bf.v * ho * ho / 2) +
				(tw.v * Math.Pow (d.v / 2 - tf.v, 3) / 6) +
				(2 * tw.v * (d.v / 2 - tf.v) * Math.Pow ((d.v / 4 - tf.v / 2), 2)) +
				(Math.Pow (rr.v, 4) / 6) +
				(2 * rr.v * rr.v * Math.Pow (d.v / 2 - tf.v - rr.v / 2, 2)) -
				0.10975696064646578 * Math.Pow (rr.v, 4) -
				Math.PI*rr.v*rr.v*Math.Pow(h/2+4*rr.v/3/Math.PI, 2)/2, 
				Unit.mm4);

			// Elastic modulus about the major axis, Ix over the extreme fibre distance d/2.
			Sx = new MyDouble(Ix.v/d.v*2,Unit.mm3);
				
			Zx =  new MyDouble(
				(tf.v * bf.v * ho) +
				(2 * tw.v * (d.v / 2 - tf.v) * (d.v / 4 - tf.v / 2)) +
				(2 * rr.v * rr.v * (d.v / 2 - tf.v - rr.v / 2)) -
				Math.PI*rr.v*rr.v*(h/2+(4*rr.v/(3*Math.PI)))/2, Unit.mm3);

			rx = new MyDouble (Math.Sqrt (Ix.v / A.v), Unit.mm);
		
			// Distance of the centroid from the back of the web, found as the first moment of the
			// same pieces used for A divided by that area.
			double e = 2.0 * ((tf.v * bf.v * bf.v / 2 +
				tw.v * tw.v * (d.v / 2 - tf.v) / 2 +
				rr.v * rr.v * (tw.v + rr.v / 2) -
				Math.PI * rr.v * rr.v * (tw.v + rr.v - 4.0 * rr.v / (3.0 * Math.PI)) / 4) /
				(2 * tf.v * bf.v + 2 * tw.v * (d.v / 2 - tf.v) + 2 * rr.v * rr.v - Math.PI * rr.v * rr.v / 2));
			
			Iy = new MyDouble (tf.v * Math.Pow (bf.v, 3) / 6 +
				2 * tf.v * bf.v * Math.Pow (e - bf.v / 2, 2) +
				(d.v / 2 - tf.v) * Math.Pow (tw.v, 3) / 6 +
				2 * tw.v * (d.v / 2 - tf.v) * Math.Pow (e - tw.v / 2, 2) +
				Math.Pow (rr.v, 4) / 6 +
				2 * rr.v * rr.v * Math.Pow (e - tw.v - rr.v / 2, 2) -
				0.10975696064646578 * Math.Pow (rr.v, 4) -
				Math.PI * rr.v * rr.v * Math.Pow (e - tw.v - rr.v + 4 * rr.v / 3 / Math.PI, 2) / 2, 
				Unit.mm4);

			// Takes the smaller modulus, i.e. the farther of the web back (e) and the flange tip
			// (bf - e).
			Sy = new MyDouble (Math.Min (Iy.v / e, Iy.v / Math.Abs (e - bf.v)), Unit.mm3);
			
			Zy = new MyDouble (tw.v * d.v * (e - tw.v / 2) + 2 * (e - tw.v) * tf.v * (e / 2 - tw.v / 2) +
				2 * rr.v * rr.v * (e - tw.v - rr.v / 2) - Math.PI * rr.v * rr.v * (e - tw.v - rr.v + (4 * rr.v / (3 * Math.PI))) / 2 +
				2 * (bf.v - e) * tf.v * (bf.v / 2 - e / 2), Unit.mm3);

			ry = new MyDouble (Math.Sqrt (Iy.v / A.v), Unit.mm);

			// Thin-walled sum of b·t³/3 for both flanges and the web.
			J = ((2 * bf.v * Math.Pow (tf.v, 3)) + (ho * Math.Pow (tw.v, 3))) / 3;
			mKz = 1.0d;

			//G2.2 Nominal Strength for Torsional and Flexural-Torsional Buckling
			rts = bf.v / Math.Sqrt (12 * (1 + h * tw.v / (6 * bf.v * tf.v)));
			// Rearranges rts² = sqrt(Iy·Cw)/Sx to get the warping constant from rts.
			Cw = Math.Pow (Sx.v * rts * rts, 2) / Iy.v;

			//shearcentre
			c = ho / 2 * Math.Sqrt (Iy.v / Cw);


			double alpha = hc * tw.v / bf.v / tf.v;
			rt = bf.v / Math.Sqrt (12 * (ho / d.v + alpha / 6 * Math.Pow (h, 2) / (ho * d.v)));

			mFy = Fy;
			mE = new MyDouble (200000, Unit.MPa);
			mG = 77200;
			// Example Fy = 300 gives sqrt(666.7) = 25.8, so the flange limits below are 9.8 and
			// 25.8 and the web compact limit is 97.1.
			mroot_EFy = Math.Sqrt (mE.v / mFy.v);

			
			//flange
			mlamda_pf = 0.38 * mroot_EFy;
			mlamda_rf = mroot_EFy;

			//web
			mlamda_pw = 3.76 * mroot_EFy;
			mlamda_rw = 5.7 * mroot_EFy;

			//for axial only
			mlamda_rf_axial = 0.56 * mroot_EFy;
			mlamda_rw_axial = 1.49 * mroot_EFy;

			// A channel flange is an unstiffened element of the full flange width, bf/tf.
			mlamda_f = this.bf.v / this.tf.v;
			mlamda_w = h / this.tw.v;
		}
		
		double Pn_flexBuckling_noSlenderElements(double Lx, double Ly){

			//G2.1 Nominal Strength for Torsional and Flexural-Torsional Buckling
			//elastic buckling strengths
			double lambda_c = Math.Max(Ly / ry.v, Lx/ rx.v);

			// AISC equation E4-2
			double Fe = (Math.Pow (Math.PI, 2) * mE.v * Cw / Math.Pow (Ly * mKz, 2) + mG * J) / (Ix.v + Iy.v);

			double Fcr1 = Math.Pow (Math.PI, 2) * mE.v / Math.Pow (lambda_c, 2); //flexural
			double Fcr;
			if (lambda_c > 4.71 * mroot_EFy) {
				//AISC Equation E3-2
				Fcr = 0.877d * Math.Min (Fcr1, Fe);
			} else {
				//AISC equation E3-3
				Fcr = Math.Min (Math.Pow (0.658, mFy.v / Fcr1), Math.Pow (0.658, mFy.v / Fe)) * mFy.v;
			}

			// E3-1 
			return Fcr * A.v;
		}

		double Pn_flexBuckling_withSlenderElements(double Lx, double Ly, double Qs, double Qa){

			//G2.1 Nominal Strength for Torsional and Flexural-Torsional Buckling
			//elastic buckling strengths
			double lambda_c = Math.Max(Ly / ry.v, Lx/ rx.v);

			// AISC equation E4-2
			double Fe = (Math.Pow (Math.PI, 2) * mE.v * Cw / Math.Pow (Ly * mKz, 2) + mG * J) / (Ix.v + Iy.v);
			
			// Here the lower elastic stress is chosen first, and both branches scale yield by
			// Qs·Qa.
			double Fcr1 = Math.Min(Math.Pow (Math.PI, 2) * mE.v / Math.Pow (lambda_c, 2), Fe); 
			double Fcr;
			double QsQa = Qs * Qa;
			if (lambda_c > 4.71 * Math.Sqrt(mE.v / (QsQa*mFy.v)) ) {
				//AISC Equation E3-2
				Fcr = 0.877d * Fcr1;
			} else {
				//AISC equation E3-3
				Fcr =  Math.Pow (0.658,mFy.v*QsQa / Fcr1)  * mFy.v * QsQa;
			}
			
			// E3-1 
			return Fcr * A.v;
		}

		double Qs {
			get {
				// Returns 1 up to 0.56·sqrt(E/Fy), a linear reduction below 1.03·sqrt(E/Fy), and
				// an elastic reduction beyond.
				double flangeslender = bf.v / tf.v;
			
				// determine flange and web slenderness
				if (flangeslender <= 0.56 * mroot_EFy) {
					return 1.0d;
				} else if (flangeslender < 1.03 * mroot_EFy) {
					return (float)(1.415 - 0.74 * flangeslender / mroot_EFy);
				} else {
					return 0.69d * mE.v / mFy.v / Math.Pow (flangeslender, 2);
				}
			}
		}

		double getQa(double Lx, double Ly){
			//for slender web sections

			double Fcr = Pn_flexBuckling_withSlenderElements (Lx, Ly, 1, 1) / A.v; //critical stress
          
			double hwtw = h/tw.v;

			double root_EbyFcr = Math.Sqrt(mE.v/Fcr);

			if(hwtw < 1.49*root_EbyFcr){
				 return 1.0;
			}

			double be = 1.92*tw.v*root_EbyFcr*(1.0-0.34/hwtw*root_EbyFcr);
			// An effective width above the clear web height means the whole web is effective.
			if (be > h)
				return 1.0d;
			
			double Aflange = 2.0d*bf.v*tf.v;
			double Awebedges = tw.v * (be + 2.0 * rr.v);
			double Afillets = 2.0 * rr.v * rr.v*(1.0 - Math.PI / 4.0);

			// The effective area is flanges plus the effective web, the web beside the fillets and
			// the fillet corners, as a fraction of the gross area.
			return  (Aflange + Awebedges + Afillets)/ A.v;

			
		}

		
		double Mnxx_CompactWeb(double Lb, double Cb) 
		{
			//major axis moment, no web slenderness

			double Mp = mFy.v * Zx.v;
            double Mn;

			// Unbraced length up to which the full plastic moment is reached.
			double Lp = 1.76 * ry.v * mroot_EFy;
			//refer to table 7-11, section 7 of ASD spec
			double xi = J * c / Sx.v / ho;
			double Lr = 1.95 * rts * mE.v / (.7 * mFy.v) *
				Math.Sqrt (xi + Math.Sqrt (Math.Pow (xi, 2) + 6.76 * Math.Pow (.7 * mFy.v / mE.v, 2)));
			double Mcr = Cb * Math.PI * Math.PI * mE.v * Math.Sqrt (.078 * xi * Math.Pow (Lb / rts, 2) + 1) / Math.Pow ((Lb / rts), 2);
			
			// Beyond Lr the elastic buckling moment governs; otherwise Mn falls linearly from Mp
			// at Lp to 0.7·Fy·Sx at Lr, scaled by Cb, and is capped at Mp in both cases.
			if (Lb > Lr) {
				Mn = Math.Min (Mcr * this.Sx.v, Mp);
			} else {
				Mn = Math.Min (Cb * (Mp - (Mp - .7 * mFy.v * Sx.v) * ((Lb - Lp) / (Lr - Lp))), Mp);
			}

			if (isFlangeCompact ()) {
				if (Lb <= Lp)
				return Mp;
				else
					return Mn;
			} else if (isFlangeSlender ()) {
				// kc is held between 0.35 and 0.76.
				double mKc = 4 / Math.Sqrt (h / tw.v);
				if (mKc < 0.35)
					mKc = 0.35;
				else if (mKc > 0.76)
					mKc = 0.76;
				double tempMn = 0.9 * mE.v * mKc * Sx.v / Math.Pow (mlamda_f, 2);
				return Math.Min (tempMn, Mn);

			} else {
				// Interpolates between Mp at the compact limit and 0.7·Fy·Sx at the noncompact
				// limit by flange slenderness.
				return Math.Min (Mp - (Mp - 0.7 * mFy.v * Sx.v) * ((mlamda_f - mlamda_pf) / (mlamda_rf - mlamda_pf)), Mn);
			}
		}
		
		double Mnyy ()
		{
			//minor axis moment, no web slenderness
			//AISC Table 6-1
			double mp = Math.Min (mFy.v * Zy.v, 1.6 * mFy.v * Sy.v);
				
			if (isFlangeCompact ()) {
				return mp;
			} else if (isFlangeSlender ()) {
				return (0.69 * mE.v / Math.Pow (mlamda_f, 2))*Sy.v;
			} else {
				return mp - (mp - 0.7 * mFy.v * Sy.v) * ((mlamda_f - mlamda_pf) / (mlamda_rf - mlamda_pf));
			}
		}
		
		public double designratio (double Pu, double Mux, double Muy, double Lx, double Ly,double Lb, double Cb)
		{
			//ratio is if section is adequate
			double tempPu = Pu;
			double phiPnc;

			//compute axial compressive strength
			if (mlamda_f > mlamda_rf_axial || mlamda_w > mlamda_rw_axial) {
				phiPnc = 0.90d * Pn_flexBuckling_withSlenderElements (Lx, Ly, Qs, getQa (Lx, Ly));
				this.phiPnc = new MyDouble(phiPnc, Unit.N);
			} else {
				phiPnc = 0.90d * Pn_flexBuckling_noSlenderElements (Lx, Ly);			
				this.phiPnc = new MyDouble(phiPnc, Unit.N);
			}

			// A negative force is tension: the tension strength and the force's magnitude replace
			// the compression values in the interaction.
			if (Pu < 0) {
				phiPnc = this.phiPnt.v;
				tempPu = -Pu;
			}

			if (isWebCompact ()) {
				double phiMnxx = 0.90d * Mnxx_CompactWeb (Lb, Cb); //N-mm
				// Strengths are in N·mm, so dividing by 1000 gives N·m.
				phiMnMajor = new MyDouble (phiMnxx/1000, Unit.Nm);
				double phiMnyy = 0.90d * Mnyy ();
				phiMnMinor = new MyDouble(phiMnyy/1000d, Unit.Nm);

				// Below 0.2 the axial term is halved, e.g. P/φPn = 0.1 adds 0.05 plus the moment
				// ratios without the 8/9 factor.
				if (tempPu / phiPnc < 0.2) {
					// AISC 2.1-1b and User Note in G3
					return tempPu / phiPnc/2.0 + (Mux / phiMnxx + Muy / phiMnyy);
				} else {
					// AISC Equation H1-1a
					return tempPu / phiPnc +  8.0 / 9.0 * (Mux / phiMnxx + Muy / phiMnyy);
				}
			}

			return -1.0d; //only applicable when web is compact
		}

		public bool isFlangeCompact ()
		{
			// Strict comparison, so a ratio equal to the limit is not compact.
			if (mlamda_f < mlamda_pf)
				return true;
			else
				return false;
		}

		public bool isFlangeSlender ()
		{
			if (mlamda_f > mlamda_rf)
				return true;
			else
				return false;
		}

		public bool isWebCompact ()
		{
			if (mlamda_w < mlamda_pw)
				return true;
			else
				return false;
		}

		public bool isWebSlender ()
		{
			if (mlamda_w > mlamda_rw)
				return true;
			else
				return false;
		}

	}
}
