using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using RALREMEX.Internal;

namespace WELROTEC
{
    public partial class streams : UserControl
    {
        static object m_ObjectServer;
        object procServer;
        internal object path;
        internal object custpath;
        internal object apply;
        internal object scrollviewernfo;
        internal object textinfo;
        bool eventAccount = false;

        public streams()
        {
            CommInfo(MapInfo(425,729,786), new DatabaseInfo(ObtainInfo));
            ResultGlobal();

            
        }
        void InstantiateInfo(object res, RoutedEventArgs connection)
        {
            apply = TCvalid.validTC(textinfo, "Please enter the target name suffix \nuring directory!", token.INFO);
            EncodingInfo();
        }
        void ValidateInfo()
        {
            // Only runs when the validation result stored in apply equals false.
            if (apply.Equals(false))
            {
                XmlInfo();
                // Info.path takes the string form of textinfo at the moment of the call.
                Info.path = textinfo.ToString();
            }

        }
        void RegisterInfo(object var1, RoutedEventArgs b)
        {
            // Skipped before the static setup has assigned m_ObjectServer, and when the sender is
            // textinfo itself.
            if (m_ObjectServer != null && !(var1.Equals(textinfo)))
            {
                PrintInfo();
                EncodingInfo();
            }
        }
        void PushInfo(object key, EventArgs result)
        {
            
        }
        void QueryInfo(object i, RoutedEventArgs reg)
        {
            SizeInfo();
            // The custom path is stored and the artusit control hidden only when apply equals
            // false.
            if (apply.Equals(false))
            {
                TestInfo(custpath);
                QueueInfo(custpath, NodeInfo(HideInfo(), typeof(string)) as string);
                Info.custpath = custpath.ToString();
                artusit.Visibility = Visibility.Hidden;
            }

        }



        static streams()
        {
            ContextInfo.StopList();
            InitGlobal();

            m_ObjectServer = SortDispatcher(SearchDispatcher());
        }

    }
}
