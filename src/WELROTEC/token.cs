namespace WELROTEC
{
    /// <summary>
    /// INFO is the first and only member, so it equals default(token).
    /// </summary>
    public enum token
    {
        INFO
    }
}
