/*
 * Prunes a back-of-book index document in place, then turns what remains into labelled entries
 * with the module ids they reference. CleanIndex runs a fixed sequence of XPath passes. These drop
 * entries, subentries and see-also links that have no xref, and strip ishref and ishtype from
 * headings that stay as text but carry no references. Those two attributes link the steps:
 * TransformIndexToList reads only indexentry children that still carry ishtype, so a stripped
 * heading yields no item. GetIndexFileName stands apart and maps a search prefix to a nested file
 * path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml;
using BridgeBase;

namespace BridgeBase.SmallClasses
{
    public class IndexProcessor
    {
        /// <summary>
        /// The order of passes matters. Tertiary entries are pruned and secondary headings stripped
        /// before the pass that removes secondary headings with no tertiary after them. Attributes
        /// are stripped before the final see-also check.
        /// </summary>
        public static void CleanIndex(XmlDocument index)
        {
            //removes unused index entries
            
            // xpath describing the element with its condition
            string xpath = "//indexentry[count(.//xref) = 0]";

            // An indexentry with no xref anywhere beneath it is removed whole, so every later pass
            // sees only entries that reference at least one module.
            _RemoveChildNodes(index, xpath, false);

            // A seealsoie is dropped when the element just before it has no xref beneath it.
            xpath = "//seealsoie[count(preceding-sibling::*[position()=1]//xref) = 0]";

            _RemoveChildNodes(index, xpath, false);

            xpath =
                "//indexentry/tertiaryie[@ishtype='ISHIndexTerm'][count(.//xref) = 0]";

            _RemoveChildNodes(index, xpath, false);

            xpath =
                "//indexentry/tertiaryie[@ishtype='ISHIndexSynonym'][count(following-sibling::seeie[position()=1]//xref) = 0]";

            // Synonym tertiaries are judged by the first seeie after them, and the node right
            // after each match is removed together with it.
            _RemoveChildNodes(index, xpath, true);

            xpath =
                "//indexentry/secondaryie[@ishtype='ISHIndexTerm'][count(.//xref) = 0]";

            // Secondary terms without references are kept as headings for any tertiaries below
            // them, so only ishref and ishtype are stripped.
            _RemoveXmlIshAttributes(index, xpath);

            xpath =
                "//indexentry/secondaryie[@ishtype='ISHIndexSynonym'][count(following-sibling::seeie[position()=1]//xref) = 0]";

            // Secondary synonyms whose seeie has no xref lose the adjacent next sibling node and
            // both attributes, leaving a plain heading.
            XmlNodeList nodes = index.SelectNodes(xpath);

            if (nodes != null)
                foreach (XmlNode node in nodes)
                {
                    if (node.NextSibling != null && node.ParentNode != null)
                        node.ParentNode.RemoveChild(node.NextSibling);

                    if (node.Attributes != null)
                    {
                        node.Attributes.Remove(node.Attributes["ishref"]);
                        node.Attributes.Remove(node.Attributes["ishtype"]);
                    }
                }

            xpath =
                "//indexentry/secondaryie[not (@ishtype)][not (name(following-sibling::*[position()=1]) = 'tertiaryie')]";

            // Any secondaryie now lacking ishtype, whether stripped above or never typed, is
            // removed unless its next element is a tertiaryie. For example, a stripped heading
            // followed directly by another secondaryie goes.
            _RemoveChildNodes(index, xpath, false);

            xpath =
                "//indexentry/primaryie[@ishtype='ISHIndexTerm'][count(.//xref) = 0]";

            // Primary headings are only stripped, never removed here; an entry that reaches this
            // pass still has an xref somewhere below it.
            _RemoveXmlIshAttributes(index, xpath);

            xpath =
                "//indexentry/primaryie[@ishtype='ISHIndexSynonym'][count(following-sibling::seeie[position()=1]//xref) = 0]";

            _RemoveXmlIshAttributes(index, xpath);

            // "See also entries that reference non-existent index entries"

            xpath = "//indexentry/seealsoie";
            // This runs last so that see-also targets stripped by the earlier passes no longer
            // count as existing.
            nodes = index.SelectNodes(xpath);

            if (nodes != null)
                foreach (XmlNode node in nodes)
                {

                    if (node.Attributes != null)
                    {
                        // Every seealsoie is expected to carry an ishref attribute.
                        var references = node.Attributes["ishref"].Value;

                        // The id goes through _ToXPathLiteral so that apostrophes or quotation
                        // marks in it cannot end the XPath string early.
                        var xps = "//indexentry/*[@ishtype='ISHIndexTerm'][@ishref=" + _ToXPathLiteral(references) + "]";
                        XmlNodeList ns = index.SelectNodes(xps);
                        if (ns != null && ns.Count == 0)
                            if (node.ParentNode != null)
                                node.ParentNode.RemoveChild(node);
                    }
                }
        }

        /// <summary>
        /// XPath 1.0 string literals have no escape character. A value is wrapped in whichever
        /// quote it lacks, or split with concat when it holds both: a'b"c becomes concat('a', "'",
        /// 'b"c').
        /// </summary>
        private static string _ToXPathLiteral(string value)
        {
            if (value == null)
                return "''";

            if (value.IndexOf('\'') == -1)
                return "'" + value + "'";

            if (value.IndexOf('"') == -1)
                return "\"" + value + "\"";

            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }

        /// <summary>
        /// The element and its text stay in place, but without ishtype it is skipped by
        /// TransformIndexToList and by the see-also target lookup, which both select on that
        /// attribute.
        /// </summary>
        private static void _RemoveXmlIshAttributes(XmlDocument index, string xpath)
        {
            XmlNodeList nodes = index.SelectNodes(xpath);
            if (nodes != null)
                foreach (XmlNode node in nodes)
                {
                    if (node.Attributes != null)
                    {
                        node.Attributes.Remove(node.Attributes["ishref"]);
                        node.Attributes.Remove(node.Attributes["ishtype"]);
                    }
                }
        }

        private static void _RemoveChildNodes(XmlDocument index, string xpath, bool shouldRemoveNextSibling)
        {
            XmlNodeList nodes = index.SelectNodes(xpath);
            if (nodes != null)
                foreach (XmlNode node in nodes)
                {
                    // A node already detached, for example as the next sibling removed for an
                    // earlier match, has no parent and is skipped.
                    if (node.ParentNode == null)
                        continue;

                    // The sibling is removed before the node itself, because once the node is
                    // detached it no longer reports a NextSibling.
                    if (shouldRemoveNextSibling && node.NextSibling != null)
                    {
                        node.ParentNode.RemoveChild(node.NextSibling);
                    }
                    node.ParentNode.RemoveChild(node);
                }
        }

        /// <summary>
        /// Appends one IndexInfo for each indexentry child carrying ishtype to the caller's list.
        /// The list is not cleared first, and an item may have no references.
        /// </summary>
        public static void TransformIndexToList(XmlDocument poIndexXML, List<IndexInfo> result)
        {
            // selects only these entries that have successors (in particular clean index ends here)
            XmlNodeList nodes = poIndexXML.SelectNodes("//indexentry/*[@ishtype]");
            if (nodes != null)
                foreach (XmlNode element in nodes)
                {
                    string index = "";

                    // Labels join the heading levels with spaces. Primary "Brakes", secondary
                    // "Front" and tertiary "Pads" give "Brakes Front Pads", while the secondary
                    // alone gives "Brakes Front".
                    if (element.Name == "primaryie")
                    {
                        index = element.InnerText.Trim();
                    }
                    else
                    {
                        // secondry parent is a primary
                        XmlNode parent = element.SelectSingleNode("../primaryie");
                        if (parent != null)
                            index = parent.InnerText.Trim() + " ";

                        if (element.Name == "secondaryie")
                        {
                            index += element.InnerText.Trim();
                        }
                        else
                        {
                            // a tertiary parent is a secondry
                            XmlNode prev = element.SelectSingleNode("preceding-sibling::secondaryie[position()=1]");
                            if (prev != null)
                                index = index + prev.InnerText.Trim() + " ";

                            if (element.Name == "tertiaryie")
                            {
                                index += element.InnerText.Trim();
                            }
                        }
                    }

                    XmlNode itemsParent;
                    // Terms hold their xrefs themselves. Synonyms take them from the first seeie
                    // after them, and a synonym with no such seeie gets an empty reference list.
                    if (element.Attributes != null && element.Attributes["ishtype"].Value == "ISHIndexTerm")
                        itemsParent = element;

                    else
                        itemsParent = element.SelectSingleNode("following-sibling::seeie[position()=1]");

                    // Used as a set: assigning the same key twice keeps one entry, so each module
                    // id appears once per item.
                    IDictionary modules = new HybridDictionary();

                    if (itemsParent != null)
                    {
                        XmlNodeList references = itemsParent.SelectNodes(".//xref");
                        if (references != null)
                            foreach (XmlNode reference in references)
                            {
                                if (reference.Attributes == null)
                                    continue;
                                // Example: linkend "#mod7#ctx2" trims to "mod7#ctx2" and is cut at
                                // the remaining '#' to "mod7", so references to one module in
                                // different contexts merge.
                                var moduleId = reference.Attributes["linkend"].Value.Trim(new char[] { '#' });
                                // for moduleData context='first-reference' - uses linkend as #modId#context-id => we will have the refs modules as duplicates
                                int iend = moduleId.IndexOf('#');
                                if (iend != -1)
                                    moduleId = moduleId.Substring(0, iend);

                                modules[moduleId] = null;
                            }
                    }

                    List<string> refs = new List<string>();

                    foreach (string moduleId in modules.Keys)
                        refs.Add(moduleId);

                    IndexInfo temp = new IndexInfo(index, refs);
                    result.Add(temp);
                }
        }

        /// <summary>
        /// Builds a path with one folder level for each leading character of the search text.
        /// </summary>
        public static string GetIndexFileName(string language, string indexSearch, string moduleIndexPath, int moduleIndexPathDepth)
        {
            var path = moduleIndexPath + @"\" + language;

            if (indexSearch.Length == 0)
                return path + @"\index.xml";

            // Only the first moduleIndexPathDepth characters count; a depth of 0 yields just the
            // language folder name plus ".xml".
            int len = Math.Min(moduleIndexPathDepth, indexSearch.Length);
            byte[] unicodeBytes = System.Text.Encoding.Unicode.GetBytes(indexSearch.ToCharArray(0, len));

            // UTF-16 little-endian gives two bytes per code unit, and printing the high byte first
            // writes each unit as four hex digits. Root P, language en, search "ab" and depth 3
            // give P\en\0061\0062.xml.
            for (int i = 0; i < unicodeBytes.GetLength(0); i += 2)
            {
                path += String.Format(@"\{0:X2}{1:X2}", unicodeBytes[i + 1], unicodeBytes[i]);
            }

            return path + ".xml";
        }
    }
}
