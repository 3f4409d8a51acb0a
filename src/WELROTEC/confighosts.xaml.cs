using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Security.Principal;
using RALREMEX.Internal;

namespace WELROTEC
{
    public partial class hosts : UserControl
    {
        #region 定义变量

        static object m_ServerAccount;
        static object _AccountAccount;

        object hostsText;
        object mockAccount;

        internal object add;
        internal object save;
        internal object Info_txt;

       bool hostsLoaded = false;

        #endregion

        public hosts()
        {
            InitializeComponent();

        }

        void LoginInfo(object def, RoutedEventArgs visitor)
        {
            AddInfo();

        }
        void AddInfo()
        {
            // Both fields must be non-blank after trimming; when both are blank, only the IP
            // message is shown.
            if (IP.Text.Trim() == "" || domain.Text.Trim() == "")
            {
                if (IP.Text.Trim() == "")
                {
                    InsertInfo.WriteString("hosts.info1");
                }
                else
                {
                    InsertInfo.WriteString("hosts.info2");
                }

                return;
            }

            ListViewItem item = new ListViewItem();
            item.Content = new ListViewItemType { IPs = IP.Text, domains = domain.Text };
            // The row is appended to the list only, and nothing here writes it to the hosts file.
            hosts_list.Items.Add(item);
            // Scrolls the list so the new row is visible even when the list is long.
            hosts_list.ScrollIntoView(item);



        }
        void CallInfo(object asset, RoutedEventArgs attr)
        {
            ReadHostsFile();
            if (hostsLoaded == false)
            {
                StringReader stringReader = new StringReader(hostsText.ToString());
                string str;

                // Each hosts line is read in turn; blank lines and lines starting with "#" after
                // trimming are skipped.
                while ((str = stringReader.ReadLine()) != null)
                {
                    if (!str.Trim().StartsWith("#") && str.Trim() !="")
                    {
                        string line = str.Trim();
                        int separator = line.IndexOfAny(new[] { ' ', '\t' });
                        if (separator < 0)
                        {
                            continue;
                        }

                        string IPp = line.Substring(0, separator);
                        // Everything after the first separator is kept as one domain string, so
                        // several names on one line stay together.
                        string domainss = line.Substring(separator + 1).Trim();
                        
                        ListViewItemType lst = new ListViewItemType { IPs = IPp, domains = domainss };
                        mockAccount = (NodeInfo(HideInfo(), typeof(ListViewItemType)));
                        InvokeDispatcher();
                        hosts_list.Items.Add(new ListViewItem { Content = lst });
                    }
                }

                // Set after the first load so that later calls do not add the same hosts entries
                // again.
                hostsLoaded = true;
                
            }

        }
        void InitInfo(object last, RoutedEventArgs pred)
        {
            // Runs only when at least one row is selected, so an empty selection does nothing.
            if (hosts_list.SelectedItems.Count != 0)
            {
                RemoveSelectedRows();
            }

        }
        void ReadHostsFile()
        {
            hostsText = File.ReadAllText(Environment.SystemDirectory + @"\drivers\etc\hosts");
        }
        void RemoveSelectedRows()
        {
            while (hosts_list.SelectedItems.Count != 0)
            {
                hosts_list.Items.Remove(hosts_list.SelectedItems[0]);
            }
        }
        void RevertInfo(object spec, MouseButtonEventArgs pol)
        {

        }

        static hosts()
        {
            ContextInfo.StopList();
            // The second branch repeats the same test as the first, so it runs only if that test
            // gives a different result on the second call.
            if (VisitDispatcher())
            {
                InvokeDispatcher();
                m_ServerAccount = ConnectDispatcher(LoginDispatcher());
                _AccountAccount = GetDispatcher(m_ServerAccount, PublishDispatcher(674));
            }
            else if (VisitDispatcher())
            {
                _AccountAccount = GetDispatcher(m_ServerAccount, PublishDispatcher(674));
            }
        }

    }
}
