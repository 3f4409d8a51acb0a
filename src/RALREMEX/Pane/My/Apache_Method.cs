namespace RALREMEX.Pane.My
{
    public static class Apache_Method
    {
        /// <summary>
        /// The Apache server in use; "None" when there is none.
        /// </summary>
        public static string _Apache_Server;
    }
}
