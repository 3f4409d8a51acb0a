using System;
using System.IO;
using System.Linq;

namespace RALREMEX.Internal
{
    public static class Nginx_Method
    {
        /// <summary>
        /// The saved hosts (*.vs) in folder joined by '?', as full paths or as file names; "" when
        /// there is none or the folder is missing.
        /// </summary>
        public static string VhostsSelect(string folder, bool fullPath)
        {
            if (!Directory.Exists(folder))
                return "";
            var files = Directory.GetFiles(folder, "*.vs");
            return String.Join("?", fullPath ? files : files.Select(Path.GetFileName));
        }

        /// <summary>
        /// The host's folder in Nginx\vhosts\ of the current directory, made when create is true.
        /// </summary>
        public static string VhostsDirectory(string name, bool create)
        {
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "Nginx", "vhosts", name);
            if (create && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
