using System;
using System.IO;
using Android;
using Xunit;

// The stand-in phone is one process-wide device, so the tests take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace steeldesign.Tests
{
    /// <summary>The app launched through MainActivity on a fresh phone with its own data folder.</summary>
    public class App : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "steeldesign-tests", Guid.NewGuid().ToString("N"));
        public readonly Driver Phone;

        public App()
        {
            Phone = new Driver(Dir);
            Phone.Launch(typeof(MainActivity).Assembly);
        }

        public string Text(string id) => Phone.Find<Android.Widget.TextView>(id).Text;

        /// <summary>The report file that the design screens write.</summary>
        public string ReportFile => File.ReadAllText(Path.Combine(Phone.Activity.FilesDir.AbsolutePath, "report.txt"));

        /// <summary>Puts sections straight into the app's section library.</summary>
        public void Store(params Shape[] shapes)
        {
            using var db = new DataBaseConnection(((MainActivity)Phone.Activity).DbFile.ToString());
            foreach (Shape s in shapes) db.Addshape(s);
        }

        public void Dispose()
        {
            try { Directory.Delete(Dir, true); } catch (IOException) { }
        }
    }
}
