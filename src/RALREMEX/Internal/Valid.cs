using System.Xml;

namespace RALREMEX.Internal
{
    /// <summary>
    /// One virtual host as the editor builds it. The "add" children of ProxyXml are written by
    /// position and read by key, so each position holds the key that is read there.
    /// </summary>
    public class Valid
    {
        public string Nginx_Dir { get; set; }
        public string RALREMEX_Dir { get; set; }
        public string vhost_name { get; set; }
        public string vhost_alias { get; set; }
        public string proxy_timeout { get; set; }
        public string CustomLog { get; set; }
        public string proxy_ip { get; set; }
        public string proxy_port { get; set; }
        public string proxy_object { get; set; }

        /// <summary>
        /// Readers find these entries by position and writers by key, so reordering or inserting
        /// entries breaks both. The initializer runs once per instance, so each Valid edits its own
        /// copy.
        /// </summary>
        public XmlDocument ProxyXml { get; } = Template(@"<Vhosts>
  <add key=""vhost_name"" value="""" />
  <add key=""vhost_domain"" value="""" />
  <add key=""vhost_alias"" value="""" />
  <add key=""vhost_root"" value="""" />
  <add key=""error_page"" value="""" />
  <add key=""proxy_timeout"" value=""30"" />
  <add key=""proxy_mode"" value=""1"" />
  <add key=""CustomLog_static"" value=""0"" />
  <add key=""proxy_object"" value=""127.0.0.1:8080"" />
  <add key=""proxy_ip"" value=""0"" />
  <add key=""proxy_port"" value=""8080"" />
  <add key=""proxy_header"" value="""" />
  <add key=""error_log"" value="""" />
  <add key=""log_format"" value="""" />
  <add key=""access_log"" value="""" />
</Vhosts>");

        public XmlDocument ErrorlogXml { get; } = Template(@"<error_log>
  <add key=""level"" value=""error"" />
  <add key=""file"" value="""" />
</error_log>");

        public XmlDocument AccesslogXml { get; } = Template(@"<access_log>
  <add key=""format"" value=""combined"" />
  <add key=""file"" value="""" />
</access_log>");

        /// <summary>
        /// Returns the proxy_object property, not the template's proxy_object entry, which keeps
        /// its default until written.
        /// </summary>
        public string Set()
        {
            return proxy_object;
        }

        public string Get()
        {
            // Index 1 is the "file" entry, which is empty until set.
            return ErrorlogXml.DocumentElement.SelectNodes("add")[1].Attributes["value"].Value;
        }

        public string Configuration()
        {
            // Index 1 is the "file" entry, as in Get.
            return AccesslogXml.DocumentElement.SelectNodes("add")[1].Attributes["value"].Value;
        }

        /// <summary>
        /// Runs inside the property initializers, so a malformed template makes construction throw.
        /// </summary>
        static XmlDocument Template(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml);
            return document;
        }
    }
}
