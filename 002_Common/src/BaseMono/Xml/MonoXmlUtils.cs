/*
 * Loads XML from a file or a string into a SecurityParser tree, and writes SecurityElement trees
 * back out as text. LoadXml checks the path and passes the file text to LoadXmlFromContent, which
 * turns a parse exception into a logged error and a null result, so callers test for null.
 */
using System;
using System.Collections;
using System.IO;
using System.Security;

namespace BaseMono.Xml
{
    public static class MonoXmlUtils
    {
        /// <summary>
        /// Null when the file is missing or is not well-formed XML (logged).
        /// </summary>
        public static SecurityParser LoadXml(string path)
        {
            // A null or empty path, or a file that is not there, returns null without logging.
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            return LoadXmlFromContent(File.ReadAllText(path));
        }

        public static SecurityParser LoadXmlFromContent(string content)
        {
            if (string.IsNullOrEmpty(content))
                return null;
            try
            {
                var sp = new SecurityParser();
                // This throws on malformed XML, and the catch below turns that into null.
                sp.LoadXml(content);
                return sp;
            }
            catch (Exception e)
            {
                LogFile.Instance.LogError("LoadXml failed: {0}", e.Message);
                return null;
            }
        }

        public static void SaveXml(string path, SecurityElement root)
        {
            // A null root writes nothing and leaves any existing file as it is.
            if (root != null)
                File.WriteAllText(path, root.ToString());
        }

        /// <summary>
        /// Adds the attribute, or replaces its value when it is already there.
        /// </summary>
        public static void SetAttribute(this SecurityElement se, string name, string value)
        {
            // An element without attributes has a null table, so one is created and assigned back;
            // a null value is stored as an empty string.
            var attributes = se.Attributes ?? new Hashtable();
            attributes[name] = SecurityElement.Escape(value ?? string.Empty);
            se.Attributes = attributes;
        }
    }
}
