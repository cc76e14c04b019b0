// Stands in for the host's XML tree nodes (catjsyxmlapp): ICATXml, CATXmlDefaultNode and CATXMLNode,
// an element with attributes, text and child elements that prints itself as XML text.
using System.Collections.Generic;
using System.Text;

namespace com.quavanex.catjsystem.catjsyxmlapp
{
    /// <summary>A piece of an XML tree: prints itself at a given indentation.</summary>
    public interface ICATXml
    {
        void print(StringBuilder oOut, int iIndent);
    }

    /// <summary>An element: name, attributes in order, children (elements or text).</summary>
    public class CATXmlDefaultNode : ICATXml
    {
        private sealed class Text : ICATXml
        {
            public string _text;
            public Text(string iText) { _text = iText; }
            public void print(StringBuilder oOut, int iIndent) { oOut.Append(escape(_text)); }
        }

        protected string _name;
        protected List<KeyValuePair<string, string>> _attrs = new List<KeyValuePair<string, string>>();
        protected List<ICATXml> _children = new List<ICATXml>();

        public CATXmlDefaultNode(string iName) { _name = iName; }

        public virtual void addChild(ICATXml iChild) { _children.Add(iChild); }

        /// <summary>Sets an attribute, replacing its value when it is already there.</summary>
        public virtual void setAttr(string iName, string iValue)
        {
            int i = _attrs.FindIndex(a => a.Key == iName);
            if (i >= 0) _attrs[i] = new KeyValuePair<string, string>(iName, iValue);
            else _attrs.Add(new KeyValuePair<string, string>(iName, iValue));
        }

        /// <summary>Replaces the text of the element by iText, after its child elements.</summary>
        public virtual void setContent(string iText)
        {
            _children.RemoveAll(c => c is Text);
            if (iText != null) _children.Add(new Text(iText));
        }

        /// <summary>Replaces the text of the element by iText, before its child elements.</summary>
        public virtual void setFirstContent(string iText)
        {
            _children.RemoveAll(c => c is Text);
            if (iText != null) _children.Insert(0, new Text(iText));
        }

        public void print(StringBuilder oOut, int iIndent)
        {
            oOut.Append(' ', iIndent).Append('<').Append(_name);
            foreach (KeyValuePair<string, string> a in _attrs)
                oOut.Append(' ').Append(a.Key).Append("=\"").Append(escape(a.Value)).Append('"');
            if (_children.Count == 0) { oOut.Append("/>\n"); return; }
            oOut.Append('>');
            bool elements = _children.Exists(c => !(c is Text));
            if (elements) oOut.Append('\n');
            foreach (ICATXml c in _children)
            {
                if (elements && c is Text) oOut.Append(' ', iIndent + 2);
                c.print(oOut, iIndent + 2);
                if (elements && c is Text) oOut.Append('\n');
            }
            if (elements) oOut.Append(' ', iIndent);
            oOut.Append("</").Append(_name).Append(">\n");
        }

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            print(s, 0);
            return s.ToString();
        }

        private static string escape(string iText)
        {
            if (iText == null) return "";
            return iText.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }
    }

    /// <summary>The element type the callers build trees with.</summary>
    public class CATXMLNode : CATXmlDefaultNode
    {
        public CATXMLNode(string iName) : base(iName) { }

        public virtual void addNode(CATXMLNode iNode) { addChild(iNode); }
    }
}
