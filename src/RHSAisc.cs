using System;

namespace steeldesign
{
    //<summary>
    //Steel Column Design - Rectangular Hollow Sections RHS/SHS, cold formed
    //</summary>
    public class RHSAisc
    {
        private const double mE = 200000;
        //Yield stress
        private double mFy;
        //Tensile stress
        private double mFu;
        //Section size
        public string shapeName;
        //Cross section area
        public MyDouble Ag;
        //H-width of RHS
        public MyDouble H;
        //B-depth of RHS
        public MyDouble B;
        //nominal thickness
        public MyDouble tnom;
        //Effective thickness
        public MyDouble t;
        //Moment of Inerita about major axis
        public MyDouble Ix;
        //Elastic Section modulus about major axis
        public MyDouble Sx;
        //Plastic Section modulus about major axis
        public MyDouble Zx;
        //Radius of gyration about major axis
        public MyDouble rx;
        //Moment of Inerita about minor axis
        public MyDouble Iy;
        //Elastic Section modulus about minor axis
        public MyDouble Sy;
        //Radius of gyration about minor axis
        public MyDouble ry;
        //Plastic Section modulus about minor axis
        public MyDouble Zy;
        public MyDouble phiPnc;
        public MyDouble phiPnt;
        public MyDouble phiMnMajor;
        public MyDouble phiMnMinor;

        private double rr;   //radius required for formula

        private double rr_in;
        private double root_EFY;

        /// <summary>
        /// Constructor for RHS object class
        /// </summary>
        /// <param name="sname">name</param>
        /// <param name="L1t">in mm</param>
        /// <param name="L2t">in mm</param>
        /// <param name="twt">in mm</param>
        /// <param name="Fy">in MPa</param>
        /// <param name="Fu">in MPa</param>
        public RHSAisc(string sname, MyDouble L1t, MyDouble L2t, MyDouble twt, MyDouble Fy, MyDouble Fu)
        {
            shapeName = sname;
            mFy = Fy.v;
            mFu = Fu.v;
            // B is always the smaller side and H the larger, whatever order the caller gives. So x
            // is always the strong axis.
            B = MyDouble.dMin(L1t, L2t);
            H = MyDouble.dMax(L1t, L2t);
            tnom = twt;
            // The 0.93 factor is used for every calculation below. tnom is only kept for display.
            t = new MyDouble(twt.v * 0.93, Unit.mm);    //AS3678 tolerance manufacturing for Z275 quality
            // The outer corner radius is 2t and the inner radius is t. This holds for every
            // section because it is derived from t.
            rr = 2 * t.v;
            rr_in = 1 * t.v;
            // This is sqrt(E/Fy), shared by the slenderness limit checks. Example: Fy=350 gives
            // 23.9.
            root_EFY = Math.Sqrt(mE / mFy);
            //cross sectional area, straight flats plus 4 corners
            Ag = new MyDouble((2 * t.v * (B.v - 2 * rr)) + (2 * t.v * (H.v - 2 * rr)) + Math.PI * (rr * rr) - Math.PI * rr_in * rr_in, Unit.mm2);
            //D3.3 Moment of Inerita (I) about x axis (strong axis)
            Ix = new MyDouble(
                ((B.v - 2 * rr) * Math.Pow(t.v, 3) / 6) + //flange 1 and 2 part1
                (2 * t.v * (B.v - 2 * rr) * Math.Pow((H.v / 2) - (t.v / 2), 2)) + //flange 1 and 2 part2
                (t.v * Math.Pow((H.v - 2 * rr), 3) / 6) + //web 1 and2
                (Math.PI * (rr * rr) * Math.Pow((H.v / 2) - rr + (4.0 / 3 * rr / Math.PI), 2)) + //4 corners larger part
                (-Math.PI * rr_in * rr_in * Math.Pow((H.v / 2) - rr + (4.0 / 3 * rr_in / Math.PI), 2)) //4 corners - inside edge
                , Unit.mm4);
            //D3.5  Radius of gyration about x axis (strong axis)
            rx = new MyDouble(Math.Sqrt(Ix.v / Ag.v), Unit.mm);
            //D3.4  Elastic Section modulus about x axis (strong axis)
            Sx = new MyDouble(Ix.v / H.v * 2, Unit.mm3);
            //Plastic Section modulus about X axis
            Zx = new MyDouble(
                (2 * t.v * (B.v - 2 * rr) * (H.v / 2 - t.v / 2)) +
                (2 * t.v * (H.v - 2 * rr) * (H.v / 4 - rr / 2)) +
                (Math.PI * (rr * rr) * ((H.v / 2 - rr) + (4.0 / 3 * (rr / Math.PI)))) -
                (Math.PI * (rr_in * rr_in) * ((H.v / 2 - rr) + (4.0 / 3 * (rr_in / Math.PI))))
                , Unit.mm3);
            //D3.3 Moment of Inerita (I) about y axis (weak axis)
            Iy = new MyDouble(
                t.v * Math.Pow((B.v - 2 * rr), 3) / 6 + //web part 1
                (H.v - 2 * rr) * Math.Pow(t.v, 3) / 6 + //web part 1
                (2 * t.v * (H.v - 2 * rr) * Math.Pow((B.v / 2) - (t.v / 2), 2)) + //web part 2
                (Math.PI * (rr * rr) * Math.Pow((B.v / 2) - rr + (4.0 / 3 * rr / Math.PI), 2)) + //4 corners larger part
                (-Math.PI * rr_in * rr_in * Math.Pow((B.v / 2) - rr + (4.0 / 3 * rr_in / Math.PI), 2)) //4 corners - inside edge
                , Unit.mm4);
            //D3.5  Radius of gyration about y axis (weak axis)
            ry = new MyDouble(Math.Sqrt(Iy.v / Ag.v), Unit.mm);
            //D3.4  Elastic Section modulus about y axis (weak axis)
            Sy = new MyDouble(Iy.v / B.v * 2, Unit.mm3);
            //Plastic Section modulus about Y axis
            Zy = new MyDouble(
                (2 * t.v * (B.v - 2 * rr) * (B.v / 4 - rr / 2)) +
                (2 * t.v * (H.v - 2 * rr) * (B.v / 2 - t.v / 2)) +
                (Math.PI * (rr * rr) * ((B.v / 2 - rr) + (4.0 / 3 * (rr / Math.PI)))) -
                (Math.PI * (rr_in * rr_in) * ((B.v / 2 - rr) + (4.0 / 3 * (rr_in / Math.PI))))
                , Unit.mm3);
        }

        /// <summary>
        /// Tension Design Strength
        /// </summary>
        /// <param name="Ls">slot length web</param>
        /// <param name="tslot">slot thickness</param>
        /// <returns></returns>
        public double dphiPnt(double Ls, double tslot)
        {
            double c; //shear lag factor G5.2
            double Du;

            //shear lag per AS4600:2018 clause G5.2
            Du = (B.v * B.v + 2 * B.v * H.v) / (4 * (B.v + H.v));
            // c is floored at zero, so Ls <= Du (Ls = 0 among them) leaves no net-section capacity.
            c = Math.Max(0, 1 - (Du / Ls));

            // Yielding (0.9) and net fracture (0.75) are compared, and the smaller governs. The
            // net area removes the slot width tslot times t from each of the two slotted walls.
            return Math.Min((Ag.v * 0.9 * mFy), (0.75 * mFu * c * (Ag.v - (2 * tslot * t.v))));
        }

        /// <summary>
        /// Pn: Nominal flexural buckling capacity
        /// Calculate member capacity for non-slender elements
        /// </summary>
        /// <returns></returns>
        private double Pn_flexBuckling_noSlenderElements(double Lx, double Ly)
        {
            // The larger of the two slenderness ratios governs. Lx and Ly are effective lengths in
            // mm.
            double KL_rmax = Math.Max(Ly / ry.v, Lx / rx.v);
            double root_EFY = Math.Sqrt(mE / mFy);

            double Fe = (Math.Pow(Math.PI, 2) * mE) / Math.Pow(KL_rmax, 2);

            double sigT;

            // This is the elastic/inelastic split. Example: Fy=350 gives a limit of
            // 4.71*23.9=112.6, and above it 0.877*Fe governs.
            if (KL_rmax > (4.71 * root_EFY))
            {
                sigT = (0.877 * Fe);
            }
            else
            {
                sigT = Math.Pow(0.658, (mFy / Fe)) * mFy;
            }

            return (sigT * Ag.v);
        }

        private double Pn_flexBuckling_withSlenderElements(double Lx, double Ly, double Qs, double Qa)
        {
            double KL_rmax = Math.Max(Ly / ry.v, Lx / rx.v);
            double Fe = (Math.Pow(Math.PI, 2) * mE) / Math.Pow(KL_rmax, 2);

            double sigT;

            double Q1 = Qs * Qa;

            // The limit moves with Q. A smaller Q raises the slenderness limit.
            if (KL_rmax > (4.71 * Math.Sqrt(mE / (Q1 * mFy))))
            {
                sigT = (0.877 * Fe);
            }
            else
            {
                sigT = Math.Pow(0.658, (mFy * Q1 / Fe)) * mFy * Q1;
            }

            return (sigT * Ag.v);
        }

        //Table 2.5.2.2 Reduction factor for stiffened elements
        private double getQs()
        {
            // This is always 1, so only Qa reduces the section.
            return 1;
        }

        //web only is effective section property
        private double getQa(double Lx, double Ly)
        {
            //web compression
            double widthWeb_original, widthFlange_original;

            double sigtm;

            widthWeb_original = H.v - (2 * rr); //min width of slender field within corners
            double t_dn = widthWeb_original / t.v;  //slenderness ratio plate

            widthFlange_original = B.v - (2 * rr);    //min width of slender field within corners
            double t_df = widthFlange_original / t.v;    //slenderness ratio plate

            double Qa;
            double AreaEffectiveAdjust_w;
            double area_web; //final value to use later for section properties
            double AreaEffectiveAdjust_f;
            double area_flange; //final value to use later for section properties
            sigtm = mFy;
            double sigtNext = sigtm + 2;
            // Qa only keeps 0.1 if the loop body never runs. The start values above make it run at
            // least once.
            Qa = 0.1;
            // Fixed-point loop: sigtNext starts 2 MPa above Fy so the first pass runs. Each pass sets
            // the effective widths at stress sigtNext, then takes the buckling stress on that
            // effective area as the next sigtNext. It stops when two passes agree within 0.01
            // percent. No iteration cap exists, so a sequence that does not settle keeps looping.
            while (Math.Abs(sigtm - sigtNext) / sigtm > 0.0001)
            {
                // Effective widths are taken at the current trial stress, not at Fy. A lower
                // stress gives less reduction.
                double root_EFY1 = Math.Sqrt(mE / sigtNext);
                if (t_dn < 1.4 * root_EFY1)
                {
                    AreaEffectiveAdjust_w = 0;    //min width of slender field within corners
                }
                else
                {
                    //width of flat part after thickness limit reduced  from A2 12.7(1) 12.7(2) 
                    double width_of_flat_web_effective = 1.92 * t.v * root_EFY1 * (1 - (0.38 / t_dn * root_EFY1));
                    // The effective-width formula can give more than the flat itself. The
                    // reduction is then clamped to zero, so the area never grows.
                    if (width_of_flat_web_effective > widthWeb_original)
                    {
                        AreaEffectiveAdjust_w = 0;
                    }
                    else
                    {
                        AreaEffectiveAdjust_w = (widthWeb_original - width_of_flat_web_effective) * t.v; //min width of slender field within corners
                    }
                }

                if (t_df < 1.4 * root_EFY1)
                {
                    AreaEffectiveAdjust_f = 0;
                }
                else
                {
                    //width of flat part after thickness limit reduced (A2 2.7(1) & A2 2.7(2)) 
                    double width_of_flat_flange_effective = 1.92 * t.v * root_EFY1 * (1 - (0.38 / t_df * root_EFY1));
                    if (width_of_flat_flange_effective > widthFlange_original)
                    {
                        AreaEffectiveAdjust_f = 0;
                    }
                    else
                    {
                        AreaEffectiveAdjust_f = (widthFlange_original - width_of_flat_flange_effective) * t.v; //min width of slender field within corners
                    }
                }

                // Both walls of each pair lose the same strip, hence the factor of two.
                area_flange = (AreaEffectiveAdjust_f) * 2;
                area_web = (AreaEffectiveAdjust_w) * 2;
                double phi_Pn_flexBuckling;
                double areaTotal;
                areaTotal = Ag.v - (area_web + area_flange); //effective area
                Qa = areaTotal / Ag.v;
                sigtm = sigtNext;
                // Qs is passed as 1, and dividing by areaTotal turns the capacity into a stress
                // for the next pass.
                phi_Pn_flexBuckling = Pn_flexBuckling_withSlenderElements(Lx, Ly, 1, Qa) / areaTotal; //recalc with effective section properties
                sigtNext = phi_Pn_flexBuckling;
            }

            return Qa;
        }

        //centroid offset of a quarter circle of radius r
        private double cornerCentroid(double r)
        {
            // Example: r=9.3 gives 3.95 mm.
            return 4.0 / 3 * r / Math.PI;
        }

        //centroid of the section with one flat reduced to its effective width
        //along: dimension in the direction of the centroid, across: the other dimension
        private double reducedCentroid(double widthEffective, double along, double across)
        {
            // This is the first moment of area taken from the reduced flat's outer face. It is
            // divided by the matching area to give the neutral axis depth.
            double firstMoment = widthEffective * t.v * t.v / 2 +
                                 t.v * (along - 2 * rr) * along +
                                 Math.PI * (rr * rr) * (rr - cornerCentroid(rr)) / 2 -
                                 Math.PI * rr_in * rr_in * (rr - cornerCentroid(rr_in)) / 2 +
                                 t.v * (across - 2 * rr) * (along - t.v / 2) -
                                 Math.PI * rr_in * rr_in * (along - rr + cornerCentroid(rr_in)) / 2 +
                                 Math.PI * (rr * rr) * (along - rr + cornerCentroid(rr)) / 2;
            double area = widthEffective * t.v +
                          2 * t.v * (along - 2 * rr) +
                          Math.PI * (rr * rr) -
                          Math.PI * rr_in * rr_in +
                          t.v * (across - 2 * rr);
            return firstMoment / area;
        }

        //Member capacity reduced for web slenderness
        //half the web is in compression, lateral stability must be checked between web ht and web thick
        private double Mnyy
        {
            get
            {
                double root_FY_E = Math.Sqrt(mFy / mE);
                double root_EFY = Math.Sqrt(mE / mFy);
                double l;
                double limitinside, limitoutside;

                l = B.v - 2 * rr; //length available for the flat to buckle
                double w = H.v - 2 * rr;
                double t_dw = w / t.v;

                double Mnyy;
                double flangeLimit = mFy * Zy.v;
                // For bending about y, the compressed flat is the wall of width w = H-2rr.
                if (isFlangeCompactFlexure(w, t.v))     //A4.2
                {
                    Mnyy = flangeLimit;
                }
                else
                {
                    if (isFlangeSlenderFlexure(w, t.v))
                    {
                        double width_of_flat_flange_effective =
                            Math.Min(w, 1.92 * t.v * root_EFY * (1 - (0.38 / t_dw * root_EFY)));    //A2 12.7(1) & A2 12.7(2) 
                        double yc = reducedCentroid(width_of_flat_flange_effective, B.v, H.v);
                        double I_flat = width_of_flat_flange_effective * Math.Pow(t.v, 3) / 12 +
                                        width_of_flat_flange_effective * t.v * Math.Pow(yc - t.v / 2, 2);
                        double I_walls = t.v * Math.Pow(l, 3) / 6 +
                                         2 * t.v * l * Math.Pow(yc - B.v / 2, 2) +
                                         w * Math.Pow(t.v, 3) / 12 +
                                         t.v * w * Math.Pow(yc - B.v + t.v / 2, 2);
                        double I_corners_outer = Math.PI * (rr * rr) *
                                                 (Math.Pow(yc - rr + cornerCentroid(rr), 2) +
                                                  Math.Pow(yc + rr - B.v - cornerCentroid(rr), 2)) / 2;
                        double I_corners_inner = Math.PI * rr_in * rr_in *
                                                 (Math.Pow(yc - rr + cornerCentroid(rr_in), 2) +
                                                  Math.Pow(yc + rr - B.v - cornerCentroid(rr_in), 2)) / 2;

                        double Ifc = I_flat + I_walls + I_corners_outer - I_corners_inner;
                        Mnyy = mFy * (2 * Ifc / B.v);
                    }
                    else
                    {
                        limitinside = mFy * Sy.v;
                        limitoutside = flangeLimit;
                        // Linear interpolation between the plastic moment Fy*Z and the yield
                        // moment Fy*S. The outer Min caps the result at Fy*Z when the factor goes
                        // negative.
                        Mnyy = Math.Min(limitoutside, limitoutside - ((limitoutside - limitinside) * ((3.57 * t_dw * root_FY_E) - 4)));    //A4.8.4.3
                    }
                }
                //web
                double webLimit;
                // The web check for y bending uses the flat l = B-2rr.
                if (isWebCompactFlexure(l, t.v))
                {
                    webLimit = flangeLimit;
                }
                else
                {
                    limitoutside = flangeLimit;
                    limitinside = mFy * Sy.v;
                    webLimit = Math.Min(limitoutside, limitoutside - ((limitoutside - limitinside) * ((0.305 * (l / t.v) * root_FY_E) - 0.738)));  //A4.8.5.1
                }

                // The smaller of the flange and web limits governs.
                return Math.Min(Mnyy, webLimit);
            }
        }

        private double Mnxx
        {
            get
            {
                //Member capacity reduced for web slenderness
                double root_FY_E = Math.Sqrt(mFy / mE);
                double root_EFY = Math.Sqrt(mE / mFy);
                // For x bending the flange is the short side, so the compressed flat is l.
                double l = B.v - 2 * rr; //length available for the flat to buckle, flange here
                double w = H.v - 2 * rr;
                double t_df = l / t.v;

                double limitoutside;

                double limitinside;
                double Mnxx;

                double flangeLimit = mFy * Zx.v;
                if (isFlangeCompactFlexure(l, t.v))  //flange
                {
                    Mnxx = flangeLimit;
                }
                else
                {
                    if (isFlangeSlenderFlexure(l, t.v))
                    {
                        double width_of_flat_flange_effective = Math.Min(l, 1.92 * t.v * root_EFY * (1 - (0.38 / t_df * root_EFY)));    //A2 12.7(1) & A2 12.7(2)
                        double yc = reducedCentroid(width_of_flat_flange_effective, H.v, B.v);
                        double I_flat = width_of_flat_flange_effective * Math.Pow(t.v, 3) / 12 +
                                        width_of_flat_flange_effective * t.v * Math.Pow(yc - t.v / 2, 2);
                        double I_walls = t.v * Math.Pow(w, 3) / 6 +
                                         2 * t.v * w * Math.Pow(yc - H.v / 2, 2) +
                                         l * Math.Pow(t.v, 3) / 12 +
                                         t.v * l * Math.Pow(yc - H.v + t.v / 2, 2);
                        double I_corners_outer = Math.PI * (rr * rr) *
                                                 (Math.Pow(yc - rr + cornerCentroid(rr), 2) +
                                                  Math.Pow(yc + rr - H.v - cornerCentroid(rr), 2)) / 2;
                        double I_corners_inner = Math.PI * rr_in * rr_in *
                                                 (Math.Pow(yc - rr + cornerCentroid(rr_in), 2) +
                                                  Math.Pow(yc + rr - H.v - cornerCentroid(rr_in), 2)) / 2;

                        double Ifc = I_flat + I_walls + I_corners_outer - I_corners_inner;
                        Mnxx = mFy * (2 * Ifc / H.v);
                    }
                    else
                    {
                        limitinside = mFy * Sx.v;
                        limitoutside = flangeLimit;
                        Mnxx = Math.Min(limitoutside, limitoutside - ((limitoutside - limitinside) * ((3.57 * t_df * root_FY_E) - 4))); //A4.8.4.3
                    }
                }
                //web in compression
                if (isWebCompactFlexure(w, t.v))
                {
                    return Math.Min(Mnxx, flangeLimit);
                }
                else
                {
                    limitoutside = flangeLimit;
                    limitinside = mFy * Sx.v;
                    return Math.Min(Mnxx, Math.Min(limitoutside, limitoutside - ((limitoutside - limitinside) * ((0.305 * (w / t.v) * root_FY_E) - 0.738))));    //A4.8.5.1
                }
            }
        }

        /// <summary>
        /// Beam Column Stress ratio
        /// </summary>
        /// <param name="Pu"></param>
        /// <param name="Mux"></param>
        /// <param name="Muy"></param>
        /// <param name="Lx"></param>
        /// <param name="Ly"></param>
        /// <param name="Ls"></param>
        /// <param name="tslot"></param>
        /// <returns></returns>
        public double designratio(double Pu, double Mux, double Muy, double Lx, double Ly, double Ls, double tslot)
        {
            // A negative Pu means tension. Its magnitude is used from here on.
            double desPn = Pu;

            double phiPn_flexBuckling;

            double t_dp = H.v - 2 * rr;
            if (Pu < 0)
            {
                phiPnt = new MyDouble(dphiPnt(Ls, tslot), Unit.N); //tension
                phiPn_flexBuckling = phiPnt.v;          //net-section tension capacity used in the interaction
                // Only the capacity matching the load sign is kept. The other is reset so stale
                // values from a previous call are not shown.
                phiPnc = new MyDouble(); //leave as zero
                desPn = -Pu; //convert to tension
            }
            else
            {
                //compression flexural buckling
                if ((t_dp / t.v) > 1.4 * root_EFY)
                {
                    phiPn_flexBuckling = 0.9 * Pn_flexBuckling_withSlenderElements(Lx, Ly, getQs(), getQa(Lx, Ly));
                }
                else
                {
                    phiPn_flexBuckling = 0.9 * Pn_flexBuckling_noSlenderElements(Lx, Ly);
                }
                phiPnc = new MyDouble(phiPn_flexBuckling, Unit.N);
                phiPnt = new MyDouble();
            }

            //flexure
            double M_xx = 0.9 * Mnxx;
            // Capacities are in N*mm. The 0.001 factor stores them as N*m for display only, and
            // the ratios below use N*mm, so Mux and Muy must be in N*mm.
            phiMnMajor = new MyDouble(M_xx * 0.001, Unit.Nm);
            double M_yy = 0.9 * Mnyy;
            phiMnMinor = new MyDouble(M_yy * 0.001, Unit.Nm);


            // This is the bilinear interaction for combined axial load and bending. Below 0.2 the
            // axial term is halved. Example: P/phiPn=0.1 with a moment ratio of 0.5 gives
            // 0.05+0.5=0.55.
            if ((desPn / phiPn_flexBuckling) < 0.2)
            {
                return desPn / phiPn_flexBuckling / 2 + ((Mux / M_xx) + Muy / M_yy);
            }
            else
            {
                // This is 8/9 written as a decimal. Example: 0.4 axial plus a 0.5 moment ratio
                // gives 0.4+0.444=0.844.
                return (desPn / phiPn_flexBuckling) + 0.8888888888888888 * (Mux / M_xx + Muy / M_yy);
            }

        }

        public bool isFlangeCompactFlexure(double be, double tf)
        {
            //A4.2
            if (be / tf < 1.12 * root_EFY)
            {
                return true;
            }
            return false;
        }

        public bool isFlangeSlenderFlexure(double be, double tf)
        {
            if (be / tf > 1.4 * root_EFY)
            {
                return true;
            }
            return false;
        }

        public bool isWebCompactFlexure(double h, double t)
        {
            if (h / t < 2.42 * root_EFY)
            {
                return true;
            }
            return false;
        }

        public bool isWebSlenderFlexure(double h, double t)
        {
            // This is not called anywhere in this class.
            if (h / t > 5.7 * root_EFY)
            {
                return true;
            }
            return false;
        }
    }
}
