using System.IO;
using Android.Widget;
using Xunit;

namespace steeldesign.Tests
{
    /// <summary>Settings, adding, importing and deleting sections, joined through MainActivity.</summary>
    public class SectionTests
    {
        const string W200 = "AISC,W200x46,WIDE_FLANGE,mm,203,203,203,11,11,7.2,10";

        static void Import(App app, params string[] lines)
        {
            string file = Path.Combine(app.Dir, "import.txt");
            File.WriteAllLines(file, lines);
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
            app.Phone.Pick("unit_key", 1);
            app.Phone.Back();
            Assert.Equal("I-Beam Design", app.Phone.Title);
            Assert.EndsWith("kip", app.Text("tvPu"));
            Assert.EndsWith("ft", app.Text("tvlx"));
            Assert.EndsWith("kipft", app.Text("tvMux"));
            Assert.Equal("Depth, d = 7.992 in", app.Text("edDepth"));
        }

        [Fact]
        public void WideFlangeAddedWithTheFormIsListed()
        {
            using var app = new App();
            app.Phone.Tap("iBeams_img");
            app.Phone.Menu("menu_add_section");
            app.Phone.Type("add_shape_name", "W8x31");
            foreach (var (id, value) in new[] { ("add_shape_D", "203"), ("add_shape_Bf", "203"), ("add_shape_tw", "7.2"), ("add_shape_tf", "11"), ("add_shape_rr", "10") })
                app.Phone.Type(id, value);
            app.Phone.Tap("add_section_save");
            Assert.Null(app.Phone.Dialog);
            Assert.Equal("W8x31", app.Phone.Find<Spinner>("ibeam_spin").SelectedItem);
            Assert.Equal("Flange width, bf = 203 mm", app.Text("edBf"));
        }

        [Fact]
        public void EachFormRefusesAnEmptyNameAndStoresNothing()
        {
            using var app = new App();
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
            Assert.Equal("2 sections read", app.Phone.Toasts[^1]);
            var spin = app.Phone.Find<Spinner>("ibeam_spin");
            Assert.Equal(new object[] { "W200x46", "W250x67" }, new[] { spin.Adapter.GetItem(0), spin.Adapter.GetItem(1) });
        }

        [Fact]
        public void DeleteRemovesTheSectionAndCancelKeepsIt()
        {
            using var app = new App();
            app.Phone.Tap("iBeams_img");
            Import(app, W200);
            app.Phone.Menu("nav_add_minus");
            app.Phone.DialogButton(false);
            Assert.Equal(1, app.Phone.Find<Spinner>("ibeam_spin").Count);
            app.Phone.Menu("nav_add_minus");
            app.Phone.DialogButton(true);
            Assert.Equal("W200x46 deleted!", app.Phone.Toasts[^1]);
            Assert.Equal(0, app.Phone.Find<Spinner>("ibeam_spin").Count);
        }
    }
}
