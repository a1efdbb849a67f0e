using System.Linq;
using HtmlAgilityPack;

namespace WelvoTec.WelneNor.CrossPlatform.Utility
{
    public static class HtmlSanatiser
    {
        /// <summary>
        /// Keeps the text of an HTML fragment and its links as bare &lt;a&gt; tags; line breaks
        /// become new lines, scripts, styles and comments go, other tags leave their text, and
        /// entities are decoded.
        /// </summary>
        public static string Sanitize(string html)
        {
            var document = new HtmlDocument();
            document.LoadHtml(html);
            foreach (var node in document.DocumentNode.Descendants().Reverse().ToList())
            {
                if (node.Name == "a")
                    node.Attributes.RemoveAll();
                else if (node.Name == "br")
                    node.ParentNode.ReplaceChild(document.CreateTextNode("\n"), node);
                else if (node.Name == "script" || node.Name == "style" || node.NodeType == HtmlNodeType.Comment)
                    node.Remove();
                else if (node.NodeType == HtmlNodeType.Element)
                    node.ParentNode.RemoveChild(node, true);
            }
            return HtmlEntity.DeEntitize(document.DocumentNode.InnerHtml);
        }
    }
}
