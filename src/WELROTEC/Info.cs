namespace WELROTEC
{
    /// <summary>
    /// The target name and the custom path that the panel applies, for the rest of the program.
    /// </summary>
    public static class Info
    {
        public static string path;
        public static string custpath;
    }
}
