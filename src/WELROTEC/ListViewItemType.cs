namespace WELROTEC
{
    /// <summary>
    /// One row of the hosts list: an IP and its domains.
    /// </summary>
    public class ListViewItemType
    {
        public string IPs { get; set; }
        public string domains { get; set; }
    }
}
