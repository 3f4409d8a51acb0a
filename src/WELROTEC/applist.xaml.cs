using System;
using System.IO;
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
        internal object apply;
        internal object scrollviewernfo;
        bool eventAccount = false;

        public streams()
        {
            InitializeComponent();
            CommInfo(MapInfo(425,729,786), new DatabaseInfo(ObtainInfo));
            ResultGlobal();

            
        }
        void InstantiateInfo(object res, RoutedEventArgs connection)
        {
            apply = TCvalid.validTC(textinfo, "Please enter the target name suffix \nuring directory!", token.INFO);
            ValidateInfo();
        }
        void ValidateInfo()
        {
            // Only runs when the validation result stored in apply equals false.
            if (apply.Equals(false))
            {
                TrimTarget();
                // Info.path takes the text of textinfo at the moment of the call.
                Info.path = textinfo.Text;
            }

        }
        void RegisterInfo(object var1, RoutedEventArgs b)
        {
            // Skipped before the static setup has assigned m_ObjectServer, and when the sender is
            // textinfo itself.
            if (m_ObjectServer != null && !(var1.Equals(textinfo)))
            {
                CheckTarget();
                ValidateInfo();
            }
        }
        void PushInfo(object key, EventArgs result)
        {
            
        }
        void CheckTarget()
        {
            apply = TCvalid.validTC(textinfo, "Please enter the target name suffix \nuring directory!", token.INFO);
        }
        void CheckCustomPath()
        {
            apply = TCvalid.validTC(custpath, "Please enter the custom path!", token.INFO);
        }
        void TrimTarget()
        {
            textinfo.Text = textinfo.Text.Trim();
        }
        void CreateFolder(object box)
        {
            if (!Directory.Exists(((TextBox)box).Text))
                Directory.CreateDirectory(((TextBox)box).Text);
        }
        void CreateSubFolder(object box, string name)
        {
            // Without a name there is no sub-folder to make.
            if (name != null)
                Directory.CreateDirectory(Path.Combine(((TextBox)box).Text, name));
        }
        void QueryInfo(object i, RoutedEventArgs reg)
        {
            CheckCustomPath();
            // The custom path is stored and the artusit control hidden only when apply equals
            // false.
            if (apply.Equals(false))
            {
                CreateFolder(custpath);
                CreateSubFolder(custpath, NodeInfo(HideInfo(), typeof(string)) as string);
                Info.custpath = custpath.Text;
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
