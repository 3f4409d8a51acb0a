using System.IO;
using System.Xml;

namespace RALREMEX_HelpResource
{
    public static class RALREMEX_Grammar
    {
        /// <summary>
        /// Reads a saved host (a .vs file, plain XML) back into the document.
        /// </summary>
        public static void Decode(byte[] data, ref XmlDocument document)
        {
            document.Load(new MemoryStream(data));
        }
    }
}
