/*
 * Maps the link row between a Concept and a Term for LINQ to SQL. Its two setters keep the key
 * fields and both sides' ConceptTerms collections in step, and return early when nothing changes,
 * so the EntitySet callbacks that call back into them end there.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// Links a concept to one of its terms; a term may belong to several concepts.
    /// </summary>
    [Table(Name = "ConceptTerm")]
    public class ConceptTerm
    {
        /// <summary>
        /// The key fields are private and are reached by name through the Association ThisKey and
        /// OtherKey settings.
        /// </summary>
        [Column(Name = "id", IsPrimaryKey = true, IsDbGenerated = true)]
        int mId;

        [Column(Name = "concept_id", UpdateCheck = UpdateCheck.Never)]
        int mConceptId;

        [Column(Name = "term_id", UpdateCheck = UpdateCheck.Never)]
        int mTermId;

        EntityRef<Concept> mConcept;
        EntityRef<Term> mTerm;

        /// <summary>Setting it also moves the link between the concepts' ConceptTerms.</summary>
        [Association(Storage = "mConcept", ThisKey = "mConceptId", IsForeignKey = true)]
        public Concept Concept
        {
            get { return mConcept.Entity; }
            set
            {
                Concept previous = mConcept.Entity;
                // Concept.ConceptTerms.Add calls back into this setter with the same value, and
                // the call returns here. HasLoadedOrAssignedValue lets a first null assignment
                // still go through.
                if (previous == value && mConcept.HasLoadedOrAssignedValue)
                    return;
                if (previous != null)
                {
                    // The entity is cleared before Remove, so the remove callback, which sets
                    // Concept to null, finds null already assigned and returns at once.
                    mConcept.Entity = null;
                    previous.ConceptTerms.Remove(this);
                }
                mConcept.Entity = value;
                if (value != null)
                {
                    value.ConceptTerms.Add(this);
                    // The key is copied now. A concept that has not been inserted yet still has Id
                    // 0.
                    mConceptId = value.Id;
                }
            }
        }

        /// <summary>Setting it also moves the link between the terms' ConceptTerms.</summary>
        [Association(Storage = "mTerm", ThisKey = "mTermId", IsForeignKey = true)]
        public Term Term
        {
            get { return mTerm.Entity; }
            set
            {
                Term previous = mTerm.Entity;
                // Same guard as for Concept: a repeated assignment of the same term returns here.
                if (previous == value && mTerm.HasLoadedOrAssignedValue)
                    return;
                if (previous != null)
                {
                    mTerm.Entity = null;
                    previous.ConceptTerms.Remove(this);
                }
                mTerm.Entity = value;
                if (value != null)
                {
                    value.ConceptTerms.Add(this);
                    mTermId = value.Id;
                }
            }
        }
    }
}
