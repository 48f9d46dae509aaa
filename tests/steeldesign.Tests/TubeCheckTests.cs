using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace steeldesign.Tests
{
    /// <summary>
    /// Rectangular and round tube checks, through MainActivity with sections put in the library file.
    /// Hand figures: E = 200000 MPa, default Fy = 345 MPa, Fu = 450 MPa; design wall t = 0.93 tnom;
    /// RHS corners: outside radius 2t, inside t. Compression: Fcr = 0.658^(Fy/Fe) Fy, phi = 0.9.
    /// </summary>
    public class TubeCheckTests
    {
        const string Rhs = "rhs_img", Chs = "chs_img", RhsGo = "SubmitDesign", ChsGo = "btnDesignCalc_CHSDesignFrag";
        const string RhsReport = "show_section", ChsReport = "tvCompDesignDetailResult_CHSDesignFrag";

        /// <summary>Puts rows "name,shape_type,D,B,t" (mm) in the library, then opens the screen.</summary>
        static App Open(string screen, params string[] rows)
        {
            var app = new App();
            foreach (string[] c in System.Array.ConvertAll(rows, r => r.Split(',')))
                app.Store(new Shape { country_code = "AISC", shape_name = c[0], shape_type = c[1], unit = "mm", D = c[2], Bt = c[3], Bb = c[3], Tw = c[4], Tt = c[4], Tb = c[4] });
            app.Phone.Tap(screen);
            return app;
        }

        /// <summary>Types id/text pairs, taps the design button and returns the shown ratio.</summary>
        static string Design(App app, string button, string ratioId, params string[] input)
        {
            for (int i = 0; i < input.Length; i += 2) app.Phone.Type(input[i], input[i + 1]);
            app.Phone.Tap(button);
            return app.Text(ratioId);
        }

        static double Figure(App app, string reportId, string label) =>
            double.Parse(Regex.Match(app.Text(reportId), Regex.Escape(label) + @"\s*=\s*(-?[\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);


        static bool Shown(App app, string id) => app.Phone.Screen().Contains("\n" + id + " ");

        [Fact]
        public void RectangularTubeRatioMatchesHandCheckWithBothLengthsAndInputsComeBack()
        {
            // 200x100x6: t = 5.58, rr = 11.16; Ag = 2t(B-2rr) + 2t(H-2rr) + pi(rr^2 - t^2) = 3143.3 mm2;
            // Ix = 16.024e6, Iy = 5.437e6 mm4 -> rx = 71.40, ry = 41.59 mm. Walls (200-2rr)/t = 31.8 < 1.4 sqrt(E/Fy) = 33.7.
            // KL/r = max(2000/41.59, 3000/71.40) = 48.09 (minor axis Ly governs; Lx for both would give 72.1);
            // Fe = pi^2 E / 48.09^2 = 853.6 MPa; Fcr = 291.3 MPa; phiPn = 0.9*291.3*3143.3 = 824.1 kN;
            // Pu/phiPn = 500/824.1 = 0.607 (>= 0.2, so not halved).
            using var app = Open(Rhs, "HSS200x100x6,RECTANG_TUBE,200,100,6");
            Assert.Equal("0.61 <1.0, pass", Design(app, RhsGo, "show_ratio", "results_pu", "500", "results_lbxx", "3", "results_lbyy", "2"));
            Assert.Equal(824.101, Figure(app, RhsReport, "ΦPnc"), 2);
            Assert.Equal(app.Text(RhsReport), app.ReportFile);
            app.Phone.Back();
            app.Phone.Tap(Rhs);
            Assert.Equal(new[] { "500", "3", "2" }, new[] { app.Text("results_pu"), app.Text("results_lbxx"), app.Text("results_lbyy") });
        }

        [Fact]
        public void RoundTubeRatioMatchesHandCheckAndInputsComeBack()
        {
            // 100x5: t = 4.65; A = pi/4 (100^2 - 90.7^2) = 1392.9 mm2; I = pi/64 (100^4 - 90.7^4) = 1.5867e6 mm4;
            // r = 33.75 mm; KL/r = 3000/33.75 = 88.89; Fe = 249.8 MPa; Fcr = 0.658^(345/249.8)*345 = 193.6 MPa;
            // phiPn = 0.9*193.6*1392.9 = 242.65 kN. D/t = 21.5 < 0.07E/Fy = 40.6, compact:
            // Z = (100^3 - 90.7^3)/6 = 42310 mm3, phiMn = 0.9*345*42310 = 13.137 kNm.
            // 100/242.65 = 0.412 >= 0.2: ratio = 0.412 + 8/9 * 3/13.137 = 0.615.
            using var app = Open(Chs, "P100x5,CIRC_TUBE,100,100,5");
            Assert.Equal("0.615 <1.0, pass", Design(app, ChsGo, "tvDesignResult_CHSDesignFrag",
                "edPu_CHSDesignFrag", "100", "edMuxx_CHSDesignFrag", "3", "edLb_CHSDesignFrag", "3"));
            Assert.Equal(242.650, Figure(app, ChsReport, "ΦPnc"), 2);
            Assert.Equal(app.Text(ChsReport), app.ReportFile);
            app.Phone.Back();
            app.Phone.Tap(Chs);
            Assert.Equal(new[] { "100", "3", "3" }, new[] { app.Text("edPu_CHSDesignFrag"), app.Text("edMuxx_CHSDesignFrag"), app.Text("edLb_CHSDesignFrag") });
        }

        [Fact]
        public void TensionShowsSlotInputsAndTheNetSectionLosesBothSlots()
        {
            // RHS 200x100x6 (Ag = 3143.3, t = 5.58), Ls = 150, slot 10 mm: x = (B^2 + 2BH)/(4(B+H)) = 41.67,
            // U = 1 - 41.67/150 = 0.7222; An = Ag - 2*10*t = 3031.7; phiPnt = 0.75*450*0.7222*3031.7 = 738.97 kN.
            // The interaction takes this net value (the gross 975.99 kN would give 0.05): 100/738.97/2 = 0.07.
            using var app = Open(Rhs, "HSS200x100x6,RECTANG_TUBE,200,100,6");
            app.Phone.Type("results_pu", "100");
            Assert.False(Shown(app, "results_slotlength"));
            Assert.Equal("0.07 <1.0, pass", Design(app, RhsGo, "show_ratio", "results_pu", "-100", "results_slotlength", "150", "results_tslot", "10"));
            Assert.True(Shown(app, "results_slotlength") && Shown(app, "results_tslot"));
            Assert.Equal(738.970, Figure(app, RhsReport, "ΦPnt"), 2);
            // Ls = 0 <= x leaves no net section, so the member fails.
            Assert.EndsWith(">1.0, fail", Design(app, RhsGo, "show_ratio", "results_slotlength", "0"));

            // CHS 100x5 (A = 1392.9, t = 4.65), Ls = 120 < 1.3D: U = 1 - (100/pi)/120 = 0.7347;
            // An = A - 2*10*t = 1299.9; phiPnt = 0.75*450*0.7347*1299.9 = 322.35 kN (not the gross 432.50 kN): 100/322.35 = 0.31.
            using var chs = Open(Chs, "P100x5,CIRC_TUBE,100,100,5");
            Assert.False(Shown(chs, "edLs_CHSDesignFrag"));
            Assert.Equal("0.31 <1.0, pass", Design(chs, ChsGo, "tvDesignResult_CHSDesignFrag",
                "edPu_CHSDesignFrag", "-100", "edLs_CHSDesignFrag", "120", "edTslot_CHSDesignFrag", "10"));
            Assert.Contains("\ntvLs_CHSDesignFrag TextView: Connection length L", chs.Phone.Screen());
            Assert.Equal(322.346, Figure(chs, ChsReport, "ΦPnt"), 2);
        }

        [Fact]
        public void SlenderAndNoncompactWallsReduceTheCapacities()
        {
            // RHS 250x150x4, KL = 0 so Fcr = Q Fy: t = 3.72, rr = 7.44, Ag = 2885.0 mm2; flats b = 135.12 (b/t = 36.3)
            // and h = 235.12 (63.2), both > 33.7, slender. At f = Fy: be = 1.92 t sqrt(E/Fy)(1 - 0.38/(b/t) sqrt(E/Fy))
            // = 128.65 and 147.07; Ae = Ag - 2(135.12-128.65)t - 2(235.12-147.07)t = 2181.8; phiPn = 0.9*345*Ae = 677.46 kN.
            // Bending, Se = 2 Ie / depth, Ie = I - dA d^2 - (strip own I) - Ae' s^2 with the lost strip dA at d = depth/2 - t/2:
            // x: Ix = 25.221e6, dA = 24.06 -> Ie = 24.853e6, phiMn = 0.9*345*2Ie/250 = 61.73 kNm (web h/t = 63.2, F7-5: 74.5, not governing);
            // y: Iy = 11.551e6, dA = 327.5 -> Ie = 9.574e6, phiMn = 0.9*345*2Ie/150 = 39.64 kNm.
            // 100/677.46 = 0.148 < 0.2: ratio = 0.074 + 10/61.73 + 5/39.64 = 0.36.
            using var app = Open(Rhs, "HSS250x150x4,RECTANG_TUBE,250,150,4");
            Assert.Equal("0.36 <1.0, pass", Design(app, RhsGo, "show_ratio", "results_pu", "100", "results_muxx", "10", "results_muyy", "5"));
            Assert.Equal(677.458, Figure(app, RhsReport, "ΦPnc"), 2);
            Assert.Equal(61.734, Figure(app, RhsReport, "Major ΦMnxx"), 2);
            Assert.Equal(39.638, Figure(app, RhsReport, "Minor ΦMnyy"), 2);

            // CHS 200x3, KL = 0: t = 2.79, D/t = 71.68 > 0.11E/Fy = 63.8, slender: Q = 0.038E/(Fy D/t) + 2/3 = 0.9740;
            // A = 1728.6 mm2, phiPn = 0.9*0.974*345*1728.6 = 522.75 kN. 40.6 < D/t < 0.31E/Fy = 179.7, noncompact:
            // S = 84050 mm3, phiMn = 0.9 (0.021E/(D/t) + Fy) S = 30.53 kNm. 300/522.75 = 0.574 + 8/9*20/30.53 = 1.156, fail.
            using var chs = Open(Chs, "P200x3,CIRC_TUBE,200,200,3");
            Assert.Equal("1.156 >1.0, fail", Design(chs, ChsGo, "tvDesignResult_CHSDesignFrag", "edPu_CHSDesignFrag", "300", "edMuxx_CHSDesignFrag", "20"));
            Assert.Equal(522.746, Figure(chs, ChsReport, "ΦPnc"), 2);
            Assert.Equal(30.530, Figure(chs, ChsReport, "ΦMn"), 2);
        }

        [Fact]
        public void ResultsFollowUnitsFyAndFu()
        {
            // Imperial, Fy = 50 ksi = 344.74 MPa, Fu = 58 ksi = 399.90 MPa; CHS 100x5 (A = 1392.9 mm2, r = 33.75, Z = 42310).
            // KL = 10 ft = 3048 mm: KL/r = 90.31, Fe = 242.0 MPa, Fcr = 189.9 MPa, phiPn = 238.09 kN = 53.53 kip;
            // phiMn = 0.9*344.74*42310 = 13.127 kNm = 9.682 kip-ft; 20/53.53 + 8/9 * 3/9.682 = 0.649.
            // Tension -20 kip, no moment, Ls = 6 in >= 1.3D so U = 1: An = A - 2*0.5*t = 1274.8 mm2;
            // 0.75*399.90*1274.8 = 382.34 kN = 85.96 kip < 0.9*344.74*1392.9 = 432.17 kN; 20/85.96 = 0.233.
            using var app = Open(Chs, "P100x5,CIRC_TUBE,100,100,5");
            app.Phone.Menu("menu_settings");
            app.Phone.Pick("unit_key", 1);
            app.Phone.Type("setting_steel_Fy", "50");
            app.Phone.Type("setting_steel_Fu", "58");
            app.Phone.Back();
            Assert.Equal("0.649 <1.0, pass", Design(app, ChsGo, "tvDesignResult_CHSDesignFrag",
                "edPu_CHSDesignFrag", "20", "edMuxx_CHSDesignFrag", "3", "edLb_CHSDesignFrag", "10"));
            Assert.Contains("ΦPnc = 53.526 kip", app.Text(ChsReport));
            Assert.Equal("0.233 <1.0, pass", Design(app, ChsGo, "tvDesignResult_CHSDesignFrag",
                "edPu_CHSDesignFrag", "-20", "edMuxx_CHSDesignFrag", "0", "edLs_CHSDesignFrag", "6", "edTslot_CHSDesignFrag", "0.5"));
        }

        [Fact]
        public void NonNumericInputGivesTheToastAndNoResult()
        {
            using var app = Open(Rhs, "HSS200x100x6,RECTANG_TUBE,200,100,6");
            Assert.Equal("", Design(app, RhsGo, "show_ratio", "results_pu", "100", "results_lbyy", "two") ?? "");
            Assert.Equal("Check design input...", app.Phone.Toasts[^1]);
            Assert.False(File.Exists(Path.Combine(app.Dir, "files", "report.txt")));

            // In tension the slot inputs are read too.
            using var chs = Open(Chs, "P100x5,CIRC_TUBE,100,100,5");
            Assert.Equal("", Design(chs, ChsGo, "tvDesignResult_CHSDesignFrag", "edPu_CHSDesignFrag", "-100", "edLs_CHSDesignFrag", "120", "edTslot_CHSDesignFrag", "x") ?? "");
            Assert.Equal("Check design input...", chs.Phone.Toasts[^1]);
            Assert.False(File.Exists(Path.Combine(chs.Dir, "files", "report.txt")));
        }
    }
}
