using System.Collections.Generic;
using TELTATRO.AppKit;
using TELTATRO.LingoTermbaseKit.DatabaseModel;

namespace TELTATRO.LingoTermbaseKit
{
    /// <summary>
    /// A concept of a termbase as a lookup result: its terms, read when the entry is made, each
    /// with the concept's definition in the term's language.
    /// </summary>
    public class TermbaseEntry : ITermbaseEntry
    {
        readonly List<ITermbaseTerm> mTerms = new List<ITermbaseTerm>();

        public TermbaseEntry(Concept concept)
        {
            foreach (ConceptTerm link in concept.ConceptTerms)
            {
                // Language is set by the constructor before ParentConcept picks the definition.
                mTerms.Add(new TermbaseTerm(link.Term) { ParentConcept = concept });
            }
        }

        public IEnumerable<ITermbaseTerm> Terms
        {
            get { return mTerms; }
        }
    }
}
