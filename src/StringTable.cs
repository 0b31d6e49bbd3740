namespace App.Text
{
    /// <summary>
    /// The program's hidden texts. Each one reads as its own id, so no text is decoded here.
    /// </summary>
    internal static class StringTable
    {
        public static string Text54() => "Text54";
        public static string Text56() => "Text56";
        public static string Text59() => "Text59";
        public static string Text107() => "Text107";
        public static string Text135() => "Text135";
        public static string Text149() => "Text149";
        public static string Text150() => "Text150";
        public static string Text364() => "Text364";
        public static string Text365() => "Text365";
        public static string Text366() => "Text366";
        public static string Text367() => "Text367";
        public static string Text368() => "Text368";
        public static string Text369() => "Text369";
        public static string Text370() => "Text370";
        public static string Text371() => "Text371";
        public static string Text372() => "Text372";
        public static string Text373() => "Text373";
        public static string Text374() => "Text374";
        public static string Text375() => "Text375";
        public static string Text376() => "Text376";
        public static string Text377() => "Text377";
        public static string Text378() => "Text378";
        public static string Text379() => "Text379";
        public static string Text380() => "Text380";
        public static string Text557() => "Text557";
        public static string Text558() => "Text558";
        public static string Text559() => "Text559";
        public static string Text560() => "Text560";
        public static string Text561() => "Text561";
    }
}
