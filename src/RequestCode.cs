namespace steeldesign
{
    /// <summary>Request codes for StartActivityForResult, answered in MainActivity.OnActivityResult.</summary>
    public enum RequestCode
    {
        fileOpen = 1
    }
}
