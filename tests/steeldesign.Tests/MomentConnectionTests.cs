using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SkiaSharp;
using Xunit;

namespace steeldesign.Tests
{
    /// <summary>
    /// The fixed base plate (4 bolts) and the beam end-plate 4E screens, driven through MainActivity
    /// with the default settings (SI, Fy 345 MPa, f'c 28 MPa, A325 bolts: Fu 620 MPa) and a W300
    /// section: d 300, bf 300, tw 10, tf 15 mm. Bolt 7/8 in is 22.225 mm: edge 1.75 db, minimum
    /// pitch db + 12.7.
    /// </summary>
    public class MomentConnectionTests
    {
        const double d = 300, bf = 300, tf = 15, Fy = 345, Ft = 620, db = 22.225, pitch = db + 12.7, edge = 1.75 * db;
        const string Ext = "edMubp edPu edVu edBp edNp edBi edNi edSg edSp", E4 = "et_muep et_sg et_pfo et_pfi";

        static App Open(string img)
        {
            var app = new App();
            // The library holds W300 and, sorted before it, W100.
            foreach (string[] c in new[] { new[] { "W300", "300", "300", "10", "15" }, new[] { "W100", "100", "100", "6", "8" } })
                app.Store(new Shape { country_code = "AISC", shape_name = c[0], shape_type = MyConstants.WIDE_FLANGE, unit = "mm",
                    D = c[1], Bt = c[2], Bb = c[2], Tw = c[3], Tt = c[4], Tb = c[4], Rr = "15" });
            app.Phone.Tap(img);
            app.Phone.Pick(img == "bolt8_img" ? "spinner_ColSection" : "spinnerBeam", 1); // W300
            app.Phone.Pick("spinner_bolt_dia", 2);                                         // 7/8 in
            return app;
        }

        static void Enter(App app, string ids, string values)
        {
            string[] v = values.Split(' ');
            foreach (var (id, i) in ids.Split(' ').Select((id, i) => (id, i))) app.Phone.Type(id, v[i]);
        }

        static double Num(string report, string label, int n = 0)
        {
            var m = Regex.Matches(report, Regex.Escape(label) + @" = (-?[\d.]+)");
            Assert.True(m.Count > n, label + " missing in:\n" + report);
            return double.Parse(m[n].Groups[1].Value, CultureInfo.InvariantCulture);
        }

        static void Near(double expected, double actual, double tol = 0.002) => Assert.InRange(actual, expected - tol, expected + tol);

        /// <summary>The sketch as PNG bytes; it must hold more than one colour.</summary>
        static byte[] Sketch(App app, string id)
        {
            string file = Path.Combine(app.Dir, "sketch.png");
            app.Phone.SavePng(id, file);
            using (SKBitmap bm = SKBitmap.Decode(file)) Assert.True(bm.Pixels.Distinct().Count() > 1, "blank sketch");
            return File.ReadAllBytes(file);
        }


        /// <summary>DG4 4E by hand: (thick plate t, required bolt db, yield-line Yp) with h1 = d - tf - pfi.</summary>
        static (double t, double db, double Yp) Hand4E(double Mu, double g, double pfo, double pfi, double bp)
        {
            double s = 0.5 * Math.Sqrt(g * bf);
            pfi = Math.Min(pfi, s);
            double h1 = d - tf - pfi, h0 = d + pfo, sum = h0 + h1 - tf;
            double Yp = bp / 2 * (h1 * (1 / pfi + 1 / s) + h0 / pfo - 0.5) + 2 * h1 * (pfi + s) / g;
            return (Math.Sqrt(1.11 * Mu / (0.9 * Fy * Yp)), Math.Sqrt(2 * Mu / (Math.PI * 0.75 * Ft * sum)), Yp);
        }

        [Fact]
        public void FixedBasePlateLargeMomentReportSketchEditAndReturn()
        {
            using var app = Open("bolt8_img");
            Enter(app, Ext, "100 500 50 600 600 400 400 200 300");
            app.Phone.Tap("btn_report");
            string r = app.Text("tvreport");
            // DG1 large moment: sp raised to d + 2 pitch, N to sp + 2 edges; Y < m.
            double sp = d + 2 * pitch, N = sp + 2 * edge, B = 400, P = 500e3, e = 100e6 / P, f = sp / 2;
            double ed = Math.Min((600 - N) / 2, (600 - B) / 2), A1 = B * N, A2 = (B + 2 * ed) * (N + 2 * ed);
            double fp = 0.65 * 0.85 * 28 * Math.Sqrt(A2 / A1), q = fp * B, m = (N - 0.95 * d) / 2;
            double Y = f + N / 2 - Math.Sqrt(Math.Pow(f + N / 2, 2) - 2 * P * (e + f) / q), T = q * Y - P;
            Near(N, Num(r, "Base plate dimension, Ni"));
            Near(A2, Num(r, "A2"), 1);
            Near(Y, Num(r, "Bearing length, Y"));
            Near(2.11 * Math.Sqrt(fp * Y * (m - Y / 2) / Fy), Num(r, "Minimum base plate thickness, t"));
            Near(-T / 1000, Num(r, "Bolt row tension, Tu"));
            Assert.Contains(Util.r2str(T / 2 / (Math.PI * db * db / 4) / (0.75 * Ft), 2) + " (tension), PASS", r);
            Assert.Equal(r, app.ReportFile);
            byte[] before = Sketch(app, "imageViewColSketchum");

            app.Phone.Type("edSg", "250");
            Assert.Equal("", app.Text("tvreport") ?? "");
            Assert.NotEqual(before, Sketch(app, "imageViewColSketchum"));

            app.Phone.Back();
            app.Phone.Tap("bolt8_img");
            Assert.Equal("250", app.Text("edSg"));
            Assert.Equal("100", app.Text("edMubp"));
            Assert.Equal(1, app.Phone.Find<Android.Widget.Spinner>("spinner_ColSection").SelectedItemPosition);
            Assert.Equal(2, app.Phone.Find<Android.Widget.Spinner>("spinner_bolt_dia").SelectedItemPosition);
            app.Phone.Type("edPu", "5O0");
            Assert.Equal("Check design input...", app.Phone.Toasts.Last());
        }

        [Fact]
        public void FixedBasePlateCompressionReportsHaveNoBoltTension()
        {
            using var app = Open("bolt8_img");
            double N = d + 2 * pitch + 2 * edge, B = 400, P = 500e3;
            // Concentric: bearing on the footprint d x bf (sqrt(A2/A1) = 1.5), DG1 lambda*n'.
            Enter(app, Ext, "0 500 50 600 600 400 400 200 300");
            app.Phone.Tap("btn_report");
            string r = app.Text("tvreport");
            double Ap = d * bf, e0 = Math.Min(600 - d, 600 - bf) / 2, Pa = 0.65 * Ap * Math.Min(1.7 * 28, 0.85 * 28 * Math.Min(2, Math.Sqrt((bf + e0) * (d + e0) / Ap)));
            double x = 4 * P / Pa * d * bf / Math.Pow(d + bf, 2), ln = Math.Min(1, 2 * Math.Sqrt(x) / (1 + Math.Sqrt(1 - x))) * Math.Sqrt(d * bf) / 4;
            Near(ln, Num(r, "Yield line distance, λn"));
            Near(ln * Math.Sqrt(2 * P / 0.9 / Fy / bf / d), Num(r, "Minimum base plate thickness, t"));
            Assert.Contains("DESIGN OF ANCHOR BOLT", r);
            Assert.DoesNotContain("Bolt row tension", r);
            // Small moment: uniform bearing over Y = N - 2e, no anchor bolt design.
            Enter(app, "edMubp", "10");
            app.Phone.Tap("btn_report");
            r = app.Text("tvreport");
            double Y = N - 2 * 10e6 / P, m = (N - 0.95 * d) / 2;
            Near(Y, Num(r, "Bearing length, Y"));
            Near(1.5 * m * Math.Sqrt(P / B / Y / Fy), Num(r, "Minimum base plate thickness, t"));
            Assert.DoesNotContain("ANCHOR BOLT", r);
            // No real bearing length: the plate is too small.
            Enter(app, "edMubp edPu", "5000 20000");
            app.Phone.Tap("btn_report");
            Assert.Contains("Increase baseplate dimension", app.Text("tvreport"));
        }

        [Fact]
        public void FixedBasePlateSizesFollowTheClamps()
        {
            using var app = Open("bolt8_img");
            // All zero but a wide gauge: sp = d + 2 pitch, N = sp + 2 edges, sg = bf + 1 in,
            // B = sg + 2 edges (over bf + 2tf), Bp and Np = plate + 2 x 50 mm.
            Enter(app, Ext, "0 0 0 0 0 0 0 1000 0");
            app.Phone.Tap("btn_report");
            string r = app.Text("tvreport");
            double N = d + 2 * pitch + 2 * edge, B = bf + 25.4 + 2 * edge;
            Near(B, Num(r, "Base plate dimension, Bi"));
            Near(N, Num(r, "Base plate dimension, Ni"));
            Near((B + 100) * (N + 100), Num(r, "A2"), 1);
            // Too large: sp and B capped at 2d, N over 1.4 sp set to 1.4 sp + 2 edges.
            Enter(app, Ext, "0 0 0 0 0 1000 2000 0 1000");
            app.Phone.Tap("btn_report");
            r = app.Text("tvreport");
            Near(2 * d, Num(r, "Base plate dimension, Bi"));
            Near(1.4 * 2 * d + 2 * edge, Num(r, "Base plate dimension, Ni"));
            // Below that cap N stays as typed.
            Enter(app, "edNi", "900");
            app.Phone.Tap("btn_report");
            Near(900, Num(app.Text("tvreport"), "Base plate dimension, Ni"));
        }

        [Fact]
        public void EndPlate4EReportSketchEditAndReturn()
        {
            using var app = Open("beamMoment4E_img");
            Enter(app, E4, "150 140 50 50");
            app.Phone.Tap("btnDesign");
            string r = app.Text("tv_muep8");
            var h = Hand4E(150e6, 140, 50, 50, bf);
            Near(h.t, Num(r, "Required end-plate thickness"));
            Near(h.db, Num(r, "Required bolt diameter"));
            Near(edge, Num(r, "Bolt edge distance"));
            Assert.StartsWith("EXTENDED END-PLATE MOMENT CONNECTION, 4 BOLTS (4E)\n(ref: AISC Steel Design Guide 4)\n\n", r);
            Assert.Equal(r, app.ReportFile);
            byte[] before = Sketch(app, "iv_beam8e");

            app.Phone.Type("et_pfo", "60");
            Assert.Equal("", app.Text("tv_muep8") ?? "");
            Assert.NotEqual(before, Sketch(app, "iv_beam8e"));

            app.Phone.Back();
            app.Phone.Tap("beamMoment4E_img");
            Assert.Equal("60", app.Text("et_pfo"));
            Assert.Equal("150", app.Text("et_muep"));
            Assert.Equal(1, app.Phone.Find<Android.Widget.Spinner>("spinnerBeam").SelectedItemPosition);
            Assert.Equal(2, app.Phone.Find<Android.Widget.Spinner>("spinner_bolt_dia").SelectedItemPosition);
            app.Phone.Type("et_sg", "1,4");
            Assert.Equal("Check design input...", app.Phone.Toasts.Last());
        }

        [Fact]
        public void EndPlate4EThinAndThickBranchesAndWarnings()
        {
            using var app = Open("beamMoment4E_img");
            const string tooThin = "too thin for the bolt", lessDb = "chosen bolt diameter is less", beam = "beam moment capacity";
            // 22.225 mm over the 19 mm needed: thick plate clean; the thin plate cannot be made to work.
            Enter(app, E4, "150 140 50 50");
            app.Phone.Tap("btnDesign");
            string[] parts = app.Text("tv_muep8").Split("THIN PLATE");
            Assert.DoesNotContain(lessDb, parts[0]);
            Assert.Contains(tooThin, parts[1]);
            Assert.Contains(lessDb, parts[1]);
            Assert.Equal(0, Num(parts[1], "Required end-plate thickness"));
            // 5/8 in (15.875 mm) is below the thick-plate bolt too.
            app.Phone.Pick("spinner_bolt_dia", 0);
            Assert.Contains(lessDb, app.Text("tv_muep8").Split("THIN PLATE")[0]);
            // Wider bolt spacing: the thin plate works, t = sqrt(Mu / (0.9 Fy Yp)), no warnings with 1-1/4 in.
            app.Phone.Pick("spinner_bolt_dia", 5);
            Enter(app, E4, "100 140 100 100");
            app.Phone.Tap("btnDesign");
            string r = app.Text("tv_muep8");
            Assert.DoesNotContain("Warning", r);
            Near(Math.Sqrt(100e6 / (0.9 * Fy * Hand4E(100e6, 140, 100, 100, bf).Yp)), Num(r, "Required end-plate thickness", 1));
            // Beyond the beam's own capacity: zero sizes and the warning in both parts.
            Enter(app, "et_muep", "500");
            app.Phone.Tap("btnDesign");
            r = app.Text("tv_muep8");
            Assert.Equal(2, Regex.Matches(r, beam).Count);
            Assert.Equal(0, Num(r, "Required end-plate thickness"));
        }

        [Fact]
        public void EndPlate4ESizesFollowTheClamps()
        {
            using var app = Open("beamMoment4E_img");
            // pfo raised to the minimum pitch, pfi capped at d/2, g capped at bf + 1 in, the plate
            // widened to g + 2 edges (used up to bf + 1 in).
            Enter(app, E4, "100 1000 0 1000");
            app.Phone.Tap("btnDesign");
            string r = app.Text("tv_muep8");
            Near(pitch, Num(r, "Bolt distance outside the flange pfo"));
            Near(d / 2, Num(r, "Bolt distance inside the flange pfi"));
            Near(Hand4E(100e6, bf + 25.4, pitch, d / 2, bf + 25.4).t, Num(r, "Required end-plate thickness"));
            // A gauge leaving under one edge distance outside it: the plate becomes g + 2 edges.
            Enter(app, "et_sg", "240");
            app.Phone.Tap("btnDesign");
            Near(Hand4E(100e6, 240, pitch, d / 2, 240 + 2 * edge).t, Num(app.Text("tv_muep8"), "Required end-plate thickness"));
        }
    }
}
