using System.IO;
using Android.Content;

namespace steeldesign
{
    public static class InternalFile
    {
        /// <summary>Writes text (UTF-8) to fileName in the app's files folder, replacing any earlier report.</summary>
        public static void SaveReport(Context context, string fileName, string text)
        {
            string dir = context.FilesDir.AbsolutePath;
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, fileName), text);
        }
    }
}
