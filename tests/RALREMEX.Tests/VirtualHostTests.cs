using System;
using System.IO;
using System.Xml;
using RALREMEX.Internal;
using RALREMEX_HelpResource;
using Xunit;

namespace RALREMEX.Tests
{
    public class VirtualHostTests
    {
        [Fact]
        public void SavedHostIsFoundAndReadBackByName()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A missing folder yields an empty listing rather than an exception.
            Assert.Equal("", Nginx_Method.VhostsSelect(folder, true));
            Directory.CreateDirectory(folder);
            try
            {
                Assert.Equal("", Nginx_Method.VhostsSelect(folder, true));

                var valid = new Valid();
                ((XmlElement)valid.ProxyXml.DocumentElement.SelectNodes("add")[0]).SetAttribute("value", "site");
                // The GUID prefix keeps the file name unique, and the name ends in "_site.vs".
                valid.ProxyXml.Save(Path.Combine(folder, Guid.NewGuid() + "_site.vs"));

                // Entries are separated by '?'. One saved host gives one entry, which is a
                // readable file path.
                string[] listing = Nginx_Method.VhostsSelect(folder, true).Split('?');
                Assert.Single(listing);
                XmlDocument document = new XmlDocument();
                // The Vhosts root exists before decoding so that "//Vhosts/add" can match the
                // decoded entries.
                document.AppendChild(document.CreateElement("Vhosts"));
                RALREMEX_Grammar.Decode(File.ReadAllBytes(listing[0]), ref document);
                var name = (XmlElement)document.SelectNodes("//Vhosts/add")[0];
                Assert.Equal("vhost_name", name.GetAttribute("key"));
                Assert.Equal("site", name.GetAttribute("value"));
                // The path is built from the current directory, not from the listed folder.
                Assert.Equal(Path.Combine(Directory.GetCurrentDirectory(), "Nginx", "vhosts", "site"), Nginx_Method.VhostsDirectory("site", false));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void TemplateHoldsTheKeysReadByPosition()
        {
            var valid = new Valid { proxy_object = "127.0.0.1:8081" };
            var adds = valid.ProxyXml.DocumentElement.SelectNodes("add");
            // The position checks below rely on exactly fifteen entries.
            Assert.Equal(15, adds.Count);
            foreach (var (position, key) in new[] { (0, "vhost_name"), (2, "vhost_alias"), (5, "proxy_timeout"),
                (7, "CustomLog_static"), (8, "proxy_object"), (9, "proxy_ip"), (10, "proxy_port") })
                Assert.Equal(key, ((XmlElement)adds[position]).GetAttribute("key"));
            // The proxy_ip default must parse as an integer.
            Assert.Equal(0, Convert.ToInt32(((XmlElement)adds[9]).GetAttribute("value")));

            ((XmlElement)valid.ErrorlogXml.DocumentElement.SelectNodes("add")[1]).SetAttribute("value", "web/logs/site_error.log");
            ((XmlElement)valid.AccesslogXml.DocumentElement.SelectNodes("add")[1]).SetAttribute("value", "web/logs/site_access.log");
            Assert.Equal("127.0.0.1:8081", valid.Set());
            Assert.Equal("web/logs/site_error.log", valid.Get());
            Assert.Equal("web/logs/site_access.log", valid.Configuration());
        }
    }
}
