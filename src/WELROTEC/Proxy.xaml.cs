/*
 * Edits one Nginx virtual-host and reverse-proxy entry in a WPF panel and saves it as XML.
 * StartInfo rebuilds the shared static _QueueServer from the working directory and the form, and
 * patches ProxyXml's "add" nodes by position. RateInfo scans the saved vhost files to set
 * hostInUse. FillInfo, ViewInfo, CustomizeInfo and PrepareInfo then adjust which controls are
 * visible. CollectInfo and EnableInfo run this chain in that fixed order. PatchInfo validates the
 * form, writes a new .vs file under Nginx\vhosts, writes a WELROTEC.lk copy under LogPath, and
 * adds the entry to VAHosts.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;
using RALREMEX.Internal;
using RALREMEX.Pane;
using RALREMEX_HelpResource;

namespace WELROTEC
{
    public partial class Proxy
    {
        /// <summary>
        /// This field is shared by every Proxy instance and replaced on each StartInfo call.
        /// Because it is dynamic, members such as RALREMEX_Dir, ProxyXml, Set, Get and
        /// Configuration bind at run time, so a misspelt member fails only when its line runs.
        /// </summary>
        public static dynamic _QueueServer;
        public static Action<object, RoutedEventArgs> m_ConfigServer;
        static readonly object m_ContextServer;
        static readonly object valueServer;

		/// <summary>
		/// This is true when RateInfo found a saved vhost whose vhost_name equals the name box.
		/// PatchInfo refuses to save while it is true, and FillInfo shows Reset.
		/// </summary>
		bool hostInUse = false;
		
        public Proxy()
        {
            InitializeComponent();
        }

        /// <summary>
        /// StartInfo must run first, because RateInfo, CustomizeInfo and PrepareInfo read
        /// _QueueServer. RateInfo must run before FillInfo, because FillInfo reads hostInUse.
        /// </summary>
        void CollectInfo(object spec, RoutedEventArgs result)
        {
            StartInfo();
            RateInfo();
            FillInfo();
            ViewInfo();
            CustomizeInfo();
            PrepareInfo();
        }

        void SetDefaults()
        {
            vhost_name.Text = "localhost";
            // After StartInfo, RALREMEX_Dir uses forward slashes, so the result mixes separators,
            // for example "C:/app\Nginx\vhosts\web". PrepareInfo normalises the slashes before it
            // compares.
            vhost_domain.Text = _QueueServer.RALREMEX_Dir + "\\Nginx\\vhosts\\web";
            vhost_alias.Text = "*";
        }

        /// <summary>
        /// The string of token goes into vhost_domain and reference goes into vhost_alias. Both are
        /// set after CustomizeInfo ran on the previous alias, but before PrepareInfo, so
        /// PrepareInfo sees the new domain.
        /// </summary>
        void EnableInfo(string reference, Color token)
        {
            StartInfo();
            RateInfo();
            FillInfo();
            ViewInfo();
            CustomizeInfo();
            isname.Text = vhost_name.Text + "_";
            // The width allows 8.4 units per character, so "web_" (4 characters) gets 33.6.
            isname.MaxWidth = isname.Text.Length * 8.4;
            vhost_domain.Text = token.ToString();
            vhost_alias.Text = reference;
            PrepareInfo();
        }

        void VerifyInfo(object task, TextCompositionEventArgs reg)
        {
            Regex InfoNum = new Regex("^[0-9]*$");
            // Setting Handled drops the typed text unless it is all digits. For example, "7"
            // passes, while "a" or "-" is dropped.
            reg.Handled = !InfoNum.IsMatch(reg.Text);
        }

        void InterruptInfo(object task, TextChangedEventArgs ord)
        {
            // The sender must be a TextBox. Any other sender makes obj null, and the next line
            // throws.
            TextBox obj = (task as TextBox);
            // The handler reacts only when the caret is before the end, that is, after an edit
            // inside the text. Typing at the end leaves the caret at the end, so nothing happens.
            if (obj.SelectionStart < obj.Text.Length)
                if (ord.Source == vhost_name)
                    isname.Text = String.Format("{0}_", vhost_name.Text);
                else
                    if (ord.Source == proxy_object)
                        SetStatus("3");
        }

        void PrepareInfo()
        {
            // Makes sure <install>/Nginx/vhosts exists before the domain is checked.
            CancelOrder("Nginx", "vhosts");
            // Modify appears when the domain lies under the install folder, and ASave appears
            // otherwise. For example, RALREMEX_Dir "C:/app" and the domain
            // "C:\app\Nginx\vhosts\web" become "C:/app/Nginx/vhosts/web", which contains "C:/app",
            // so Modify is shown. The match is case-sensitive.
            if (vhost_domain.Text.Replace("\\", "/").IndexOf(_QueueServer.RALREMEX_Dir) >= 0)
            {
                Modify.Visibility = Visibility.Visible;
                ASave.Visibility = Visibility.Collapsed;
            }
            else
            {
                Modify.Visibility = Visibility.Collapsed;
                ASave.Visibility = Visibility.Visible;
            }
            // In the "Vhosts" layout, Modify always replaces the choice made above, and the domain
            // stays editable.
            if (LayoutRoot.Uid == "Vhosts")
            {
                vhost_domain.IsEnabled = true;
                try
                {
                    Modify.Visibility = Visibility.Visible;
                    ASave.Visibility = Visibility.Collapsed;
                }
                catch { }
            }
        }

        void CustomizeInfo()
        {
            // Proxy options apply only when the alias contains a dot. The fields first receive
            // fixed defaults, then any matching keys in ProxyXml overwrite them. The panels stay
            // hidden while the values load.
            if (vhost_alias.Text.IndexOf(".") != -1)
            {
                StackPanel_Timeout.Visibility = Visibility.Collapsed;
                StackPanel_CustomLog.Visibility = Visibility.Collapsed;

                proxy_timeout.Text = "30";
                proxy_object.Text = "127.0.0.1:8080";
                proxy_ip.Text = "127.0.0.1";
                proxy_port.Text = "8080";

                foreach (XmlElement k in _QueueServer.ProxyXml.DocumentElement.SelectNodes("add"))
                {
                    if (k.GetAttribute("key") == "proxy_timeout")
                        proxy_timeout.Text = k.GetAttribute("value");
                    if (k.GetAttribute("key") == "CustomLog_static")
                        Switch_CustomLog.IsChecked = k.GetAttribute("value") == "1";
                    if (k.GetAttribute("key") == "proxy_object")
                        proxy_object.Text = k.GetAttribute("value");
                    if (k.GetAttribute("key") == "proxy_ip")
                        proxy_ip.SelectedIndex = Convert.ToInt32(k.GetAttribute("value"));
                    if (k.GetAttribute("key") == "proxy_port")
                        proxy_port.Text = k.GetAttribute("value");
                }

                StackPanel_Timeout.Visibility = Visibility.Visible;
                StackPanel_CustomLog.Visibility = Visibility.Visible;

                // A ":" in the proxy target selects panel 1 (host:port). Otherwise panel 2 is
                // shown, and its IP index and port are read again from ProxyXml.
                if (proxy_object.Text.IndexOf(":") != -1)
                {
                    StackPanel_Proxy1.Visibility = Visibility.Visible;
                    StackPanel_Proxy2.Visibility = Visibility.Collapsed;
                }
                else
                {
                    StackPanel_Proxy1.Visibility = Visibility.Collapsed;
                    StackPanel_Proxy2.Visibility = Visibility.Visible;
                    foreach (XmlElement k in _QueueServer.ProxyXml.DocumentElement.SelectNodes("add"))
                    {
                        if (k.GetAttribute("key") == "proxy_ip")
                            proxy_ip.SelectedIndex = Convert.ToInt32(k.GetAttribute("value"));
                        if (k.GetAttribute("key") == "proxy_port")
                            proxy_port.Text = k.GetAttribute("value");
                    }
                }
            }
            else
            {
                // An alias without a dot, for example the default "*", hides all four proxy
                // panels.
                StackPanel_Timeout.Visibility = Visibility.Collapsed;
                StackPanel_CustomLog.Visibility = Visibility.Collapsed;
                StackPanel_Proxy1.Visibility = Visibility.Collapsed;
                StackPanel_Proxy2.Visibility = Visibility.Collapsed;
            }
        }

        void ViewInfo()
        {
            // Delete is hidden only for "localhost" in the Vhosts layout. Add shows only outside
            // that layout.
            ADelete.Visibility = Visibility.Visible;
            if (LayoutRoot.Uid == "Vhosts")
            {
                AddButton.Visibility = Visibility.Collapsed;
                if (vhost_name.Text == "localhost")
                {
                    ADelete.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                AddButton.Visibility = Visibility.Visible;
            }
        }

        void FillInfo()
        {
            // While hostInUse is true, the text is a fixed error message. Otherwise it is
            // leave.Informat, which SetStatus last wrote.
            Reset.Visibility = hostInUse ? Visibility.Visible : Visibility.Collapsed;
            Info_txt.Text = hostInUse
                ? "错误: 服务器运行过程中，请先停止虚拟主机，然后再修改。"
                : leave.Informat;
        }

        void RateInfo()
        {
            // VhostsSelect returns file paths joined by '?', and empty parts are dropped. The loop
            // stops at the first file whose vhost_name matches and sets hostInUse to true. Every
            // other file sets it back to false. With no files at all, hostInUse keeps its previous
            // value.
            var files = RALREMEX.Internal.Nginx_Method.VhostsSelect(_QueueServer.Nginx_Dir + "vhosts\\", true).Split(Convert.ToChar("?"), StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < files.Length; i++)
            {
                var file = files[i];
                XmlDocument document = new XmlDocument();
                document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", "yes"));
                var root = document.CreateElement("Vhosts");
                document.AppendChild(root);
                // Decode receives the prepared document by ref. The query below runs on whatever
                // document the variable holds afterwards.
                RALREMEX_Grammar.Decode(File.ReadAllBytes(file), ref document);

                var kname = "";
                // kname ends up as the last vhost_name value in the file, or "" when there is
                // none.
                foreach (XmlElement k in document.SelectNodes("//Vhosts/add"))
                {
                    switch (k.GetAttribute("key"))
                    {
                        case "vhost_name":
                            kname = k.GetAttribute("value");
                            break;
                    }
                }
                if (kname == vhost_name.Text)
                {
                    hostInUse = true;
                    break;
                }
                hostInUse = false;
            }
        }

        void StartInfo()
        {
            // Each call creates a new Valid, so earlier edits to _QueueServer are lost. Paths come
            // from the working directory. For example, "C:\app" gives Nginx_Dir "C:\app\Nginx\"
            // and RALREMEX_Dir "C:/app".
            _QueueServer = new Valid()
            {
                Nginx_Dir = String.Format(@"{0}\Nginx\", Directory.GetCurrentDirectory()),
                RALREMEX_Dir = String.Format(@"{0}", Directory.GetCurrentDirectory()),
                vhost_name = vhost_name.Text,
                proxy_timeout = proxy_timeout.Text,
                CustomLog = Switch_CustomLog.IsChecked == true ? "1" : "0",
                proxy_ip = proxy_ip.SelectedIndex.ToString(),
                proxy_port = proxy_port.Text,
            };
            // Strips one trailing backslash, so a drive root "C:\" becomes "C:".
            if (_QueueServer.RALREMEX_Dir.EndsWith("\\"))
                _QueueServer.RALREMEX_Dir = _QueueServer.RALREMEX_Dir.Substring(0, _QueueServer.RALREMEX_Dir.Length - 1);
            _QueueServer.RALREMEX_Dir = _QueueServer.RALREMEX_Dir.Replace("\\", "/");
            // Nodes are addressed by position, so the template order must not change: index 3
            // holds the domain, and index 1 of the error and access log documents holds the log
            // path. For example, the domain "D:\www" and the name "site" give
            // "D:/www/logs/site_error.log".
            _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[3].SetAttribute("value", vhost_domain.Text.Replace("\\", "/"));
            _QueueServer.ErrorlogXml.DocumentElement.SelectNodes("add")[1].SetAttribute("value", string.Format(@"{0}/logs/{1}_error.log", vhost_domain.Text.Replace("\\", "/"), vhost_name.Text));
            _QueueServer.AccesslogXml.DocumentElement.SelectNodes("add")[1].SetAttribute("value", string.Format(@"{0}/logs/{1}_access.log", vhost_domain.Text.Replace("\\", "/"), vhost_name.Text));

            if (proxy_object.Text.IndexOf(":") != -1)
            {
                _QueueServer.proxy_object = proxy_object.Text;
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[6].SetAttribute("value", "1");
            }
            else
            {
                _QueueServer.proxy_object = "127.0.0.1:8080";
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[6].SetAttribute("value", "2");
            }
            // The results of Set, Get and Configuration are stored in nodes 8, 12 and 14.
            _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[8].SetAttribute("value", _QueueServer.Set());
            _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[12].SetAttribute("value", _QueueServer.Get());
            _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[14].SetAttribute("value", _QueueServer.Configuration());
        }

        /// <summary>
        /// The status codes mean: "3" for edit mode, "2" for busy (dims the layout and disables
        /// Save), "1" for created, and any other value for idle. Each one writes text starting with
        /// "_" plus the domain into leave.Informat, which FillInfo shows.
        /// </summary>
        void SetStatus(string first)
        {
            string status;
            if (first == "3")
            {
                Modify.Visibility = Visibility.Collapsed;
                ASave.Visibility = Visibility.Visible;
                vhost_domain.IsEnabled = true;
                vhost_name.IsEnabled = true;
                status = string.Format(@"_{0}", vhost_domain.Text);
            }
            else if (first == "2")
            {
                ASave.IsEnabled = false;
                LayoutRoot.Opacity = 0.5;
                Modify.Content = "创建";
                status = string.Format(@"_{0}", vhost_domain.Text);
            }
            else if (first == "1")
            {
                Modify.Visibility = Visibility.Visible;
                ASave.Visibility = Visibility.Collapsed;
                LayoutRoot.Opacity = 1;
                status = string.Format(@"_{0}  创建成功，请停止与启动使之生效", vhost_domain.Text);
            }
            else
            {
                ASave.IsEnabled = true;
                LayoutRoot.Opacity = 1;
                status = string.Format(@"_{0}", vhost_domain.Text);
            }
            leave.Informat = status;
        }

        void RestartInfo(object task, RoutedEventArgs cust)
        {
            // StartInfo runs before SetDefaults, so _QueueServer is rebuilt from the form values
            // as they were before the reset.
            hostInUse = false;
            StartInfo();
            SetStatus("0");
            SetDefaults();
            Reset.Visibility = Visibility.Collapsed;
        }

        bool isDomain(string domains, string confFolder)
        {
            // Each comma-separated name must be a well-formed domain name; "*." may lead.
            foreach (string name in domains.Split(','))
            {
                // For example, "a.com,*.b.org" passes. "localhost" fails because at least one dot
                // is required, and " a.com" fails because of the space.
                if (!Regex.IsMatch(name, @"^(\*\.)?([A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?\.)+[A-Za-z0-9]([A-Za-z0-9-]{0,61}[A-Za-z0-9])?$"))
                    return false;
            }
            return true;
        }

        string vhosts_domain(string folder)
        {
            // The folder as VAHosts lists it: without the install folder in front.
            string root = _QueueServer.RALREMEX_Dir;
            folder = folder.Replace("\\", "/");
            // For example, root "C:/app" and folder "C:\app\Nginx\vhosts\web" give
            // "/Nginx/vhosts/web". The match is case-sensitive.
            return folder.StartsWith(root) ? folder.Substring(root.Length) : folder;
        }

        void CancelOrder(string server, string folder)
        {
            string dir = String.Format("{0}/{1}/{2}", _QueueServer.RALREMEX_Dir, server, folder);
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        static void SaveHost(XmlDocument xml, string file)
        {
            xml.Save(file);
        }

        void PatchInfo(object value, RoutedEventArgs b)
        {
            // A save is refused when hostInUse is true, when the name or domain contains a space,
            // when the alias is shorter than 4 characters, or when the name is empty. The default
            // alias "*" therefore always fails. Every case shows the same dialog.
            if (!(hostInUse || vhost_name.Text.IndexOf(" ") != -1 || vhost_domain.Text.IndexOf(" ") != -1 || vhost_alias.Text.Length < 4 || vhost_name.Text == ""))
            {
                var menu = new CommonDialog();
                // The domain check and the StartInfo refresh run only for aliases containing a
                // dot. Otherwise the _QueueServer from the last StartInfo is used.
                if (vhost_alias.Text.IndexOf(".") != -1)
                {
                    StartInfo();
                    if (!isDomain(vhost_alias.Text, _QueueServer.Nginx_Dir + "conf/"))
                    {
                        menu.SetText("*错误", "您的域名格式错误!请仔细检查!");
                        menu.Show();
                        return;
                    }
                }
                // Node positions: 0 holds the name, 1 the domain, 2 the alias, 5 the timeout, 7
                // the log flag ("1" or "0"), 9 the IP index, and 10 the port.
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[0].SetAttribute("value", vhost_name.Text);
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[1].SetAttribute("value", vhost_domain.Text);
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[2].SetAttribute("value", vhost_alias.Text);
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[5].SetAttribute("value", proxy_timeout.Text);
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[7].SetAttribute("value", Switch_CustomLog.IsChecked == true ? 1 + "" : 0 + "");
                if (proxy_object.Text.IndexOf(":") != -1)
                {
                    _QueueServer.proxy_object = proxy_object.Text;
                    _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[6].SetAttribute("value", 1 + "");
                }
                else
                {
                    _QueueServer.proxy_object = "127.0.0.1:8080";
                    _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[6].SetAttribute("value", 2 + "");
                }
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[8].SetAttribute("value", _QueueServer.Set());
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[9].SetAttribute("value", proxy_ip.SelectedIndex + "");
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[10].SetAttribute("value", proxy_port.Text);
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[12].SetAttribute("value", _QueueServer.Get());
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[14].SetAttribute("value", _QueueServer.Configuration());

                _QueueServer.vhost_alias = vhost_alias.Text;
                foreach (XmlElement vhosts in _QueueServer.ProxyXml.DocumentElement.SelectNodes("add"))
                {
                    if (vhosts.GetAttribute("key") == "vhost_alias")
                    {
                        // Commas become '?', so "a.com,b.com" is stored as "a.com?b.com". This
                        // replaces the raw alias if node 2 carries this key.
                        vhosts.SetAttribute("value", _QueueServer.vhost_alias.Replace(",", "?"));
                    }
                }

                _QueueServer.vhost_name = vhost_name.Text;
                foreach (XmlElement vhosts in _QueueServer.ProxyXml.DocumentElement.SelectNodes("add"))
                {
                    if (vhosts.GetAttribute("key") == "vhost_name")
                    {
                        vhosts.SetAttribute("value", _QueueServer.vhost_name);
                    }
                }

                #region 编码并写入配置文件
                if (!Directory.Exists(_QueueServer.Nginx_Dir + "vhosts\\"))
                    Directory.CreateDirectory(_QueueServer.Nginx_Dir + "vhosts\\");
                // Each save gets a new GUID, for example "<guid>_site.vs". Saving twice therefore
                // leaves two files, and RateInfo finds both.
                string hostFile = _QueueServer.Nginx_Dir + "vhosts\\" + Guid.NewGuid() + "_" + vhost_name.Text + ".vs";
                SaveHost(_QueueServer.ProxyXml, hostFile);
                #endregion 编码并写入配置文件

                #region "服务器第一运行时，删除配置文件。"
                // LogPath is joined directly to the file name, so it must end with a separator.
                // The old .lk file is removed before the new copy is written.
                if (File.Exists(ConfigurationManager.AppSettings["LogPath"] + "WELROTEC.lk"))
                    File.Delete(ConfigurationManager.AppSettings["LogPath"] + "WELROTEC.lk");
                #endregion "服务器第一运行时，删除配置文件。"

                // logXml
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[4].SetAttribute("value", _QueueServer.RALREMEX_Dir + "/Internal/append/page/logs/" + vhost_name.Text + "_error.html");
                // Nodes 4 and 5 are set after the .vs file was saved, so these html log paths
                // reach only the .lk copy. Node 5 replaces the timeout written above.
                _QueueServer.ProxyXml.DocumentElement.SelectNodes("add")[5].SetAttribute("value", _QueueServer.RALREMEX_Dir + "/Internal/append/page/logs/" + vhost_name.Text + "_access.html");

                _QueueServer.ProxyXml.Save(ConfigurationManager.AppSettings["LogPath"] + "WELROTEC.lk");

                // Outside the Vhosts layout, the name and domain fields are locked and the status
                // becomes "created". A VAHosts item is added with Tag "alias?domain" and selected
                // as the last entry.
                if (LayoutRoot.Uid != "Vhosts")
                {
                    vhost_domain.IsEnabled = false;
                    vhost_name.IsEnabled = false;
                    SetStatus("1");
                    Nginx_Method.VhostsDirectory(vhost_name.Text, true);

                    ComboBoxItem comboBoxItem = new ComboBoxItem()
                    {
                        Content = vhosts_domain(vhost_domain.Text).Replace("/", "\\"),
                        Style = (Style)Application.Current.FindResource("ComboBoxItemStyle"),
                        Tag = vhost_alias.Text + "?" + vhost_domain.Text
                    };
                    VAHosts.Items.Add(comboBoxItem);
                    VAHosts.SelectedIndex = VAHosts.Items.Count - 1;
                    SetDefaults();
                }
                else
                {
                    SetDefaults();
                }
            }
            else
            {
                var menuh = new CommonDialog();
                menuh.SetText("*错误", "您的域名格式错误!请仔细检查!");
                menuh.Show();
            }
        }
    }
}
