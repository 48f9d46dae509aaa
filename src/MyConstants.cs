namespace steeldesign
{
    /// <summary>
    /// The shape_type values stored in the section database, one per section kind. They are also
    /// the section type passed to FragmentDialogAddSection and the third column of an import file.
    /// </summary>
    public static class MyConstants
    {
        public const string WIDE_FLANGE = "WIDE_FLANGE";
        public const string CHANNEL = "CHANNEL";
        public const string ANGLE_UNEQUAL = "ANGLE_UNEQUAL";
        public const string CIRC_TUBE = "CIRC_TUBE";
        public const string RECTANG_TUBE = "RECTANG_TUBE";
    }
}
