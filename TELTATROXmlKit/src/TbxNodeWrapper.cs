using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

namespace TELTATRO.XmlKit
{
    /// <summary>
    /// Reads and writes the TBX-Basic data categories of termEntry, langSet and tig elements as
    /// extensions on XmlNode. A field is one child element of the node, picked by its type
    /// attribute (e.g. &lt;termNote type="partOfSpeech"&gt;); setting an empty or null value
    /// removes it, and reading a missing one gives an empty string.
    /// </summary>
    public static class TbxNodeWrapper
    {
        const string DateFormat = "yyyy-MM-dd'T'HH:mm:ss";

        #region langSet

        /// <summary>
        /// The language of a langSet (its xml:lang), or null when it is missing or unknown.
        /// </summary>
        public static XmlLanguage GetTbxLanguage(this XmlNode langSet)
        {
            return XmlLanguageManager.Shared[langSet.GetAttributeString("xml:lang", null)];
        }

        /// <summary>
        /// Sets xml:lang to the language's code; null removes it.
        /// </summary>
        public static void SetTbxLanguage(this XmlNode langSet, XmlLanguage language)
        {
            langSet.SetAttributeString("xml:lang", language == null ? null : language.Code);
        }

        /// <summary>
        /// The node's definition (descrip type="definition") under the key "Definition"; empty
        /// when it has none.
        /// </summary>
        public static IDictionary<string, string> GetTbxDefinition(this XmlNode node)
        {
            var result = new Dictionary<string, string>();
            XmlNode descrip = GetField(node, "descrip", "definition");
            if (descrip != null)
                result.Add("Definition", descrip.InnerText);
            return result;
        }

        public static void SetTbxDefinition(this XmlNode node, string definition)
        {
            SetField(node, "descrip", "definition", definition);
        }

        /// <summary>
        /// The terms of a langSet's tigs, joined by ", "; empty terms and tigs marked for
        /// deletion are left out.
        /// </summary>
        public static string GetTbxTermList(this XmlNode langSet)
        {
            var terms = new List<string>();
            foreach (XmlNode tig in langSet.LookupChildren("tig"))
            {
                string term = GetTbxTermText(tig);
                if (term.Length > 0 && !tig.ShouldDelete())
                    terms.Add(term);
            }
            return string.Join(", ", terms.ToArray());
        }

        #endregion

        #region termEntry

        /// <summary>
        /// One line for a termEntry: "Language: term, term; Language: term" over its langSets,
        /// leaving out the excluded languages (null items are ignored) and langSets marked for
        /// deletion.
        /// </summary>
        public static string ToTbxTermEntrySummary(this XmlNode termEntry, XmlLanguage[] excluded)
        {
            var summary = new StringBuilder();
            foreach (XmlNode langSet in termEntry.LookupChildren("langSet"))
            {
                if (langSet.ShouldDelete())
                    continue;
                string code = langSet.GetAttributeString("xml:lang", string.Empty);
                if (IsExcluded(code, excluded))
                    continue;
                string terms = GetTbxTermList(langSet);
                if (terms.Length == 0)
                    continue;
                if (summary.Length > 0)
                    summary.Append("; ");
                summary.Append(XmlLanguageManager.Shared.GetFullName(code)).Append(": ").Append(terms);
            }
            return summary.ToString();
        }

        static bool IsExcluded(string code, XmlLanguage[] excluded)
        {
            if (excluded != null)
            {
                foreach (XmlLanguage language in excluded)
                {
                    if (language != null && string.Equals(language.Code, code, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The target of the node's cross reference (ref type="crossReference"), or null.
        /// </summary>
        public static string GetTbxReferenceTarget(this XmlNode node)
        {
            XmlNode reference = GetField(node, "ref", "crossReference");
            return reference == null ? null : reference.GetAttributeString("target", null);
        }

        /// <summary>
        /// Points the node's cross reference at target; null removes the reference.
        /// </summary>
        public static void SetTbxReferenceTarget(this XmlNode node, string target)
        {
            XmlNode reference = GetField(node, "ref", "crossReference");
            if (target == null)
            {
                if (reference != null)
                    reference.RemoveNode();
                return;
            }
            if (reference == null)
                reference = AddField(node, "ref", "crossReference");
            reference.SetAttributeString("target", target);
        }

        /// <summary>
        /// Records when the node was last changed (transacGrp with transac "modification").
        /// </summary>
        public static void SetTbxEditDate(this XmlNode node, DateTime date)
        {
            SetTransaction(node, "modification", date);
        }

        /// <summary>
        /// Records when the node was made (transacGrp with transac "origination").
        /// </summary>
        public static void SetTbxCreationDate(this XmlNode node, DateTime date)
        {
            SetTransaction(node, "origination", date);
        }

        #endregion

        #region tig

        /// <summary>
        /// The text of the tig's term element.
        /// </summary>
        public static string GetTbxTermText(this XmlNode tig)
        {
            XmlNode term = tig.LookupChild("term");
            return term == null ? string.Empty : term.InnerText;
        }

        /// <summary>
        /// Sets the text of the tig's term element, which is always kept (empty when text is null).
        /// </summary>
        public static void SetTbxTermText(this XmlNode tig, string text)
        {
            XmlNode term = tig.LookupChild("term");
            if (term == null)
                term = Insert(tig, tig.OwnerDocument.CreateElement("term"));
            term.InnerText = text ?? string.Empty;
        }

        public static string GetTbxSource(this XmlNode tig) { return GetFieldText(tig, "admin", "source"); }
        public static void SetTbxSource(this XmlNode tig, string value) { SetField(tig, "admin", "source", value); }

        public static string GetTbxContext(this XmlNode tig) { return GetFieldText(tig, "descrip", "context"); }
        public static void SetTbxContext(this XmlNode tig, string value) { SetField(tig, "descrip", "context", value); }

        public static string GetTbxProject(this XmlNode tig) { return GetFieldText(tig, "admin", "projectSubset"); }
        public static void SetTbxProject(this XmlNode tig, string value) { SetField(tig, "admin", "projectSubset", value); }

        public static string GetTbxCustomer(this XmlNode tig) { return GetFieldText(tig, "admin", "customerSubset"); }
        public static void SetTbxCustomer(this XmlNode tig, string value) { SetField(tig, "admin", "customerSubset", value); }

        public static string GetTbxGeography(this XmlNode tig) { return GetFieldText(tig, "termNote", "geographicalUsage"); }
        public static void SetTbxGeography(this XmlNode tig, string value) { SetField(tig, "termNote", "geographicalUsage", value); }

        public static string GetTbxGender(this XmlNode tig) { return GetFieldText(tig, "termNote", "grammaticalGender"); }
        public static void SetTbxGender(this XmlNode tig, string value) { SetField(tig, "termNote", "grammaticalGender", value); }

        public static string GetTbxUsage(this XmlNode tig) { return GetFieldText(tig, "termNote", "administrativeStatus"); }
        public static void SetTbxUsage(this XmlNode tig, string value) { SetField(tig, "termNote", "administrativeStatus", value); }

        public static string GetTbxTermType(this XmlNode tig) { return GetFieldText(tig, "termNote", "termType"); }
        public static void SetTbxTermType(this XmlNode tig, string value) { SetField(tig, "termNote", "termType", value); }

        public static string GetTbxPartOfSpeech(this XmlNode tig) { return GetFieldText(tig, "termNote", "partOfSpeech"); }
        public static void SetTbxPartOfSpeech(this XmlNode tig, string value) { SetField(tig, "termNote", "partOfSpeech", value); }

        public static string GetTbxLocation(this XmlNode tig) { return GetFieldText(tig, "termNote", "termLocation"); }
        public static void SetTbxLocation(this XmlNode tig, string value) { SetField(tig, "termNote", "termLocation", value); }

        #endregion

        #region fields

        /// <summary>
        /// The first child element named element with the given type attribute, or null.
        /// </summary>
        static XmlNode GetField(XmlNode node, string element, string type)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.Name == element && child.GetAttributeString("type", null) == type)
                    return child;
            }
            return null;
        }

        static string GetFieldText(XmlNode node, string element, string type)
        {
            XmlNode field = GetField(node, element, type);
            return field == null ? string.Empty : field.InnerText;
        }

        static void SetField(XmlNode node, string element, string type, string value)
        {
            XmlNode field = GetField(node, element, type);
            if (string.IsNullOrEmpty(value))
            {
                if (field != null)
                    field.RemoveNode();
                return;
            }
            if (field == null)
                field = AddField(node, element, type);
            field.InnerText = value;
        }

        static XmlNode AddField(XmlNode node, string element, string type)
        {
            XmlElement field = node.OwnerDocument.CreateElement(element);
            field.SetAttribute("type", type);
            return Insert(node, field);
        }

        static void SetTransaction(XmlNode node, string transaction, DateTime date)
        {
            XmlNode group = null;
            foreach (XmlNode g in node.LookupChildren("transacGrp"))
            {
                XmlNode transac = GetField(g, "transac", "transactionType");
                if (transac != null && transac.InnerText == transaction)
                {
                    group = g;
                    break;
                }
            }
            if (group == null)
            {
                group = Insert(node, node.OwnerDocument.CreateElement("transacGrp"));
                XmlNode transac = group.AddChild("transac");
                transac.SetAttributeString("type", "transactionType");
                transac.InnerText = transaction;
            }
            group.AquireChild("date").InnerText = date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Adds child where TBX wants it: term first, termNotes after the term, other fields
        /// before the first nested langSet or tig, else at the end.
        /// </summary>
        static XmlNode Insert(XmlNode node, XmlNode child)
        {
            XmlNode after = null;
            if (child.Name == "term" || child.Name == "termNote")
            {
                foreach (XmlNode c in node.ChildNodes)
                {
                    if (c.Name == "term" || (child.Name == "termNote" && c.Name == "termNote"))
                        after = c;
                }
                return after == null ? node.PrependChild(child) : node.InsertAfter(child, after);
            }
            foreach (XmlNode c in node.ChildNodes)
            {
                if (c.Name == "langSet" || c.Name == "tig" || c.Name == "ntig")
                    return node.InsertBefore(child, c);
            }
            return node.AppendChild(child);
        }

        #endregion
    }
}
