using System.Windows.Controls;

namespace RALREMEX.Internal
{
    public class CollectionAccount : UserControl
    {
        internal Image load;

        /// <summary>
        /// Every CollectionAccount type calls ContextInfo.StopList once, before its first use.
        /// </summary>
        static CollectionAccount()
        {
            ContextInfo.StopList();
        }
    }
}
