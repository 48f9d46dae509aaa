namespace steeldesign
{
    /// <summary>Request codes for StartActivityForResult, answered in MainActivity.OnActivityResult.</summary>
    public enum CactivityresultResult
    {
        fileOpen = 1
    }
}
