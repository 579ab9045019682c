/*
 * Maps a row of the Term table through LINQ to SQL and writes it out as a TBX tig. Each lookup
 * association (language, part of speech, term type, gender, location, usage, customer, project,
 * creator) pairs an EntityRef with a foreign-key field, and its setter fills that field from the
 * assigned entity's Id. The links to concepts go through ConceptTerm rows held in an EntitySet.
 * GetConcepts reads concepts across those links, and ToXml turns the term and the codes or names
 * of its lookups into TBX data categories under a langSet.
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
    /// A term in one language with its TBX-Basic data categories. In TBX it is a tig.
    /// </summary>
    [Table(Name = "Term")]
    public class Term
    {
        /// <summary>
        /// Foreign keys behind the associations below; only the setters write them, with 0 for no
        /// language and null for an absent optional lookup. UpdateCheck.Never leaves them out of
        /// the concurrency check on update.
        /// </summary>
        [Column(Name = "language_id", UpdateCheck = UpdateCheck.Never)]
        int mLanguageId;
        [Column(Name = "part_of_speech_id", UpdateCheck = UpdateCheck.Never)]
        int? mPartOfSpeechId;
        [Column(Name = "term_type_id", UpdateCheck = UpdateCheck.Never)]
        int? mTermTypeId;
        [Column(Name = "gender_id", UpdateCheck = UpdateCheck.Never)]
        int? mGenderId;
        [Column(Name = "location_id", UpdateCheck = UpdateCheck.Never)]
        int? mLocationId;
        [Column(Name = "usage_id", UpdateCheck = UpdateCheck.Never)]
        int? mUsageId;
        [Column(Name = "customer_id", UpdateCheck = UpdateCheck.Never)]
        int? mCustomerId;
        [Column(Name = "project_id", UpdateCheck = UpdateCheck.Never)]
        int? mProjectId;
        [Column(Name = "created_by_id", UpdateCheck = UpdateCheck.Never)]
        int? mCreatedById;

        EntityRef<Language> mLanguage;
        EntityRef<PartOfSpeech> mPartOfSpeech;
        EntityRef<TermType> mTermType;
        EntityRef<Gender> mGender;
        EntityRef<Location> mLocation;
        EntityRef<Usage> mUsage;
        EntityRef<Customer> mCustomer;
        EntityRef<Project> mProject;
        EntityRef<User> mCreatedBy;
        /// <summary>
        /// Readonly so the callbacks given in the constructor stay attached; the ConceptTerms
        /// setter copies into this set rather than replacing it.
        /// </summary>
        readonly EntitySet<ConceptTerm> mConceptTerms;

        public Term()
        {
            // The callbacks point a ConceptTerm added to the set at this term and clear it when it
            // is removed, so both ends of the link agree.
            mConceptTerms = new EntitySet<ConceptTerm>(link => link.Term = this, link => link.Term = null);
            // Stamps local time at construction; a term read from the database gets its stored
            // value, which is set after the constructor runs.
            CreationDate = DateTime.Now;
        }

        /// <summary>The row id; 0 until the term is inserted.</summary>
        [Column(Name = "id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        /// <summary>The term text (at most Termbase.MaxPhraseLength characters).</summary>
        [Column(Name = "Phrase", UpdateCheck = UpdateCheck.Never)]
        public string Phrase { get; set; }

        /// <summary>A sentence using the term (TBX descrip type="context").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Context { get; set; }

        /// <summary>Where the term comes from (TBX admin type="source").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Source { get; set; }

        /// <summary>Where the term is used (TBX termNote type="geographicalUsage").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Geography { get; set; }

        /// <summary>
        /// When the term was made; ToXml passes it to WriteOrigination together with CreatedBy.
        /// </summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public DateTime CreationDate { get; set; }

        /// <summary>The term this one refers to (TBX ref type="crossReference").</summary>
        [Column(Name = "cross_reference_id", UpdateCheck = UpdateCheck.Never)]
        internal int? CrossReferenceId { get; set; }

        [Association(Storage = "mLanguage", ThisKey = "mLanguageId", IsForeignKey = true)]
        public Language Language
        {
            get { return mLanguage.Entity; }
            set
            {
                // The id is copied at the moment of assignment; a null language leaves 0, whereas
                // the optional lookups below store null.
                mLanguage.Entity = value;
                mLanguageId = value == null ? 0 : value.Id;
            }
        }

        [Association(Storage = "mPartOfSpeech", ThisKey = "mPartOfSpeechId", IsForeignKey = true)]
        public PartOfSpeech PartOfSpeech
        {
            get { return mPartOfSpeech.Entity; }
            set
            {
                mPartOfSpeech.Entity = value;
                mPartOfSpeechId = value == null ? (int?)null : value.Id;
            }
        }

        [Association(Storage = "mTermType", ThisKey = "mTermTypeId", IsForeignKey = true)]
        public TermType TermType
        {
            get { return mTermType.Entity; }
            set
            {
                mTermType.Entity = value;
                mTermTypeId = value == null ? (int?)null : value.Id;
            }
        }

        [Association(Storage = "mGender", ThisKey = "mGenderId", IsForeignKey = true)]
        public Gender Gender
        {
            get { return mGender.Entity; }
            set
            {
                mGender.Entity = value;
                mGenderId = value == null ? (int?)null : value.Id;
            }
        }

        [Association(Storage = "mLocation", ThisKey = "mLocationId", IsForeignKey = true)]
        public Location Location
        {
            get { return mLocation.Entity; }
            set
            {
                mLocation.Entity = value;
                mLocationId = value == null ? (int?)null : value.Id;
            }
        }

        [Association(Storage = "mUsage", ThisKey = "mUsageId", IsForeignKey = true)]
        public Usage Usage
        {
            get { return mUsage.Entity; }
            set
            {
                mUsage.Entity = value;
                mUsageId = value == null ? (int?)null : value.Id;
            }
        }

        [Association(Storage = "mCustomer", ThisKey = "mCustomerId", IsForeignKey = true)]
        public Customer Customer
        {
            get { return mCustomer.Entity; }
            set
            {
                mCustomer.Entity = value;
                mCustomerId = value == null ? (int?)null : value.Id;
            }
        }

        [Association(Storage = "mProject", ThisKey = "mProjectId", IsForeignKey = true)]
        public Project Project
        {
            get { return mProject.Entity; }
            set
            {
                mProject.Entity = value;
                mProjectId = value == null ? (int?)null : value.Id;
            }
        }

        /// <summary>
        /// Internal, so only this assembly sets the creator; ToXml passes it on with the creation
        /// date.
        /// </summary>
        [Association(Storage = "mCreatedBy", ThisKey = "mCreatedById", IsForeignKey = true)]
        internal User CreatedBy
        {
            get { return mCreatedBy.Entity; }
            set
            {
                mCreatedBy.Entity = value;
                mCreatedById = value == null ? (int?)null : value.Id;
            }
        }

        /// <summary>
        /// Links to concepts: the ConceptTerm rows whose mTermId equals this term's Id.
        /// </summary>
        [Association(Storage = "mConceptTerms", ThisKey = "Id", OtherKey = "mTermId")]
        internal EntitySet<ConceptTerm> ConceptTerms
        {
            get { return mConceptTerms; }
            // Assign replaces the contents of the existing set, so the collection instance and its
            // callbacks stay the same.
            set { mConceptTerms.Assign(value); }
        }

        public IEnumerable<Concept> GetConcepts()
        {
            // Deferred: each enumeration walks ConceptTerms as they are at that moment and yields
            // one concept per link, so a concept linked twice appears twice.
            return ConceptTerms.Select(link => link.Concept);
        }

        /// <summary>
        /// Adds the term to a langSet as a tig (id "tid" + Id).
        /// </summary>
        internal void ToXml(XmlNode langSet)
        {
            // The tig id and the cross reference use the same TermIdPrefix, so a reference written
            // by one term matches the tig id of the term it points to. For example, a term with Id
            // 42 gets TermIdPrefix followed by 42.
            XmlNode tig = langSet.AddChild("tig");
            tig.SetID(LingoTermbaseDataContext.TermIdPrefix + Id);
            tig.SetTbxTermText(Phrase);
            // An absent lookup passes null; a present one passes its Code, except customer and
            // project, which pass their Name.
            tig.SetTbxPartOfSpeech(PartOfSpeech == null ? null : PartOfSpeech.Code);
            tig.SetTbxTermType(TermType == null ? null : TermType.Code);
            tig.SetTbxGender(Gender == null ? null : Gender.Code);
            tig.SetTbxLocation(Location == null ? null : Location.Code);
            tig.SetTbxUsage(Usage == null ? null : Usage.Code);
            tig.SetTbxGeography(Geography);
            tig.SetTbxContext(Context);
            tig.SetTbxSource(Source);
            tig.SetTbxProject(Project == null ? null : Project.Name);
            tig.SetTbxCustomer(Customer == null ? null : Customer.Name);
            LingoTermbaseDataContext.WriteOrigination(tig, CreationDate, CreatedBy);
            if (CrossReferenceId != null)
                tig.SetTbxReferenceTarget(LingoTermbaseDataContext.TermIdPrefix + CrossReferenceId);
        }
    }
}
