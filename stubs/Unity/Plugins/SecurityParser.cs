// Stand-in for Mono.Xml.SecurityParser (Unity's small XML reader): hands on to
// System.Security.SecurityElement, read with System.Xml.
using System.Security;
using System.Xml;

namespace Mono.Xml
{
    public class SecurityParser
    {
        private SecurityElement _root;

        /// <summary>Reads the document; throws on XML that is not well formed, as the original does.
        /// (SecurityElement.FromString answers null for everything on .NET, so System.Xml reads it.)</summary>
        public void LoadXml(string xml)
        {
            var document = new XmlDocument();
            document.LoadXml(xml ?? "");
            _root = Convert(document.DocumentElement);
        }

        private static SecurityElement Convert(XmlElement element)
        {
            var result = new SecurityElement(element.Name);
            foreach (XmlAttribute attribute in element.Attributes)
                result.AddAttribute(attribute.Name, SecurityElement.Escape(attribute.Value));
            foreach (XmlNode node in element.ChildNodes)
            {
                if (node is XmlElement child) result.AddChild(Convert(child));
                else if (node is XmlText || node is XmlCDataSection) result.Text = SecurityElement.Escape((result.Text ?? "") + node.Value);
            }
            return result;
        }

        public SecurityElement ToXml() => _root;
    }
}
