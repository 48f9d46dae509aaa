/*
 * Taps each launcher image on the main screen and checks that it opens a screen with the expected
 * title, section spinner and design button. It also checks that Back returns to the main screen,
 * titled Steel Design, with the image still there. SectionTests reuses the Screens table for the
 * spinner and button of each screen.
 */
using Android.Widget;
using Xunit;

namespace steeldesign.Tests
{
    public class ScreenTests
    {
        /// <summary>Each launcher image with its screen's title, section spinner and design button.</summary>
        internal static readonly (string image, string title, string spinner, string button)[] Screens =
        {
            ("iBeams_img", "I-Beam Design", "ibeam_spin", "btndesign"),
            ("channels_img", "Channel Design", "spinnerSection", "btnDesign"),
            ("angle_eq_img", "Single Angle Design", "spinnerSection", "btnShowDesign"),
            ("rhs_img", "Rectangular Tube Design", "spin_secname", "SubmitDesign"),
            ("chs_img", "Round Tube Design", "spnSelectSec_CHSDesignFrag", "btnDesignCalc_CHSDesignFrag"),
            ("bolt2_img", "Pinned Base Plate, 2 Bolts", "w2bolt_SpinSection", "btnGo"),
            ("bolt4_img", "Pinned Base Plate, 4 Bolts", "w4_bolt_spn_secs", "w4_bolt_btn_show"),
            ("bolt8_img", "Fixed Base Plate, 4 Bolts", "spinner_ColSection", "btn_report"),
            ("beamMoment4E_img", "Beam End-Plate Moment Connection (4E)", "spinnerBeam", "btnDesign"),
        };

        [Fact]
        public void EachLauncherImageOpensItsScreenAndBackReturns()
        {
            using var app = new App();
            // One App serves all nine screens, so each pass must end on the main screen for the
            // next Tap to find its image.
            foreach (var (image, title, spinner, button) in Screens)
            {
                app.Phone.Tap(image);
                Assert.Equal(title, app.Phone.Title);
                app.Phone.Find<Spinner>(spinner);
                app.Phone.Find<Button>(button);
                app.Phone.Back();
                Assert.Equal("Steel Design", app.Phone.Title);
                app.Phone.Find<ImageView>(image);
            }
        }
    }
}
