/*
 * Drives MainActivity through the section features: the unit setting, the add-section form on each
 * screen, importing sections from a text file, and deleting sections from each screen's menu.
 * Import writes comma-separated rows of library, section name, shape type, unit and seven
 * dimensions. It then answers the file chooser opened from the add-section menu. Tests that count
 * toasts read the count before an action and then index past it, so they only see the toasts that
 * action raised.
 */
using System.IO;
using Android.Widget;
using Xunit;

namespace steeldesign.Tests
{
    /// <summary>Settings, adding, importing and deleting sections, joined through MainActivity.</summary>
    public class SectionTests
    {
        /// <summary>
        /// The depth of 203 mm is what the imperial test reads back as 203/25.4 = 7.992 in.
        /// </summary>
        const string W200 = "AISC,W200x46,WIDE_FLANGE,mm,203,203,203,11,11,7.2,10";

        static void Import(App app, params string[] lines)
        {
            // The file sits in app.Dir and is rewritten on each call.
            string file = Path.Combine(app.Dir, "import.txt");
            File.WriteAllLines(file, lines);
            // The add-section menu only exists on a design screen, so callers tap one before
            // calling Import.
            app.Phone.Menu("menu_add_section");
            app.Phone.Tap("ImportViaFile");
            app.Phone.AnswerFile(file);
        }

        [Fact]
        public void ImperialSettingShowsTheIBeamScreenInKipFtAndInches()
        {
            using var app = new App();
            app.Phone.Tap("iBeams_img");
            Import(app, W200);
            app.Phone.Menu("menu_settings");
            // Item 1 of unit_key is the imperial setting; Back then returns to the I-beam screen
            // with its labels in kip, ft and kipft.
            app.Phone.Pick("unit_key", 1);
            app.Phone.Back();
            Assert.Equal("I-Beam Design", app.Phone.Title);
            Assert.EndsWith("kip", app.Text("tvPu"));
            Assert.EndsWith("ft", app.Text("tvlx"));
            Assert.EndsWith("kipft", app.Text("tvMux"));
            Assert.Equal("Depth, d = 7.992 in", app.Text("edDepth"));
        }

        [Fact]
        public void SectionAddedWithEachFormIsListedOnItsScreen()
        {
            using var app = new App();
            // Each form has its own save button and field ids; the first field is the section name
            // and the rest are dimensions.
            var forms = new (string image, string spinner, string save, string[] fields)[]
            {
                ("iBeams_img", "ibeam_spin", "add_section_save", new[] { "add_shape_name", "add_shape_D", "add_shape_Bf", "add_shape_tw", "add_shape_tf", "add_shape_rr" }),
                ("channels_img", "spinnerSection", "add_button", new[] { "section_name", "d_entry", "bf_entry", "tw_entry", "tf_entry", "rr_entry" }),
                ("chs_img", "spnSelectSec_CHSDesignFrag", "btnAddCHSSection", new[] { "edCHSShapeName", "edCHSOuterDiameter", "edCHSWallThickness" }),
                ("angle_eq_img", "spinnerSection", "btn_save_equal_angle_sec", new[] { "edt_unequal_angle_name", "edt_unequal_angle_depth", "edt_unequal_angle_flangewidth", "edt_unequal_angle_web", "edt_unequal_angle_flangethickness" }),
                ("rhs_img", "spin_secname", "add_button", new[] { "section_name", "rhs_d_entry", "rhs_bf_entry", "tw_entry" }),
            };
            foreach (var (image, spinner, save, fields) in forms)
            {
                app.Phone.Tap(image);
                app.Phone.Menu("menu_add_section");
                app.Phone.Type(fields[0], "S" + image);
                // Every dimension is 10 except the angle depth of 20, so the two legs differ and
                // the check at the end can tell which one was kept.
                foreach (string id in fields[1..])
                    app.Phone.Type(id, id == "edt_unequal_angle_depth" ? "20" : "10");
                app.Phone.Tap(save);
                // A successful save closes the dialog and selects the new section in that screen's
                // spinner.
                Assert.Null(app.Phone.Dialog);
                Assert.Equal("S" + image, app.Phone.Find<Spinner>(spinner).SelectedItem);
                app.Phone.Back();
            }
            app.Phone.Tap("iBeams_img");
            // The I-beam form stored bf = 10 mm, and the design screen shows it when reopened.
            Assert.Equal("Flange width, bf = 10 mm", app.Text("edBf"));
            app.Phone.Back();
            // The angle keeps the short leg as typed, not the long leg.
            app.Phone.Tap("angle_eq_img");
            Assert.Equal("Short leg L1=10 mm", app.Text("txta"));
        }

        [Fact]
        public void EachFormRefusesAnEmptyNameAndStoresNothing()
        {
            using var app = new App();
            // Each form raises its own resource string for the missing name.
            var forms = new (string image, string save, int message, string spinner)[]
            {
                ("iBeams_img", "add_section_save", Resource.String.error_addshapes_sname, "ibeam_spin"),
                ("channels_img", "add_button", Resource.String.error_noname, "spinnerSection"),
                ("chs_img", "btnAddCHSSection", Resource.String.ERR_SEC_NAME, "spnSelectSec_CHSDesignFrag"),
                ("angle_eq_img", "btn_save_equal_angle_sec", Resource.String.empty_secname, "spinnerSection"),
                ("rhs_img", "add_button", Resource.String.error_noname, "spin_secname"),
            };
            foreach (var (image, save, message, spinner) in forms)
            {
                app.Phone.Tap(image);
                app.Phone.Menu("menu_add_section");
                int toasts = app.Phone.Toasts.Count;
                app.Phone.Tap(save);
                Assert.Equal(app.Phone.Activity.GetString(message), app.Phone.Toasts[toasts]);
                // The first Back closes the add dialog and the second leaves the screen; the empty
                // spinner shows that nothing was stored.
                app.Phone.Back();
                Assert.Null(app.Phone.Dialog);
                Assert.Equal(0, app.Phone.Find<Spinner>(spinner).Count);
                app.Phone.Back();
            }
        }

        [Fact]
        public void ImportedFileListsBothSections()
        {
            using var app = new App();
            app.Phone.Tap("iBeams_img");
            Import(app, W200, "AISC,W250x67,WIDE_FLANGE,mm,257,204,204,15.7,15.7,8.9,12");
            // The newest toast reports the row count.
            Assert.Equal("2 sections read", app.Phone.Toasts[^1]);
            var spin = app.Phone.Find<Spinner>("ibeam_spin");
            // The spinner lists the sections in file order, W200x46 first.
            Assert.Equal(new object[] { "W200x46", "W250x67" }, new[] { spin.Adapter.GetItem(0), spin.Adapter.GetItem(1) });
        }

        [Fact]
        public void ImportedRowThatIsNotANumberGivesAToastOncePerPickOnEachScreen()
        {
            using var app = new App();
            app.Phone.Tap("iBeams_img");
            // The first row of each type holds a dimension that is not a number, the second is sound.
            Import(app, "AISC,W1,WIDE_FLANGE,mm,203,203,203,11,11,7.2,", "AISC,W2,WIDE_FLANGE,mm,203,203,203,11,11,7.2,10",
                "AISC,C1,CHANNEL,mm,200,75,75,10,10,6,", "AISC,C2,CHANNEL,mm,200,75,75,10,10,6,0",
                "AISC,L1,ANGLE_UNEQUAL,mm,100,75,75,10,10,10,", "AISC,L2,ANGLE_UNEQUAL,mm,100,75,75,10,10,10,0",
                "AISC,R1,RECTANG_TUBE,mm,200,100,100,6,6,6x,0", "AISC,R2,RECTANG_TUBE,mm,200,100,100,6,6,6,0",
                "AISC,T1,CIRC_TUBE,mm,10o,100,100,5,5,5,0", "AISC,T2,CIRC_TUBE,mm,100,100,100,5,5,5,0");
            // Back leaves the I-beam screen so the loop starts each pass from the main screen.
            app.Phone.Back();
            string message = app.Phone.Activity.GetString(Resource.String.error_section_data);
            // In each type, imported row 0 holds the bad dimension and row 1 the sound one; the
            // bolt and end-plate screens use the wide-flange rows.
            foreach (var (image, _, spinner, button) in ScreenTests.Screens)
            {
                app.Phone.Tap(image);
                // Picking row 1 first moves the selection off row 0, so the pick of row 0 is a
                // change; the count returned is the number of toasts that pick raised.
                int PickBadRow()
                {
                    app.Phone.Pick(spinner, 1);
                    int before = app.Phone.Toasts.Count;
                    app.Phone.Pick(spinner, 0);
                    Assert.Equal(message, app.Phone.Toasts[^1]);
                    return app.Phone.Toasts.Count - before;
                }
                int toasts = PickBadRow();
                // Designing with the bad section shows the same message.
                app.Phone.Tap(button);
                Assert.Equal(message, app.Phone.Toasts[^1]);
                // After the add dialog has refreshed the screen twice, a pick is still handled once.
                for (int i = 0; i < 2; i++)
                {
                    app.Phone.Menu("menu_add_section");
                    app.Phone.Back();
                }
                // A pick after the two refreshes must raise no more toasts than the pick before
                // them.
                Assert.Equal(toasts, PickBadRow());
                app.Phone.Back();
            }
        }

        [Fact]
        public void DeleteInEachScreensSectionMenuRemovesTheSectionAndCancelKeepsIt()
        {
            using var app = new App();
            app.Phone.Tap("iBeams_img");
            // Five wide-flange rows give a different section to each of the five screens that list
            // wide flanges; the other types need one row each.
            Import(app, "AISC,WA,WIDE_FLANGE,mm,300,300,300,15,15,10,15", "AISC,WB,WIDE_FLANGE,mm,300,300,300,15,15,10,15",
                "AISC,WC,WIDE_FLANGE,mm,300,300,300,15,15,10,15", "AISC,WD,WIDE_FLANGE,mm,300,300,300,15,15,10,15",
                "AISC,WE,WIDE_FLANGE,mm,300,300,300,15,15,10,15", "AISC,C1,CHANNEL,mm,200,75,75,10,10,6,10",
                "AISC,L1,ANGLE_UNEQUAL,mm,100,75,75,10,10,10,8", "AISC,R1,RECTANG_TUBE,mm,200,100,100,6,6,6,9",
                "AISC,T1,CIRC_TUBE,mm,100,100,100,5,5,5,0");
            app.Phone.Back();
            // Each screen deletes the section at the top of its list, so the wide-flange screens
            // take WA to WE in turn.
            var screens = new (string image, string item, string spinner, string section)[]
            {
                ("iBeams_img", "nav_add_minus", "ibeam_spin", "WA"),
                ("channels_img", "delete_section", "spinnerSection", "C1"),
                ("angle_eq_img", "menu_minus_section", "spinnerSection", "L1"),
                ("rhs_img", "action_edit_section", "spin_secname", "R1"),
                ("chs_img", "menu_removesection", "spnSelectSec_CHSDesignFrag", "T1"),
                ("bolt2_img", "action_minuscol", "w2bolt_SpinSection", "WB"),
                ("bolt4_img", "action_boltholes", "w4_bolt_spn_secs", "WC"),
                ("bolt8_img", "menu_plob_info", "spinner_ColSection", "WD"),
                ("beamMoment4E_img", "menu_help", "spinnerBeam", "WE"),
            };
            foreach (var (image, item, spinner, section) in screens)
            {
                app.Phone.Tap(image);
                int count = app.Phone.Find<Spinner>(spinner).Count;
                app.Phone.Menu(item);
                // DialogButton(false) cancels, and the section stays selected.
                app.Phone.DialogButton(false);
                Assert.Equal(section, app.Phone.Find<Spinner>(spinner).SelectedItem);
                app.Phone.Menu(item);
                int toasts = app.Phone.Toasts.Count;
                // Confirming shows a toast naming the section and leaves one fewer entry in the
                // spinner.
                app.Phone.DialogButton(true);
                Assert.Equal(section + " deleted!", app.Phone.Toasts[toasts]);
                Assert.Equal(count - 1, app.Phone.Find<Spinner>(spinner).Count);
                app.Phone.Back();
            }
        }
    }
}
