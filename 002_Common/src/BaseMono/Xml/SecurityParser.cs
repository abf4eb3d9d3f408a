/*
 * Builds a SecurityElement tree by streaming the XML through XmlReader while keeping a stack of
 * open elements. Each start tag becomes a child of the element on top of the stack, or the root
 * when the stack is empty. Non-empty elements are pushed and are popped by their end tag. Text is
 * added to the element on top. ToXml hands back the root from the last LoadXml.
 */
using System.IO;
using System.Security;
using System.Xml;

namespace BaseMono.Xml
{
    /// <summary>
    /// Parses an XML document into a System.Security.SecurityElement tree (tags, attributes, text
    /// and child elements; comments, declarations and processing instructions are skipped).
    /// </summary>
    public class SecurityParser
    {
        private SecurityElement m_root;

        /// <summary>
        /// Throws XmlException on malformed XML.
        /// </summary>
        public void LoadXml(string xml)
        {
            // Cleared first so that content with no element leaves ToXml returning null rather
            // than the previous document's root.
            m_root = null;
            var settings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, IgnoreComments = true, IgnoreProcessingInstructions = true };
            using (var reader = XmlReader.Create(new StringReader(xml), settings))
            {
                var stack = new System.Collections.Generic.Stack<SecurityElement>();
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            var e = new SecurityElement(reader.Name);
                            // Read before visiting the attributes, because MoveToNextAttribute
                            // moves the reader off the element node and IsEmptyElement then no
                            // longer describes the element.
                            bool empty = reader.IsEmptyElement;
                            while (reader.MoveToNextAttribute())
                                e.AddAttribute(reader.Name, SecurityElement.Escape(reader.Value));
                            if (stack.Count > 0)
                                stack.Peek().AddChild(e);
                            else
                                m_root = e;
                            // A self-closing tag such as <a/> produces no EndElement, so pushing
                            // it would leave it open and make its later siblings into its
                            // children.
                            if (!empty)
                                stack.Push(e);
                            break;
                        case XmlNodeType.EndElement:
                            stack.Pop();
                            break;
                        case XmlNodeType.Text:
                        case XmlNodeType.CDATA:
                            if (stack.Count > 0)
                                stack.Peek().Text = SecurityElement.Escape(stack.Peek().Text + reader.Value);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Null before any load, or when the content held no element.
        /// </summary>
        public SecurityElement ToXml()
        {
            return m_root;
        }
    }
}
