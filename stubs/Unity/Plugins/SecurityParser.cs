// Stand-in for Mono.Xml.SecurityParser (Unity's small XML reader): hands on to
// System.Security.SecurityElement.FromString.
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement _root;

        /// <summary>Reads the document; throws on XML that is not well formed, as the original does.</summary>
        public void LoadXml(string xml)
        {
            string text = xml?.Trim() ?? "";
            if (text.StartsWith("<?"))
            {
                int end = text.IndexOf("?>");
                text = end < 0 ? "" : text.Substring(end + 2).Trim();
            }
            _root = SecurityElement.FromString(text) ?? throw new XmlException("Not well-formed XML");
        }

        public SecurityElement ToXml() => _root;
    }
}
