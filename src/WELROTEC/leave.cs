namespace WELROTEC
{
    /// <summary>
    /// The virtual host editor's status text, kept for its next open.
    /// </summary>
    public static class leave
    {
        public static string Informat;
    }
}
