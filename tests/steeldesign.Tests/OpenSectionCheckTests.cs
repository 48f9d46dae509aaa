using System;
using System.Globalization;
using System.IO;
using Xunit;

namespace steeldesign.Tests
{
    /// <summary>Member checks: I-beam, channel and single angle, through MainActivity.
    /// Hand checks use E = 200000 MPa, Fy = 345 MPa, Fu = 450 MPa (the defaults) unless set.</summary>
    public class OpenSectionCheckTests
    {
        // rows: name,shape_type,unit,D,Bt,Tt,Tw,Rr (Bb = Bt, Tb = Tt), stored in the AISC library
        static App Start(string screen, params string[] rows)
        {
            var app = new App();
            foreach (string row in rows)
            {
                string[] c = row.Split(',');
                app.Store(new Shape { country_code = "AISC", shape_name = c[0], shape_type = c[1], unit = c[2],
                    D = c[3], Bt = c[4], Bb = c[4], Tt = c[5], Tb = c[5], Tw = c[6], Rr = c[7] });
            }
            app.Phone.Tap(screen);
            return app;
        }

        static void Run(App app, string button, params string[] idText)
        {
            for (int i = 0; i < idText.Length; i += 2) app.Phone.Type(idText[i], idText[i + 1]);
            app.Phone.Tap(button);
        }

        static double Ratio(App app, string id) => double.Parse(app.Text(id).Split(' ')[0], CultureInfo.InvariantCulture);

        static void Settings(App app, params string[] keyText)
        {
            app.Phone.Menu("menu_settings");
            for (int i = 0; i < keyText.Length; i += 2)
                if (keyText[i] == "unit_key") app.Phone.Pick("unit_key", int.Parse(keyText[i + 1]));
                else app.Phone.Type(keyText[i], keyText[i + 1]);
            app.Phone.Back();
        }

        const string W200 = "W200,WIDE_FLANGE,mm,200,200,12,8,10";
        const string C200 = "C200,CHANNEL,mm,200,75,10,6,0";
        const string L100x75 = "L100x75,ANGLE_UNEQUAL,mm,100,75,10,10,0";

        [Fact]
        public void IBeamAxialRatioMatchesHandCheckAndIsSaved()
        {
            // A = 2*200*12 + 8*176 + 4*(1-pi/4)*10^2 = 6293.84 mm2; Iy = 2*12*200^3/12 + 176*8^3/12
            // = 16007509 mm4; ry = 50.432 mm; KL/r = 3000/50.432 = 59.486; Fe = pi^2*E/59.486^2 =
            // 557.82 MPa (torsional Fe ~834 MPa is higher); Fcr = 0.658^(345/557.82)*345 = 266.32 MPa;
            // phiPn = 0.9*266.32*6293.84 = 1508.5 kN; Pu/phiPn = 1000/1508.5 = 0.663 (>= 0.2, H1-1a).
            using var app = Start("iBeams_img", W200);
            Run(app, "btndesign", "edPu", "1000", "edLx", "3", "edLy", "3", "edLbxx", "3", "edCb", "1");
            Assert.Equal("0.663 <1.0, pass", app.Text("txtreport"));
            Assert.Equal(app.Text("txtreport2"), app.ReportFile);
            Assert.Contains("ΦPnc = 1508.5", app.ReportFile);
            app.Phone.Back();
            app.Phone.Tap("iBeams_img");
            Assert.Equal("1000", app.Text("edPu"));
            app.Phone.Tap("btndesign");
            Assert.Equal("0.663 <1.0, pass", app.Text("txtreport"));
        }

        [Fact]
        public void ChannelAxialRatioMatchesHandCheckAndIsSaved()
        {
            // A = 2*75*10 + 6*180 = 2580 mm2; centroid from web back e = (1500*37.5 + 1080*3)/2580 =
            // 23.058 mm; Iy = 2*10*75^3/12 + 1500*14.442^2 + 180*6^3/12 + 1080*20.058^2 = 1453731 mm4;
            // ry = 23.737 mm; KL/r = 3000/23.737 = 126.39 > 4.71*sqrt(E/Fy) = 113.4 (torsional Fe ~307 MPa
            // is higher): Fcr = 0.877*pi^2*E/126.39^2 = 0.877*123.58 = 108.38 MPa (E3-3);
            // phiPn = 0.9*108.38*2580 = 251.65 kN; 100/251.65 = 0.397.
            using var app = Start("channels_img", C200);
            Run(app, "btnDesign", "edPu", "100", "edLx", "3", "edLy", "3", "edLbxx", "3", "edCb", "1");
            Assert.Equal("0.397 <1.0, pass", app.Text("designRatio"));
            Assert.Equal(app.Text("passFailText"), app.ReportFile);
            app.Phone.Back();
            app.Phone.Tap("channels_img");
            Assert.Equal("100", app.Text("edPu"));
            Assert.Equal("3", app.Text("edLx"));
        }

        [Fact]
        public void AngleCompressionRatioMatchesHandCheckAndIsSaved()
        {
            // A = (75+100-10)*10 = 1650 mm2; x = (650*42.5 + 1000*5)/1650 = 19.773 mm; Ix = 10*65^3/12
            // + 650*22.727^2 + 100*10^3/12 + 1000*14.773^2 = 791165 mm4; rx = 21.897 mm; L/rx = 68.50
            // <= 80 so KL/r = 72 + 0.75*68.50 = 123.38 (E5-1) > 4.71*sqrt(E/Fy) = 113.4: Fcr = 0.877*Fe
            // = 0.877*129.68 = 113.73 MPa; phiPn = 0.9*113.73*1650 = 168.89 kN; 100/168.89 = 0.592.
            using var app = Start("angle_eq_img", L100x75);
            Run(app, "btnShowDesign", "edPu", "100", "edLx", "1.5");
            Assert.Equal("0.592 <1.0, pass", app.Text("ratiosum"));
            Assert.Equal(app.Text("txtDetails"), app.ReportFile);
            app.Phone.Back();
            app.Phone.Tap("angle_eq_img");
            Assert.Equal("1.5", app.Text("edLx"));
        }

        [Fact]
        public void TensionTakesTheYieldCapacityOfTheGrossArea()
        {
            // phiPnt = 0.9*Fy*A. I-beam: 1000 kN/(0.9*345*6293.84 mm2) = 0.512; channel: 400 kN/
            // (0.9*345*2580 mm2) = 0.499.
            using (var app = Start("iBeams_img", W200))
            {
                Run(app, "btndesign", "edPu", "-1000", "edLx", "3", "edLy", "3", "edLbxx", "3", "edCb", "1");
                Assert.Equal(0.512, Ratio(app, "txtreport"), 3);
            }
            using (var app = Start("channels_img", C200))
            {
                Run(app, "btnDesign", "edPu", "-400", "edLx", "1", "edLy", "1", "edLbxx", "1", "edCb", "1");
                Assert.Equal(0.499, Ratio(app, "designRatio"), 3);
            }
        }

        [Fact]
        public void SlenderElementsReduceTheStubColumnCapacity()
        {
            // Zero lengths: Fcr = Q*Fy, phiPn = 0.9*Q*Fy*A.
            // Slender flange (E7-5): b/t = 240/(2*6) = 20 between 0.56 and 1.03*sqrt(E/Fy) (13.48, 24.80),
            // Qs = 1.415 - 0.74*20*sqrt(345/200000) = 0.8003; A = 2*240*6 + 8*188 = 4384 mm2;
            // phiPn = 0.9*0.8003*345*4384 = 1089.4 kN; 500/1089.4 = 0.459.
            using (var app = Start("iBeams_img", "I240,WIDE_FLANGE,mm,200,240,6,8,0"))
            {
                Run(app, "btndesign", "edPu", "500", "edLx", "0", "edLy", "0", "edLbxx", "1", "edCb", "1");
                Assert.Equal(0.459, Ratio(app, "txtreport"), 3);
            }
            // Slender web (E7-17): h/tw = (600-2*25)/5 = 110 > 1.49*sqrt(E/Fy) = 35.87; be = 1.92*5*24.077*
            // (1 - 0.34/110*24.077) = 213.94 mm; Aeff = 2*200*15 + 5*(213.94 + 2*10) + 4*(1-pi/4)*10^2 = 7255.5 mm2
            // (the web beside the fillets counts in full); phiPn = 0.9*345*7255.5 = 2252.8 kN; 1500/2252.8 = 0.666.
            using (var app = Start("iBeams_img", "I600,WIDE_FLANGE,mm,600,200,15,5,10"))
            {
                Run(app, "btndesign", "edPu", "1500", "edLx", "0", "edLy", "0", "edLbxx", "1", "edCb", "1");
                Assert.Equal(0.666, Ratio(app, "txtreport"), 3);
            }
            // Channel, h/tw = (450-50)/5 = 80 (compact in flexure), two fillets: be = 1.92*5*24.077*(1 -
            // 0.34/80*24.077) = 207.49 mm; Aeff = 2*100*15 + 5*(207.49 + 2*10) + 2*(1-pi/4)*10^2 = 4180.4 mm2;
            // phiPn = 0.9*345*4180.4 = 1298.0 kN; 1000/1298.0 = 0.770.
            using (var app = Start("channels_img", "C450,CHANNEL,mm,450,100,15,5,10"))
            {
                Run(app, "btnDesign", "edPu", "1000", "edLx", "0", "edLy", "0", "edLbxx", "1", "edCb", "1");
                Assert.Equal(0.770, Ratio(app, "designRatio"), 3);
            }
        }

        [Fact]
        public void ChannelFlangeSlendernessTakesTheFullWidth()
        {
            // C200x90: bf/tf = 90/8 = 11.25 lies between 0.38 and 1.0*sqrt(E/Fy) (9.149, 24.077), noncompact
            // (bf/2tf = 5.6 would pass it as compact: 30/58.692 = 0.511). Zx = 8*90*192 + 6*184^2/4 = 189024 mm3,
            // Sx = (90*200^3 - 84*184^3)/12/100 = 163935 mm3; Mp = 65.213, 0.7*Fy*Sx = 39.590 kNm;
            // Mn = 65.213 - 25.623*(11.25-9.149)/(24.077-9.149) = 61.608 kNm; 30/(0.9*61.608) = 0.541.
            using var app = Start("channels_img", "C200x90,CHANNEL,mm,200,90,8,6,0");
            Run(app, "btnDesign", "edPu", "0", "edLx", "1", "edLy", "1", "edMux", "30", "edLbxx", "0.1", "edCb", "1");
            Assert.Equal(0.541, Ratio(app, "designRatio"), 3);
        }

        [Fact]
        public void AngleInTensionShowsConnectionFieldsAndWeldedUsesGrossArea()
        {
            // Fu set to 400 MPa. L100x75x10: U = 1 - x/L = 1 - 19.773/100 = 0.8023.
            // Bolted: An = (175 - 10 - 22)*10 = 1430 mm2, 0.75*400*0.8023*1430 = 344.2 kN < 0.9*345*1650
            // = 512.3 kN; 200/344.2 = 0.581. Welded: Ae = U*Ag, 0.75*400*0.8023*1650 = 397.1 kN; 0.504.
            using var app = Start("angle_eq_img", L100x75);
            Settings(app, "setting_steel_Fu", "400");
            Assert.DoesNotContain("\nedLs ", app.Phone.Screen());
            Run(app, "btnShowDesign", "edPu", "-200", "edLx", "1.5", "edLs", "100", "edSg", "60", "edG", "50", "edDh", "22", "edNholes", "1");
            Assert.Equal("0.581 <1.0, pass", app.Text("ratiosum"));
            Assert.Contains("\nedLs ", app.Phone.Screen());
            app.Phone.Tap("chkWelded");
            Assert.False(app.Phone.Find("edSg").Enabled);
            Assert.False(app.Phone.Find("edNholes").Enabled);
            Assert.True(app.Phone.Find("edLs").Enabled);
            app.Phone.Tap("btnShowDesign");
            Assert.Equal("0.504 <1.0, pass", app.Text("ratiosum"));
            Assert.Equal(app.Text("txtDetails"), app.ReportFile);
            app.Phone.Type("edPu", "5");
            Assert.DoesNotContain("\nedLs ", app.Phone.Screen());
        }

        [Fact]
        public void WeldedAngleWithFilletsUsesTheTabulatedCentroid()
        {
            // L100x100x10, r1 = 12, toe r2 = 6 (EN 10056: A = 19.2 cm2, e = 2.82 cm, i = 3.04 cm).
            // U = 1 - 28.22/100 = 0.7178; 0.75*400*0.7178*1915.5 = 412.4 kN; 300/412.4 = 0.727.
            using var app = Start("angle_eq_img", "L100x100x10,ANGLE_UNEQUAL,mm,100,100,10,10,12");
            Settings(app, "setting_steel_Fu", "400");
            Run(app, "chkWelded", "edPu", "-300", "edLx", "1", "edLs", "100");
            app.Phone.Tap("btnShowDesign");
            Assert.Equal(0.727, Ratio(app, "ratiosum"), 3);
            Assert.Contains("rx = 30.34", app.Text("txtDetails"));
        }

        [Fact]
        public void ImperialUnitsAndFyFromTheSettings()
        {
            // W8x31 (in), Fy = 50 ksi. AISC Manual Table 4-1: phiPn = 316 kips at KL = 10 ft;
            // the app's 316.8 gives 100/316.8 = 0.316. Pu = 0, Lb = 1 ft < Lp: bf/2tf = 9.19 is just over
            // 0.38*sqrt(E/Fy) = 9.153 (F3-1): Mn = 1520 - (1520 - 0.7*50*27.5)*(9.19-9.153)/(24.09-9.153)
            // = 1518.6 kip-in with Zx = 30.4, Sx = 27.5 in3; phiMn = 113.9 kip-ft; 100/113.9 = 0.878.
            using var app = Start("iBeams_img", "W8x31,WIDE_FLANGE,in,8,7.995,0.435,0.285,0.394");
            Settings(app, "unit_key", "1", "setting_steel_Fy", "50");
            Run(app, "btndesign", "edPu", "100", "edLx", "10", "edLy", "10", "edLbxx", "10", "edCb", "1");
            Assert.Equal(0.316, Ratio(app, "txtreport"), 3);
            Assert.Contains("Fy = 50 ksi", app.ReportFile);
            Run(app, "btndesign", "edPu", "0", "edMuxx", "100", "edLbxx", "1");
            Assert.Equal(0.878, Ratio(app, "txtreport"), 3);
        }

        [Fact]
        public void ChannelWithANoncompactWebShowsTheToastAndNoResult()
        {
            // h/tw = (400-2*12)/3 = 125 > 3.76*sqrt(E/Fy) = 90.5: the check covers compact webs only.
            using var app = Start("channels_img", "C400thin,CHANNEL,mm,400,100,12,3,8");
            Run(app, "btnDesign", "edPu", "100", "edLx", "3", "edLy", "3", "edMux", "20", "edLbxx", "3", "edCb", "1");
            Assert.Equal("The check covers channels with a compact web only.", app.Phone.Toasts[app.Phone.Toasts.Count - 1]);
            Assert.True(string.IsNullOrEmpty(app.Text("designRatio")));
            Assert.True(string.IsNullOrEmpty(app.Text("passFailText")));
            Assert.False(File.Exists(Path.Combine(app.Phone.Activity.FilesDir.AbsolutePath, "report.txt")));
        }

        [Fact]
        public void NonNumericInputShowsTheToastAndNoResult()
        {
            foreach (var (screen, button, result, row, toast) in new[] {
                ("iBeams_img", "btndesign", "txtreport", W200, "Please enter numbers only"),
                ("channels_img", "btnDesign", "designRatio", C200, "Please enter numbers only"),
                ("angle_eq_img", "btnShowDesign", "ratiosum", L100x75, "Check design input...") })
            {
                using var app = Start(screen, row);
                Run(app, button, "edPu", "12kN");
                Assert.Equal(toast, app.Phone.Toasts[app.Phone.Toasts.Count - 1]);
                Assert.True(string.IsNullOrEmpty(app.Text(result)));
                Assert.False(File.Exists(Path.Combine(app.Phone.Activity.FilesDir.AbsolutePath, "report.txt")));
            }
        }
    }
}
