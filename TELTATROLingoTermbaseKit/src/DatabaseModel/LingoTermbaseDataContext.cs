using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Linq;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.LinqKit;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// The tables of a termbase file and the conversions between its rows and TBX: termEntry
    /// (concept, id "eid" + row id), langSet, tig (term, "tid" + row id), refObject (user,
    /// "usr" + row id). Ids that start with "new" name rows still to be inserted. Changes are
    /// queued until SubmitChanges.
    /// </summary>
    public class LingoTermbaseDataContext : SharedDataContext
    {
        internal const string ConceptIdPrefix = "eid";
        internal const string TermIdPrefix = "tid";
        internal const string UserIdPrefix = "usr";
        const string OriginationTransaction = "origination";

        readonly Dictionary<string, Language> mNewLanguages = new Dictionary<string, Language>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Customer> mNewCustomers = new Dictionary<string, Customer>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Project> mNewProjects = new Dictionary<string, Project>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<Type, object> mPickLists = new Dictionary<Type, object>();
        readonly List<Action> mReferencesToNewRows = new List<Action>();

        public LingoTermbaseDataContext(IDbConnection connection)
            : base(connection)
        {
        }

        public Table<Concept> Concepts { get { return GetTable<Concept>(); } }
        public Table<Term> Terms { get { return GetTable<Term>(); } }
        public Table<ConceptTerm> ConceptTerms { get { return GetTable<ConceptTerm>(); } }
        public Table<Definition> Definitions { get { return GetTable<Definition>(); } }
        public Table<Language> Languages { get { return GetTable<Language>(); } }
        public Table<User> Users { get { return GetTable<User>(); } }
        public Table<Customer> Customers { get { return GetTable<Customer>(); } }
        public Table<Project> Projects { get { return GetTable<Project>(); } }
        public Table<PartOfSpeech> PartOfSpeeches { get { return GetTable<PartOfSpeech>(); } }
        public Table<TermType> TermTypes { get { return GetTable<TermType>(); } }
        public Table<Gender> Genders { get { return GetTable<Gender>(); } }
        public Table<Location> Locations { get { return GetTable<Location>(); } }
        public Table<Usage> Usages { get { return GetTable<Usage>(); } }

        /// <summary>Where the XML conversions log warnings and errors; may be null.</summary>
        public ExecContext ExecContext { get; set; }

        /// <summary>Warnings since ResetCounts (unknown pick-list values, dropped references).</summary>
        public int WarningCount { get; private set; }

        /// <summary>Errors since ResetCounts (entries or terms left out).</summary>
        public int ExceptionCount { get; private set; }

        public void ResetCounts()
        {
            WarningCount = 0;
            ExceptionCount = 0;
        }

        #region rows found or made by name

        /// <summary>The language with this xml:lang code (any case), queued for insertion when new.</summary>
        public Language AcquireLanguage(string code)
        {
            return Acquire(Languages, mNewLanguages, code, l => l.Code == code, l => l.Id, () => new Language { Code = code });
        }

        /// <summary>The customer with this name, queued for insertion when new; null for an empty name.</summary>
        public Customer AcquireCustomer(string name)
        {
            return Acquire(Customers, mNewCustomers, name, c => c.Name == name, c => c.Id, () => new Customer { Name = name });
        }

        /// <summary>The project with this name, queued for insertion when new; null for an empty name.</summary>
        public Project AcquireProject(string name)
        {
            return Acquire(Projects, mNewProjects, name, p => p.Name == name, p => p.Id, () => new Project { Name = name });
        }

        static T Acquire<T>(Table<T> table, Dictionary<string, T> queued, string key, Expression<Func<T, bool>> match, Func<T, int> id, Func<T> create) where T : class
        {
            if (string.IsNullOrEmpty(key))
                return null;
            T row;
            // A row made earlier and not yet submitted is not in the database yet.
            if (queued.TryGetValue(key, out row) && id(row) == 0)
                return row;
            row = table.FirstOrDefault(match);
            if (row == null)
            {
                row = create();
                table.InsertOnSubmit(row);
                queued[key] = row;
            }
            return row;
        }

        #endregion

        #region TBX to rows

        /// <summary>
        /// Updates the concept a termEntry names (or queues a new one) from the termEntry: dates,
        /// creator, cross reference, and per langSet the definition and the terms (built through
        /// termResolver, which is called with the concept, the entry id and each tig id). Tigs
        /// and langSets marked Deleted are skipped. Gives null for a null node.
        /// </summary>
        public Concept ConceptFromXml(XmlNode termEntry, Func<string, User> userResolver, Func<object, string, string, Term> termResolver, Func<object, string, string, Concept> conceptResolver)
        {
            if (termEntry == null)
                return null;
            string id = termEntry.GetID();
            int rowId = RowId(id, ConceptIdPrefix);
            Concept concept = rowId < 0 ? null : Concepts.SingleOrDefault(c => c.Id == rowId);
            if (concept == null)
            {
                concept = new Concept();
                Concepts.InsertOnSubmit(concept);
            }
            // The reference is resolved first: the resolver records this concept under its id, so
            // an entry referring back to it finds it instead of building it again.
            string target = termEntry.GetTbxReferenceTarget();
            concept.CrossReferenceId = null;
            if (!string.IsNullOrEmpty(target))
            {
                Concept other = conceptResolver(concept, id, target);
                int targetRow = RowId(target, ConceptIdPrefix);
                if (other != null)
                    Refer(other.Id, () => concept.CrossReferenceId = other.Id);
                else if (targetRow > 0 && Concepts.Any(c => c.Id == targetRow))
                    concept.CrossReferenceId = targetRow;
                else
                    Warn("Entry {0}: the reference to {1} is dropped, there is no such entry", id, target);
            }
            concept.CreationDate = ReadDate(termEntry, OriginationTransaction) ?? concept.CreationDate;
            concept.ModificationDate = ReadDate(termEntry, "modification") ?? concept.ModificationDate;
            User creator = ReadCreator(termEntry, userResolver);
            if (creator != null)
                concept.CreatedBy = creator;

            var codes = new List<string>();
            foreach (XmlNode langSet in termEntry.LookupChildren("langSet"))
            {
                if (langSet.ShouldDelete())
                    continue;
                string code = langSet.GetAttributeString("xml:lang", null);
                if (string.IsNullOrEmpty(code))
                {
                    Error("Entry {0}: a langSet without xml:lang is left out", id);
                    continue;
                }
                Language language = AcquireLanguage(code);
                codes.Add(code);
                string text;
                langSet.GetTbxDefinition().TryGetValue("Definition", out text);
                SetDefinition(concept, language, text);
                foreach (XmlNode tig in langSet.LookupChildren("tig"))
                {
                    if (tig.ShouldDelete())
                        continue;
                    string tigId = tig.GetID();
                    Term term = tigId.Length > 0
                        ? termResolver(concept, id, tigId)
                        : TermFromXml(tig, language, userResolver, termResolver, conceptResolver);
                    if (term != null && !concept.ConceptTerms.Any(link => link.Term == term))
                        ConceptTerms.InsertOnSubmit(new ConceptTerm { Concept = concept, Term = term });
                }
            }
            foreach (Definition definition in concept.Definitions.ToList())
            {
                if (!codes.Contains(definition.Language.Code, StringComparer.OrdinalIgnoreCase))
                    RemoveDefinition(definition);
            }
            return concept;
        }

        /// <summary>
        /// Updates the term a tig names (or queues a new one) from the tig. Pick-list values are
        /// matched by Code, customer and project by name (made when new); the cross reference is
        /// built through termResolver. Gives null, counting an error, for a tig without language
        /// or term text.
        /// </summary>
        public Term TermFromXml(XmlNode tig, Language language, Func<string, User> userResolver, Func<object, string, string, Term> termResolver, Func<object, string, string, Concept> conceptResolver)
        {
            if (tig == null)
                return null;
            string id = tig.GetID();
            string phrase = tig.GetTbxTermText().Trim();
            if (language == null || phrase.Length == 0)
            {
                Error("Term {0} \"{1}\" is left out: it has no {2}", id, phrase, language == null ? "language" : "text");
                return null;
            }
            int rowId = RowId(id, TermIdPrefix);
            Term term = rowId < 0 ? null : Terms.SingleOrDefault(t => t.Id == rowId);
            if (term == null)
            {
                term = new Term();
                Terms.InsertOnSubmit(term);
            }
            term.Language = language;
            term.Phrase = phrase;
            term.Context = NullIfEmpty(tig.GetTbxContext());
            term.Source = NullIfEmpty(tig.GetTbxSource());
            term.Geography = NullIfEmpty(tig.GetTbxGeography());
            term.PartOfSpeech = PickListRow(PartOfSpeeches, p => p.Code, tig.GetTbxPartOfSpeech(), id);
            term.TermType = PickListRow(TermTypes, t => t.Code, tig.GetTbxTermType(), id);
            term.Gender = PickListRow(Genders, g => g.Code, tig.GetTbxGender(), id);
            term.Location = PickListRow(Locations, l => l.Code, tig.GetTbxLocation(), id);
            term.Usage = PickListRow(Usages, u => u.Code, tig.GetTbxUsage(), id);
            term.Customer = AcquireCustomer(NullIfEmpty(tig.GetTbxCustomer()));
            term.Project = AcquireProject(NullIfEmpty(tig.GetTbxProject()));
            term.CreationDate = ReadDate(tig, OriginationTransaction) ?? term.CreationDate;
            User creator = ReadCreator(tig, userResolver);
            if (creator != null)
                term.CreatedBy = creator;

            string target = tig.GetTbxReferenceTarget();
            term.CrossReferenceId = null;
            if (!string.IsNullOrEmpty(target))
            {
                Term other = termResolver(term, id, target);
                int targetRow = RowId(target, TermIdPrefix);
                if (other != null)
                    Refer(other.Id, () => term.CrossReferenceId = other.Id);
                else if (targetRow > 0 && Terms.Any(t => t.Id == targetRow))
                    term.CrossReferenceId = targetRow;
                else
                    Warn("Term {0}: the reference to {1} is dropped, there is no such term", id, target);
            }
            return term;
        }

        /// <summary>
        /// Updates the user a refObject names (or queues a new one); the name is its item of type
        /// "fn".
        /// </summary>
        public User UserFromXml(XmlNode refObject)
        {
            if (refObject == null)
                return null;
            int rowId = RowId(refObject.GetID(), UserIdPrefix);
            User user = rowId < 0 ? null : Users.SingleOrDefault(u => u.Id == rowId);
            if (user == null)
            {
                user = new User();
                Users.InsertOnSubmit(user);
            }
            XmlNode name = refObject.LookupDescendantsWithAttribute("item", "type", "fn").Cast<XmlNode>().FirstOrDefault();
            user.Name = (name ?? refObject).InnerText.Trim();
            return user;
        }

        /// <summary>
        /// The language of the langSet holding a tig (the nearest xml:lang), or null.
        /// </summary>
        public Language LanguageFromXml(XmlNode tig)
        {
            for (XmlNode node = tig; node != null && node.NodeType == XmlNodeType.Element; node = node.ParentNode)
            {
                string code = node.GetAttributeString("xml:lang", null);
                if (!string.IsNullOrEmpty(code))
                    return AcquireLanguage(code);
            }
            return null;
        }

        #endregion

        #region deleting rows named by TBX nodes

        /// <summary>
        /// Takes the term a tig names out of the concept of the enclosing termEntry, and deletes
        /// it when no other concept holds it. Does nothing for a tig that names no row.
        /// </summary>
        public void DeleteTermFromNode(XmlNode tig)
        {
            int rowId = RowId(tig.GetID(), TermIdPrefix);
            Term term = rowId < 0 ? null : Terms.SingleOrDefault(t => t.Id == rowId);
            if (term == null)
                return;
            XmlNode entry = tig.ParentNode == null ? null : tig.ParentNode.ParentNode;
            int conceptId = entry == null ? -1 : RowId(entry.GetID(), ConceptIdPrefix);
            foreach (ConceptTerm link in term.ConceptTerms.ToList())
            {
                if (conceptId < 0 || link.Concept.Id == conceptId)
                    Unlink(link);
            }
            if (term.ConceptTerms.Count == 0)
                DropTerm(term);
        }

        /// <summary>
        /// Deletes the concept a termEntry names, with its definitions and the terms no other
        /// concept holds. Does nothing for an entry that names no row.
        /// </summary>
        public void DeleteConceptFromNode(XmlNode termEntry)
        {
            int rowId = RowId(termEntry.GetID(), ConceptIdPrefix);
            Concept concept = rowId < 0 ? null : Concepts.SingleOrDefault(c => c.Id == rowId);
            if (concept == null)
                return;
            foreach (ConceptTerm link in concept.ConceptTerms.ToList())
            {
                Term term = link.Term;
                Unlink(link);
                if (term.ConceptTerms.Count == 0)
                    DropTerm(term);
            }
            foreach (Definition definition in concept.Definitions.ToList())
                RemoveDefinition(definition);
            foreach (Concept referring in Concepts.Where(c => c.CrossReferenceId == rowId))
                referring.CrossReferenceId = null;
            Concepts.DeleteOnSubmit(concept);
        }

        /// <summary>
        /// Deletes the user a refObject names; concepts and terms made by the user lose their
        /// creator. Does nothing for a refObject that names no row.
        /// </summary>
        public void DeleteUserFromNode(XmlNode refObject)
        {
            int rowId = RowId(refObject.GetID(), UserIdPrefix);
            User user = rowId < 0 ? null : Users.SingleOrDefault(u => u.Id == rowId);
            if (user == null)
                return;
            foreach (Concept concept in Concepts.Where(c => c.CreatedBy == user))
                concept.CreatedBy = null;
            foreach (Term term in Terms.Where(t => t.CreatedBy == user))
                term.CreatedBy = null;
            Users.DeleteOnSubmit(user);
        }

        void Unlink(ConceptTerm link)
        {
            link.Concept = null;
            link.Term = null;
            ConceptTerms.DeleteOnSubmit(link);
        }

        // Not named DeleteTerm: LINQ to SQL would take a context method Delete<Entity>(entity) for
        // the entity's delete command.
        void DropTerm(Term term)
        {
            int rowId = term.Id;
            foreach (Term referring in Terms.Where(t => t.CrossReferenceId == rowId))
                referring.CrossReferenceId = null;
            Terms.DeleteOnSubmit(term);
        }

        void SetDefinition(Concept concept, Language language, string text)
        {
            Definition definition = concept.Definitions.FirstOrDefault(d => string.Equals(d.Language.Code, language.Code, StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrEmpty(text))
            {
                if (definition != null)
                    RemoveDefinition(definition);
            }
            else if (definition == null)
            {
                Definitions.InsertOnSubmit(new Definition { Concept = concept, Language = language, Text = text });
            }
            else
            {
                definition.Language = language;
                definition.Text = text;
            }
        }

        void RemoveDefinition(Definition definition)
        {
            definition.Concept = null;
            Definitions.DeleteOnSubmit(definition);
        }

        #endregion

        /// <summary>
        /// Submits the queued changes; references to rows that were new are filled in once those
        /// rows have their ids, in a second round.
        /// </summary>
        public override void SubmitChanges(ConflictMode failureMode)
        {
            base.SubmitChanges(failureMode);
            if (mReferencesToNewRows.Count == 0)
                return;
            foreach (Action setReference in mReferencesToNewRows)
                setReference();
            mReferencesToNewRows.Clear();
            base.SubmitChanges(failureMode);
        }

        /// <summary>
        /// Sets a reference now, or after the next submit when the row it names is not inserted
        /// yet (a reference column cannot name a row made in the same round).
        /// </summary>
        void Refer(int otherId, Action setReference)
        {
            if (otherId != 0)
                setReference();
            else
                mReferencesToNewRows.Add(setReference);
        }

        /// <summary>
        /// The row id an XML id names ("eid12" with prefix "eid" gives 12), or -1 for ids of new
        /// rows and ids of other forms.
        /// </summary>
        static int RowId(string id, string prefix)
        {
            return id != null && id.StartsWith(prefix, StringComparison.Ordinal) ? id.ExtractID() : -1;
        }

        T PickListRow<T>(Table<T> table, Func<T, string> code, string value, string id) where T : class
        {
            if (string.IsNullOrEmpty(value))
                return null;
            object rows;
            if (!mPickLists.TryGetValue(typeof(T), out rows))
            {
                rows = table.ToList();
                mPickLists.Add(typeof(T), rows);
            }
            T row = ((List<T>)rows).FirstOrDefault(r => string.Equals(code(r), value, StringComparison.OrdinalIgnoreCase));
            if (row == null)
                Warn("Term {0}: the {1} \"{2}\" is unknown and left out", id, typeof(T).Name, value);
            return row;
        }

        static string NullIfEmpty(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }

        #region TBX transactions (transacGrp)

        static XmlNode FindTransaction(XmlNode node, string transaction)
        {
            foreach (XmlNode group in node.LookupChildren("transacGrp"))
            {
                XmlNode transac = group.LookupChild("transac");
                if (transac != null && transac.InnerText.Trim() == transaction)
                    return group;
            }
            return null;
        }

        static DateTime? ReadDate(XmlNode node, string transaction)
        {
            XmlNode group = FindTransaction(node, transaction);
            XmlNode date = group == null ? null : group.LookupChild("date");
            DateTime value;
            if (date != null && DateTime.TryParse(date.InnerText.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
                return value;
            return null;
        }

        /// <summary>
        /// The user named by the responsibility note of the origination transaction, or null.
        /// </summary>
        static User ReadCreator(XmlNode node, Func<string, User> userResolver)
        {
            XmlNode group = FindTransaction(node, OriginationTransaction);
            XmlNode note = group == null ? null : group.LookupDescendantsWithAttribute("transacNote", "type", "responsibility").Cast<XmlNode>().FirstOrDefault();
            string target = note.GetAttributeString("target", null);
            return string.IsNullOrEmpty(target) ? null : userResolver(target);
        }

        /// <summary>
        /// Writes the origination transaction: its date and, when known, the user responsible.
        /// </summary>
        internal static void WriteOrigination(XmlNode node, DateTime date, User creator)
        {
            node.SetTbxCreationDate(date);
            if (creator == null)
                return;
            XmlNode group = FindTransaction(node, OriginationTransaction);
            XmlElement note = node.OwnerDocument.CreateElement("transacNote");
            note.SetAttribute("type", "responsibility");
            note.SetAttribute("target", UserIdPrefix + creator.Id);
            note.InnerText = creator.Name ?? string.Empty;
            group.InsertBefore(note, group.LookupChild("date"));
        }

        #endregion

        void Warn(string format, params object[] args)
        {
            WarningCount++;
            if (ExecContext != null)
                ExecContext.LogLine("Output", "Warning: " + string.Format(format, args));
        }

        void Error(string format, params object[] args)
        {
            ExceptionCount++;
            if (ExecContext != null)
                ExecContext.LogException(string.Format(format, args));
        }
    }
}
