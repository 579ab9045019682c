#region Export information
// PUBLIC

#endregion

#region using
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;


using TELTATRO.AppKit;
using TELTATRO.CoreKit;
using TELTATRO.LinqKit;
using TELTATRO.LingoTermbaseKit.DatabaseModel;
using TELTATRO.Net3CoreKit;
using TELTATRO.XmlKit;

using System.Xml;
#endregion

namespace TELTATRO.LingoTermbaseKit
{
	/// <summary>
	/// Represents a termbase on the filesystem (as opposed to, e.g., an external termbase that has to be 
	/// accessed via some webservice).  This class provides methods to upload (<see cref="Upload(XmlDocument)"/>)
	/// and search (<see cref="Search(string)"/>) TBX documents, as 
	/// well as to lookup source and target term pairs (<see cref="Lookup"/>).
	/// </summary>
	public class Termbase : LinqSqlServerCompactDatabaseWrapper, ITermbase, IDisposable
	{
		#region fields

		private static int smDatabaseVersion = 1;
		private static int smScanVersion = 1;

		#endregion

        private Customer CurrentCustomer { get; set; }

        private Project CurrentProject { get; set; }

		public static string Extension
		{
			get { return "litdb"; }
		}

		public new static string ExtensionList
		{
			get { return Extension; }
		}

		/// <summary>
		/// The latest version of the termbase database 
		/// </summary>
		public static int DatabaseVersion
		{
			get { return Termbase.smDatabaseVersion; }
		}

        public static int MaxPhraseLength { get { return 100; } }

        protected Object GlobalLock { get { return typeof(Termbase); } }

		#region private vars and accessors

		internal LingoTermbaseDataContext TermbaseDataContext
		{
			get { return DataContext as LingoTermbaseDataContext; }
		}

		#endregion

		#region ITermbase Members

		/// <summary>
		/// Indicates the termbase is currently writable (and not the result of an RPC returning with an 
		/// Exception saying, e.g., it couldn't be 'fetched')
		/// </summary>
		public bool IsWritable { get; set; }

		/// <summary>
		/// Indicates the termbase is the active termbase (only one termbase can be active at any one
		/// time).
		/// </summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// The name of this termbase.
		/// </summary>
		public override string Name
		{
			// The name comes from the file name without extension whenever a source URL is set;
			// the assigned value is used only when there is no URL.
			get { return SourceUrl != null ? SourceUrl.NameWithoutExtension : base.Name; }
			set { base.Name = value; }
		}

		public static int ScanVersion
		{
			get { return Termbase.smScanVersion; }
		}

		public virtual string Location
		{
			get
			{
				// Location depends on which managed folder holds the file; a file outside both
				// makes this throw rather than return a value.
				if (TermbaseManager.LocalDatabaseFolder.IsPrefixOf(SourceUrl))
					return "Local";
                if (TermbaseManager.SubscribedDatabaseFolder.IsPrefixOf(SourceUrl))
					return "TeamServer";
				throw new ApplicationException("Unknown termbase location: " + SourceUrl.ToUIString());
			}
		}

		public IDatabaseWrapper DatabaseWrapper
		{
			get { return this; }
		}

        /// <summary>
        /// An optional customer associated with this termbase.
        /// </summary>
        public virtual String Customer
        {
            get { return CurrentCustomer == null ? String.Empty : CurrentCustomer.Name; }
            // Assigning acquires the customer record by name through the data context, so a data
            // context must be open.
            set { CurrentCustomer = TermbaseDataContext.AcquireCustomer(value); }
        }

        /// <summary>
        /// A list of known customers.
        /// </summary>
        public virtual IEnumerable<String> Customers
        {
            get { return from c in TermbaseDataContext.Customers orderby c.Name select c.Name; }
        }

        /// <summary>
        /// An optional project associated with this termbase.
        /// </summary>
        public virtual String Project
        {
            get { return CurrentProject == null ? String.Empty : CurrentProject.Name; }
            set { CurrentProject = TermbaseDataContext.AcquireProject(value); }
        }

        /// <summary>
        /// A list of known projects.
        /// </summary>
        public virtual IEnumerable<String> Projects
        {
            get { return from c in TermbaseDataContext.Projects orderby c.Name select c.Name; }
        }

        /// <summary>
        /// Indicates how many concepts are in the termbase.
        /// </summary>
        public int ConceptCount
        {
            get
            {
                // -1 means no data context is open, as opposed to an empty termbase, which gives
                // 0.
                if (TermbaseDataContext == null) return -1;
                return TermbaseDataContext.Concepts.Count();
            }
        }

        /// <summary>
        /// Indicates the number of languages that are contained in the termbase. Currently, this 
        /// value is computed at runtime, as there is no explicit language model for termbases.
        /// </summary>
        public int LanguageCount
        {
            get
            {
                if (TermbaseDataContext == null) return -1;
                // Languages are counted from the distinct language ids in use by terms, so a
                // language with no terms is not counted.
                IEnumerable<int> languageIds = TermbaseDataContext.ExecuteQuery<int>("SELECT DISTINCT language_id FROM Term");
                return languageIds.Count();
            }
        }

        /// <summary>
        /// Indicates how many terms are contained in the termbase.
        /// </summary>
        public int TermCount
        {
            get
            {
                if (TermbaseDataContext == null) return -1;
                return TermbaseDataContext.Terms.Count();
            }
        }

		#endregion

		public Termbase(IUrl url)
			: base(url)
		{
			// Data contexts are shared, so the locks on TermbaseDataContext below cover every user
			// of the same context.
			ShareDataContexts = true;
		}

		public static ITermbase Create(IUrl url)
		{
			// Only files with the termbase extension get a Termbase; any other URL gives null so
			// the caller can try another type.
			if (url.HasExtensionIn(ExtensionList))
				return new Termbase(url);
			return null;
		}

		public virtual UploadStatus Add(ITermbaseTerm source, ITermbaseTerm target)
		{
			// Connects lazily, because the data context is absent until a connection is open.
			if (TermbaseDataContext == null) Connect();
			Term sourceTerm = GetTerm(source);
			Term targetTerm = GetTerm(target);
			// An existing concept linking the same two terms means the pair is already stored;
			// nothing is submitted in that case, though GetTerm may have queued new terms for the
			// next SubmitChanges.
			Concept concept = FindCommonConcept(sourceTerm, targetTerm);
			if (concept != null) return UploadStatus.ERROR_ALREADY_EXISTS;

			AddConcept(sourceTerm, targetTerm);
			TermbaseDataContext.SubmitChanges();
			return UploadStatus.UPLOADED;
		}

		public virtual IEnumerable<KeyValuePair<string, ITermbaseEntry>> Lookup(string sourceLanguage, string targetLanguage, string query)
		{
			if (TermbaseDataContext == null) Connect();
			IEnumerable<String> possibleStartTerms = ComputeTermList(sourceLanguage, query);
			foreach (string str in possibleStartTerms)
			{
				// Concepts whose source-language term equals the matched phrase exactly; the
				// second hop through ConceptTerms leads back to the same concept, so Distinct
				// removes the repeat per term link.
				IQueryable<Concept> concepts = from Concept c in
					(
						from sc in TermbaseDataContext.ConceptTerms
						where sc.Term.Language.Code == sourceLanguage
						&& sc.Term.Phrase == str
						select sc.Concept
					)
					from tc in  c.ConceptTerms
					select tc.Concept;

				// build key/value pairs for [str, concept] and yield return it
				foreach (Concept c in concepts.Distinct())
					yield return new KeyValuePair<string, ITermbaseEntry>(str, new TermbaseEntry(c));
			}
		}

		public override void Close()
		{
			base.Close();
		}

        public override SharedDataContext CreateDataContext()
        {
            return new LingoTermbaseDataContext(Connection);
        }

		private IEnumerable<string> ComputeTermList(string sl, string query) 
		{
			// search for all instances, not just those bounded by whitespace, 
			// allows for correct tokenisation of Korean and Chinese etc
			string nativeQuery = query.ShrinkWhitespace();
			// The lookbehind and lookahead split the raw query between every pair of characters,
			// so each single character becomes a search prefix; "ab c" yields "a", "b", " ", "c".
			var separatorRegex = new System.Text.RegularExpressions.Regex(@"(?<=.)(?=.)", System.Text.RegularExpressions.RegexOptions.Compiled);
			var splitWords = separatorRegex.Split(query);

			var strings = new HashSet<string>();

			foreach (string str in splitWords)
			{
				// Every term in the source language starting with the current character is pulled,
				// so a long query with common characters can scan much of the term table.
				var terms = from t in TermbaseDataContext.Terms
							where t.Language.Code == sl && t.Phrase.StartsWith(str)
							orderby t.Phrase.Length
							select t.Phrase;
						
				foreach (var s in terms)
				{
					// A candidate phrase counts only if it occurs, ignoring case, in the raw query
					// or in its whitespace-shrunk form, so a term stored with single spaces still
					// matches text with runs of spaces.
					if (query.ContainsIgnoreCase(s) || nativeQuery.ContainsIgnoreCase(s))
					{
						// The HashSet already ignores duplicates; because many single-character
						// prefixes return the same phrase, each phrase is kept once.
						if (!strings.Contains(s))
						{
							strings.Add(s);
						}
					}
				}
			}

			return strings;
		}

		private Concept FindCommonConcept(Term t1, Term t2)
		{
			// find a concept that both terms belong to
			IQueryable<Concept> concepts = from Concept c in
											(
												from sc in TermbaseDataContext.ConceptTerms
												where sc.Term == t1 && t2.GetConcepts().Contains(sc.Concept)
												select sc.Concept
											) select c;

			return concepts.FirstOrDefault();
		}

		private Concept AddConcept(Term term1, Term term2)
		{
			lock (TermbaseDataContext)
			{
				var concept = new Concept { CreationDate = DateTime.Now };

				var t1 = new ConceptTerm()
					{
						Concept = concept,
						Term = term1
					};

				var t2 = new ConceptTerm()
					{
						Concept = concept,
						Term = term2
					};

				TermbaseDataContext.Concepts.InsertOnSubmit(concept);
				TermbaseDataContext.ConceptTerms.InsertOnSubmit(t1);
				TermbaseDataContext.ConceptTerms.InsertOnSubmit(t2);

				return concept;						
			}

		}

		private Term AddTerm(string language, string text)
		{
			lock (TermbaseDataContext)
			{
				var term = new Term
					{
						Language = TermbaseDataContext.AcquireLanguage(language),
						Phrase = text,
						CreationDate = DateTime.Now
					};

				TermbaseDataContext.Terms.InsertOnSubmit(term);
				return term;
			}
		}

		private Term GetTerm(ITermbaseTerm tt)
		{
            lock (TermbaseDataContext)
            {
                // Terms are matched on language, exact phrase, part of speech and term type
                // together; a null part of speech or type must match a null column, so "bank" as a
                // noun and "bank" with no part of speech are distinct terms.
                IQueryable<Term> l = TermbaseDataContext.Terms.Where(
                    term => term.Language.Code == tt.Language && term.Phrase == tt.Text);

                if (tt.PartOfSpeech != null)
                    l = l.Where(m => m.PartOfSpeech.Id == (int)tt.PartOfSpeech.Value);
                else
                    l = l.Where(m => m.PartOfSpeech == null);

                if (tt.Type != null)
                    l = l.Where(m => m.TermType.Id == (int)tt.Type.Value);
                else
                    l = l.Where(m => m.TermType == null);

                Term term = l.FirstOrDefault();

                // When no term matches, a new one is queued for insertion but not submitted; the
                // caller's SubmitChanges writes it together with the concept.
                if (term == null)
                {
                    term = new Term();
                    term.Phrase = tt.Text;
                    term.Language = TermbaseDataContext.AcquireLanguage(tt.Language);
                    if (tt.PartOfSpeech != null)
                        term.PartOfSpeech = TermbaseDataContext.PartOfSpeeches.Where(pos => pos.Id == (int)tt.PartOfSpeech.Value).SingleOrDefault();

                    if (tt.Type != null)
                        term.TermType = TermbaseDataContext.TermTypes.Where(termType => termType.Id == (int)tt.Type.Value).SingleOrDefault();

                    term.Context = tt.Context;

                    TermbaseDataContext.Terms.InsertOnSubmit(term);
                }
                return term;
            }
		}

		public override XmlDocument Search(string filter)
		{
			var tbxfile = new TBXFile();
			tbxfile.LoadTemplate();
			LastFullCount = 0;
			LingoTermbaseDataContext db = TermbaseDataContext;
			if (db == null) return tbxfile.Document;

			string friendlyFilter = MakeFriendlyFilter(filter);
			// The filter is passed as the {0} parameter rather than spliced into the SQL text;
			// DISTINCT stops a concept showing once per matching term.
			var concepts = db.ExecuteQuery<Concept>(
				"SELECT DISTINCT c.* " +
				"FROM [ConceptTerm] ct " +
				"INNER JOIN [Concept] c ON c.id = ct.concept_id " +
				"INNER JOIN [Term] t ON t.id = ct.term_id " +
				"WHERE t.[Phrase] LIKE {0}", friendlyFilter);

			IEnumerable<XmlNode> nodes = concepts.Select(c => c.ToXml());
			tbxfile.TermEntries = nodes;

			// LastFullCount is reset to zero first so an early return without a data context
			// reports zero entries.
			LastFullCount = tbxfile.TermEntries.Count();
			return tbxfile.Document;
		}

		/// <summary>
		/// Updates the termbase with all <em>new</em> concepts in this document.
		/// The document must have been retrieved from the termbase by searching for *.
		/// </summary>
		/// <param name="doc"><see cref="XmlDocument"/></param>
		/// <returns>the number of distinct termEntries</returns>
		public override int Upload(XmlDocument doc)
		{
			if (doc == null) return 0;

			var db = TermbaseDataContext;

			// first, sort out those new concepts which have been deleted 
			var newTermEntriesToDelete = from n in doc.DocumentElement.SelectNodes("//*[@id]").Cast<XmlNode>()
						 let c = new { n, id = n.GetID()}
						 where c.id.StartsWith("new") && n.ShouldDelete()
						 let refferers = from tbxrefObject in doc.DocumentElement.SelectNodes("descendant::tig | descendant::termEntry").Cast<XmlNode>()
							 where tbxrefObject.GetTbxReferenceTarget() == c.id
							 select tbxrefObject 
						 select new {c.id, c.n, refferers};
			foreach (var d in newTermEntriesToDelete)
			{
				if (d.refferers != null)
				{
					foreach (var n in d.refferers)
						n.SetTbxReferenceTarget(null); // make dangling references
				}
				d.n.ParentNode.RemoveChild(d.n);
			}

			// A language set marked Deleted is dropped only when it has no tig children left; one
			// still holding tigs is passed on to the importer.
			var deletedLangSetsWithoutTigElements = from ls in XmlNodeWrapper.LookupDescendantsWithAttribute(doc.DocumentElement, "langSet", "Deleted", "True").Cast<XmlNode>()
													 let c = new { ls, tigcount = (from tig in ls.LookupChildren("tig").Cast<XmlNode>() select tig.GetID()).Count() }
													 where c.tigcount == 0
													 select c.ls;
			foreach (XmlNode ls in deletedLangSetsWithoutTigElements)
			{
				ls.ParentNode.RemoveChild(ls);
			}

			var tbxfile = new TBXFile();
			tbxfile.LoadDocument(doc);
			var taskController = new TBXImportController(false)
				{
					TbxFile = tbxfile,
					Termbase = this,
					DataContext = db
				};
			taskController.Import();

			// The count is taken after removals, so deleted new entries are not included.
			return tbxfile.TermEntries.Count();
		}

		private string MakeFriendlyFilter(string filter)
		{
			// A filter without '*' is wrapped as a contains match: "bank" becomes "%bank%". A
			// filter with '*' is converted as a VB Like pattern, so "ban*" becomes "ban%".
			if (filter.IndexOf('*') < 0) return string.Format("%{0}%", filter);
			return System.Data.Linq.SqlClient.SqlHelpers.TranslateVBLikePattern(filter, '%');
		}

		public override DbTransaction BeginTransaction()
		{
			return base.BeginTransaction();
		}
	}
}
