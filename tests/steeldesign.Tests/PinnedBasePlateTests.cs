using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

namespace steeldesign.Tests
{
    /// <summary>Pinned base plates with 2 and 4 bolts, under a W310x97 (d 308, bf 305, tw 9.9, tf 15.4), f'c 28, Fy 345, A325 (Fu 620).</summary>
    public class PinnedBasePlateTests
    {
        static readonly string[] W2 = { "ed_w2bolt_Pu", "ed_w2bolt_Vu", "ed_w2bolt_Bp", "ed_w2bolt_Np", "ed_w2bolt_Bi", "ed_w2bolt_Ni", "ed_w2bolt_sg" };
        static readonly string[] W4 = { "w4_bolt_edt_pu", "w4_bolt_edt_vu", "w4_bolt_edt_bp", "w4_bolt_edt_np", "w4_bolt_edt_bi", "w4_bolt_edt_ni", "w4_bolt_edt_s", "w4_bolt_edt_sp" };

        /// <summary>The app with the section in its library, on the screen behind that launcher image, bolt 19.05 mm (3/4 in) picked.</summary>
        static App Open(string image)
        {
            var app = new App();
            app.Store(new Shape { country_code = "AISC", shape_name = "W310x97", shape_type = MyConstants.WIDE_FLANGE, unit = "mm",
                D = "308", Bt = "305", Bb = "305", Tt = "15.4", Tb = "15.4", Tw = "9.9", Rr = "15" });
            app.Phone.Tap(image);
            app.Phone.Pick(image == "bolt2_img" ? "spin_bolt_dia" : "w4_bolt_spn_bolt_dia", 1);
            return app;
        }

        /// <summary>Types the values into the fields, taps Design and gives the report.</summary>
        static string Design(App app, string[] ids, params string[] values)
        {
            for (int i = 0; i < values.Length && i < ids.Length; i++) app.Phone.Type(ids[i], values[i]);
            bool w2 = ids == W2;
            app.Phone.Tap(w2 ? "btnGo" : "w4_bolt_btn_show");
            return app.Text(w2 ? "txtview_41" : "txtReport").Replace("\r\n", "\n");
        }

        static string Ratio(string report) => report.Split('\n').Single(l => l.Contains("Design ratio")).Split(" = ")[1];

        /// <summary>Asserts that the sketch is drawn: white ground, and enough black ink for the outlines and figures.</summary>
        static void AssertSketch(App app, string id)
        {
            Assert.Contains(id + " ImageView: drawing 801x801", app.Phone.Screen());
            string png = Path.Combine(app.Dir, id + ".png");
            app.Phone.SavePng(id, png);
            using SKBitmap bm = SKBitmap.Decode(png);
            Assert.Equal(SKColors.White, bm.GetPixel(0, 0));
            Assert.True(bm.Pixels.Count(p => p.Alpha == 255 && p.Red < 128) > 3000);
        }

        [Fact]
        public void TwoBoltsDrawsReportsSavesAndRestores()
        {
            using App app = Open("bolt2_img");
            string r = Design(app, W2, "500", "50", "400", "500", "350", "400", "100");
            // Bp 400 < 350 + 2*50 so Bp = 450; A2 with the 50 mm pedestal margin: 450*500.
            // fp = 0.65*0.85*28*sqrt(225000/140000) = 19.612, ΦPp = 140000*fp; m = (400-0.95*308)/2, n = (350-0.8*305)/2;
            // X = 4*308*305/613^2 * 500/2745.65, λ = 2√X/(1+√(1-X)) = 0.4482, λn = λ*√(308*305)/4;
            // t = 53.7*√(2*500000/(0.9*345*140000)); bolts: Vu - 0.4*Pu < 0, so no shear.
            foreach (string f in new[] { "A1 = 140000 mm^2", "A2 = 225000 mm^2", "ΦPp = 2745.653 kN", "m = 53.7 mm", "n = 53 mm",
                                         "λn` = 34.34 mm", "for compression = 8.145 mm", "Bolt cross section area = 285.023 mm^2", "Design ratio = 0\n" })
                Assert.Contains(f, r);
            Assert.DoesNotContain("TENSION", r);
            Assert.Equal(app.Text("txtview_41"), app.ReportFile);
            AssertSketch(app, "baseplateplate_im");

            app.Phone.Type("ed_w2bolt_sg", "120");
            Assert.Equal("", app.Text("txtview_41") ?? "");
            app.Phone.Type("ed_w2bolt_Vu", "x");
            Assert.Equal("Check design input...", app.Phone.Toasts.Last());

            app.Phone.Pick("spin_bolt_dia", 3);
            app.Phone.Back();
            app.Phone.Tap("bolt2_img");
            Assert.Equal(new[] { "500", "x", "400", "500", "350", "400", "120" }, W2.Select(app.Text));
            Assert.Equal(3, app.Phone.Find<Android.Widget.Spinner>("spin_bolt_dia").SelectedItemPosition);
        }

        [Fact]
        public void FourBoltsTensionReportAndSketch()
        {
            using App app = Open("bolt4_img");
            string r = Design(app, W4, "-100", "50", "400", "500", "350", "400", "100", "150");
            // bfc1 = 305-9.9, s = (100-9.9)/2, y = √((295.1-19.05)/2*295.1), a_b = (308-2*15.4-150)/2 = 63.6 = y_c = y_d;
            // y >= sp/2: α = max(α_c, α_d, α_e) = α_c = (295.1²-19.05*295.1+2*63.6²+150*63.6)/(2*45.05*63.6) = 17.293;
            // t = √(100000/(0.9*345*17.295)); bolts: fv = 50000/(2*285.023), ft = 100000/(4*285.023).
            foreach (string f in new[] { "bfc1 = 295.1 mm", "s = 45.05 mm", "y = 201.82 mm", "a_b = 63.6 mm", "y_d = 63.6 mm",
                                         "α_c = 17.29", "α_e = 7.75", "α = 17.29", "for tension = 4.316 mm",
                                         "Fuv  = 87.712 MPa", "Fut = 87.712 MPa", "ΦFnt = 465 MPa", "Design ratio = 0.24 (shear), PASS" })
                Assert.Contains(f, r);
            Assert.Equal(app.Text("txtReport"), app.ReportFile);
            AssertSketch(app, "imageSketch");

            app.Phone.Back();
            app.Phone.Tap("bolt4_img");
            Assert.Equal(new[] { "-100", "50", "400", "500", "350", "400", "100", "150" }, W4.Select(app.Text));
            Assert.Equal(1, app.Phone.Find<Android.Widget.Spinner>("w4_bolt_spn_bolt_dia").SelectedItemPosition);
            Assert.Contains("a_b = 63.6 mm", app.Text("txtReport"));
        }

        [Fact]
        public void BoltRatioBranches()
        {
            using App app = Open("bolt2_img");
            // Ab = 285.023, 2 bolts, ΦFnv = 0.6*620 = 372, ΦFnt = 0.75*620 = 465.
            // Compression: friction takes 0.4*500 of the 300 kN shear: fv = 100000/570.046 = 175.42, ratio bare.
            Assert.Equal("0.47", Ratio(Design(app, W2, "500", "300", "400", "500", "350", "400", "100")));
            // Shear the other way: friction takes the same 200 kN off its magnitude.
            Assert.Equal("0.47", Ratio(Design(app, W2, "500", "-300")));
            // Tension 10, shear 100: fv = 175.42, Ft = 1.3*465 - 175.42/372*465 = 385.22, ft = 17.54.
            Assert.Equal("0.47 (shear), PASS", Ratio(Design(app, W2, "-10", "100")));
            // Tension 500: ft = 877.12 against 465.
            Assert.Equal("1.89 (tension), FAIL", Ratio(Design(app, W2, "-500", "0")));
            // Shear 300: fv/Fv = 1.41 > 1.3, nothing is left for tension.
            Assert.Equal("∞, FAIL", Ratio(Design(app, W2, "-10", "300")));
        }

        [Fact]
        public void BearingIsCappedAtTwiceTheSquareRoot()
        {
            using App app = Open("bolt2_img");
            // A pedestal margin of 200 gives √(750*800/140000) = 2.07 > 2: fp = 0.65*1.7*28 = 30.94, ΦPp = 140000*30.94.
            Assert.Contains("ΦPp = 4331.6 kN", Design(app, W2, "500", "0", "750", "800", "350", "400", "100"));
        }

        [Fact]
        public void PlateAndBoltSizesAreClamped()
        {
            using (App app = Open("bolt2_img"))
            {
                // All zero: Ni = d+2tf = 338.8, sg = 2*(19.05+12.7)+tw = 73.4, Bi = bf+2tf = 335.8, Bp = Bi+100, Np = Ni+100.
                string r = Design(app, W2, "1", "0", "0", "0", "0", "0", "0");
                Assert.Contains("A1 = 113769.04 mm^2", r);
                Assert.Contains("A2 = 191229.04 mm^2", r);
                Assert.Contains("m = 23.1 mm", r);
                Assert.Contains("n = 45.9 mm", r);
                Assert.Contains("s = 31.75 mm", Design(app, W2, "-1"));
                // Too large: Ni and Bi at most 2d = 616; the gauge at most bf + 1 in.
                r = Design(app, W2, "1", "0", "0", "0", "1000", "1000", "500");
                Assert.Contains("A1 = 379456 mm^2", r);
                Assert.Contains("m = 161.7 mm", r);
                Assert.Contains("s = 160.25 mm", Design(app, W2, "-1"));
                // A wide gauge widens the plate to sg + 2*1.75*db: 300 + 66.675.
                Assert.Contains("n = 61.338 mm", Design(app, W2, "1", "0", "0", "0", "0", "0", "300"));
            }
            using App w4 = Open("bolt4_img");
            // sp 0 becomes d - 2tf - 2*pitch, so a_b is one pitch: 19.05 + 12.7; above 25.4 mm the pitch is db + 19.05.
            Assert.Contains("a_b = 31.75 mm", Design(w4, W4, "-1", "0", "0", "0", "0", "0", "0", "0"));
            w4.Phone.Pick("w4_bolt_spn_bolt_dia", 4);
            Assert.Contains("a_b = 47.625 mm", Design(w4, W4));
        }

        [Fact]
        public void CompressionOrTensionReportFollowsTheSignOfPu()
        {
            foreach (var (image, ids) in new[] { ("bolt2_img", W2), ("bolt4_img", W4) })
            {
                using App app = Open(image);
                string r = Design(app, ids, "0", "0", "400", "500", "350", "400", "100", "150");
                Assert.Contains("IN TENSION", r);
                Assert.DoesNotContain("COMPRESSION", r);
                Assert.Contains("(tension), PASS", r);
                r = Design(app, ids, "0.001");
                Assert.StartsWith("DESIGN OF PLATE IN COMPRESSION", r);
                Assert.DoesNotContain("TENSION", r);
            }
        }
    }
}
