/*
 * Maps a row of the Definition table through LINQ to SQL attributes: its text plus foreign keys to
 * a concept and a language. Each association setter keeps its EntityRef and the matching id field
 * in step, and the Concept setter also updates the concepts' Definitions collections.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A concept's definition in one language (TBX descrip type="definition" of a langSet).
    /// </summary>
    [Table(Name = "Definition")]
    public class Definition
    {
        [Column(Name = "id", IsPrimaryKey = true, IsDbGenerated = true)]
        int mId;

        /// <summary>
        /// UpdateCheck.Never keeps these columns out of LINQ to SQL's optimistic concurrency check,
        /// so an update never fails because of their old values.
        /// </summary>
        [Column(Name = "concept_id", UpdateCheck = UpdateCheck.Never)]
        int mConceptId;

        [Column(Name = "language_id", UpdateCheck = UpdateCheck.Never)]
        int mLanguageId;

        EntityRef<Concept> mConcept;
        EntityRef<Language> mLanguage;

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Text { get; set; }

        [Association(Storage = "mLanguage", ThisKey = "mLanguageId", IsForeignKey = true)]
        public Language Language
        {
            get { return mLanguage.Entity; }
            set
            {
                mLanguage.Entity = value;
                mLanguageId = value == null ? 0 : value.Id;
            }
        }

        /// <summary>Setting it also moves the definition between the concepts' Definitions.</summary>
        [Association(Storage = "mConcept", ThisKey = "mConceptId", IsForeignKey = true)]
        internal Concept Concept
        {
            get { return mConcept.Entity; }
            set
            {
                Concept previous = mConcept.Entity;
                // Assigning the same concept again does nothing once the reference is loaded or
                // assigned; on a fresh definition a null assignment still runs, and afterwards the
                // reference counts as assigned.
                if (previous == value && mConcept.HasLoadedOrAssignedValue)
                    return;
                if (previous != null)
                {
                    // The reference is cleared before the removal, so if Remove sets this property
                    // back to null, the check above ends that inner call at once.
                    mConcept.Entity = null;
                    previous.Definitions.Remove(this);
                }
                mConcept.Entity = value;
                if (value != null)
                {
                    value.Definitions.Add(this);
                    mConceptId = value.Id;
                }
            }
        }
    }
}
