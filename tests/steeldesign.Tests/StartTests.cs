/*
 * Checks that a freshly started app shows the "Steel Design" title and, on its first screen, finds
 * each of nine ids as an image view.
 */
using Xunit;

namespace steeldesign.Tests
{
    public class StartTests
    {
        [Fact]
        public void LauncherShowsItsNineImagesUnderTheAppTitle()
        {
            using var app = new App();
            Assert.Equal("Steel Design", app.Phone.Title);
            // Assert.IsType needs the exact type, so a null result or any other view type for an
            // id fails the test.
            foreach (string id in new[] { "iBeams_img", "channels_img", "angle_eq_img", "rhs_img", "chs_img", "bolt2_img", "bolt4_img", "bolt8_img", "beamMoment4E_img" })
                Assert.IsType<Android.Widget.ImageView>(app.Phone.Find(id));
        }
    }
}
