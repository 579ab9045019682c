/*
 * Maps a concept row for LINQ to SQL, linked to its terms through ConceptTerm rows and owning its
 * Definition rows. Both EntitySets set or clear the child's Concept when items are added or
 * removed, so the two sides of a link stay in step. ToXml writes the concept as a TBX termEntry,
 * grouping terms and definitions into one langSet per language code.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Xml;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A concept: the terms that name one thing in several languages, with a definition per
    /// language. In TBX it is a termEntry.
    /// </summary>
    [Table(Name = "Concept")]
    public class Concept
    {
        /// <summary>
        /// The foreign key lives in a private field that the CreatedBy setter keeps in step.
        /// UpdateCheck.Never leaves this column out of the concurrency check on update.
        /// </summary>
        [Column(Name = "created_by_id", UpdateCheck = UpdateCheck.Never)]
        int? mCreatedById;

        EntityRef<User> mCreatedBy;
        readonly EntitySet<ConceptTerm> mConceptTerms;
        readonly EntitySet<Definition> mDefinitions;

        public Concept()
        {
            // The add callback sets the child's Concept to this concept, and the remove callback
            // clears it. ConceptTerm's setter returns early when the value is already set, which
            // stops the calls going back and forth.
            mConceptTerms = new EntitySet<ConceptTerm>(link => link.Concept = this, link => link.Concept = null);
            mDefinitions = new EntitySet<Definition>(definition => definition.Concept = this, definition => definition.Concept = null);
            // CreationDate is the local time of construction. A row loaded from the database gets
            // the stored value instead.
            CreationDate = DateTime.Now;
        }

        /// <summary>The row id; 0 until the concept is inserted.</summary>
        [Column(Name = "id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public DateTime CreationDate { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        internal DateTime? ModificationDate { get; set; }

        /// <summary>The concept this one refers to (TBX ref type="crossReference").</summary>
        [Column(Name = "cross_reference_id", UpdateCheck = UpdateCheck.Never)]
        internal int? CrossReferenceId { get; set; }

        [Association(Storage = "mCreatedBy", ThisKey = "mCreatedById", IsForeignKey = true)]
        internal User CreatedBy
        {
            get { return mCreatedBy.Entity; }
            set
            {
                mCreatedBy.Entity = value;
                // A null user also clears the key.
                mCreatedById = value == null ? (int?)null : value.Id;
            }
        }

        /// <summary>
        /// OtherKey names ConceptTerm's private mConceptId field.
        /// </summary>
        [Association(Storage = "mConceptTerms", ThisKey = "Id", OtherKey = "mConceptId")]
        public EntitySet<ConceptTerm> ConceptTerms
        {
            get { return mConceptTerms; }
            set { mConceptTerms.Assign(value); }
        }

        [Association(Storage = "mDefinitions", ThisKey = "Id", OtherKey = "mConceptId")]
        public EntitySet<Definition> Definitions
        {
            get { return mDefinitions; }
            set { mDefinitions.Assign(value); }
        }

        public IEnumerable<Term> GetTerms()
        {
            // Returns one term per link, in the order of ConceptTerms.
            return ConceptTerms.Select(link => link.Term);
        }

        /// <summary>
        /// The concept as a TBX termEntry (id "eid" + Id) holding a langSet per language, each
        /// with its definition and a tig per term.
        /// </summary>
        public XmlNode ToXml()
        {
            XmlNode entry = XmlNodeCreator.SafeCreate("termEntry").Node;
            entry.SetID(LingoTermbaseDataContext.ConceptIdPrefix + Id);
            LingoTermbaseDataContext.WriteOrigination(entry, CreationDate, CreatedBy);
            if (ModificationDate != null)
                entry.SetTbxEditDate(ModificationDate.Value);
            if (CrossReferenceId != null)
                entry.SetTbxReferenceTarget(LingoTermbaseDataContext.ConceptIdPrefix + CrossReferenceId);

            // Codes are matched ignoring case, so "en-US" and "en-us" share one langSet.
            var langSets = new Dictionary<string, XmlNode>(StringComparer.OrdinalIgnoreCase);
            // Terms are written first, so a language that has only a definition gets its langSet
            // after the languages that have terms.
            foreach (Term term in GetTerms())
                term.ToXml(LangSet(entry, langSets, term.Language.Code));
            foreach (Definition definition in Definitions)
                LangSet(entry, langSets, definition.Language.Code).SetTbxDefinition(definition.Text);
            return entry;
        }

        /// <summary>
        /// Returns the langSet for code, creating it as a new child of entry the first time the
        /// code is seen, so langSets appear in first-seen order.
        /// </summary>
        static XmlNode LangSet(XmlNode entry, Dictionary<string, XmlNode> langSets, string code)
        {
            XmlNode langSet;
            if (!langSets.TryGetValue(code, out langSet))
            {
                langSet = entry.AddChild("langSet");
                langSet.SetAttributeString("xml:lang", code);
                langSets.Add(code, langSet);
            }
            return langSet;
        }

        public override string ToString()
        {
            // Joins all term phrases with commas, for example "printer, Drucker".
            return string.Join(", ", GetTerms().Select(term => term.Phrase).ToArray());
        }
    }
}
