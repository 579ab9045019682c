/*
 * Imports a TBX termbase file into a termbase database inside one transaction. Import resolves its
 * input and data context, flags entries whose terms exceed the maximum phrase length, deletes the
 * database rows for every flagged tig, termEntry or refObject node, then builds concepts and users
 * from the remaining nodes. Three maps from file IDs to built objects are shared with the
 * LookupUser, LookupTerm and LookupConcept callbacks that the data context calls while parsing, so
 * each ID is built at most once and a deleted ID resolves to null. Changes are submitted, the file
 * is saved unless the import is fresh, and the transaction is committed or rolled back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.LingoTermbaseKit.DatabaseModel;
using TELTATRO.XmlKit;

namespace TELTATRO.LingoTermbaseKit
{
    public class TBXImportController : TbxController
    {
        #region TBXImportController Properties

        /// <summary>
        /// These maps go from a file ID to its built or fetched object. A null value marks an ID
        /// that was deleted or skipped; ContainsKey still finds it, so a lookup returns null
        /// instead of building it again.
        /// </summary>
        private Dictionary<string, User> UserMap { get; set; }
        private Dictionary<string, Concept> ConceptMap { get; set; }
        private Dictionary<string, Term> TermMap { get; set; }

        /// <summary>
        /// Used as is when set, in which case Import does not connect the termbase; otherwise
        /// Import fills it from the termbase. The lookup callbacks read this property, so it must
        /// be set before they run.
        /// </summary>
        internal LingoTermbaseDataContext DataContext { get; set; }

        /// <summary>
        /// True by default: IDs in the file are renewed before the import and the file is not saved
        /// afterwards.
        /// </summary>
        private bool IsFreshImport { get; set; }

        #endregion

        #region Constructors

        public TBXImportController() : this(true) { }

        public TBXImportController(bool isFresh)
        {
            IsFreshImport = isFresh;
            UserMap = new Dictionary<string, User>();
            TermMap = new Dictionary<string, Term>();
            ConceptMap = new Dictionary<string, Concept>();
            NewConceptCount = 0;
            NewTermCount = 0;
        }

        #endregion

        #region Controller Methods
        /// <summary>
        /// Runs the whole import on the worker thread; a failure propagates as an exception,
        /// otherwise true is returned.
        /// </summary>
        public override object DoThreadedJob(object argument)
        {
            Import();
            return true;
        }
        #endregion

        /// <summary>
        /// Call this method to import concepts to the store
        /// </summary>
        public void Import()
        {
            // Either a loaded file or a URL is needed, plus the termbase: the import runs in its
            // transaction, and through its data context unless one is set.
            if (TbxFile == null && Url == null || Termbase == null)
            {
                string message = "Set the input file and the destination termbase before starting the import";
                ExecContext.LogException(message);
                ++ExceptionCount;

                throw new ApplicationException(message);
            }
            if (DataContext == null && Termbase != null && !Termbase.IsOpen)
            {
                Termbase.Connect();
            }
            // Also stored back in the property, because the lookup callbacks use DataContext
            // rather than this local.
            var dataContext = DataContext = DataContext ?? Termbase.TermbaseDataContext;

            dataContext.ExecContext = ExecContext;
            // Clears the context's counters so the finally block adds only this run's warnings and
            // exceptions.
            dataContext.ResetCounts();

            if (TbxFile == null)
            {
                TbxFile = new TBXFile();

                try
                {
                    // Only an ApplicationException is counted and logged here before being
                    // rethrown; the import then stops before any transaction has begun.
                    TbxFile.Load(Url);
                }
                catch (ApplicationException x)
                {
                    ++ExceptionCount;
                    ExecContext.LogException(x.Message);
                    ExecContext.LastException = x;
                    throw;
                }
            }

            if (IsFreshImport)
            {
                TbxFile.FreshenIDs();
            }

            IEnumerable<XmlNode> entrynodes = TbxFile.TermEntries;
            IEnumerable<XmlNode> usernodes = TbxFile.UserNodes;

            // The progress total is one step per entry and per user. A lookup that builds an entry
            // or user early takes its step, and the loops below skip that ID, so each is counted
            // once.
            SetProgress(0, entrynodes.Count() + usernodes.Count());

            // Pairs each term whose text is longer than MaxPhraseLength with its enclosing entry
            // node. With a limit of 100, a 120-character term adds its entry with Length 120; an
            // entry with two long terms appears twice.
            var terms =
                (from entrynode in entrynodes
                from term in entrynode.LookupDecendants("term").Cast<XmlNode>()
                select new { entrynode, term }
                into c
                let innerText = c.term.InnerText
                where innerText.Length > Termbase.MaxPhraseLength
                select new { c.entrynode, innerText, Length = innerText.Length }).ToList();

            if (terms.Count > 0)
            {
                ExecContext.LogStandard(
                    "Found {0} terms that were longer than the maximum supported length ({1}):",
                    terms.Count, Termbase.MaxPhraseLength);

                ExecContext.IndentStandardLog(5);

                foreach (var t in terms)
                {
                    ExecContext.LogStandard(
                        "[{0}] ({1})", t.innerText, t.Length);

                    // The whole entry is flagged, not just the long term, so the concept and all
                    // its terms are left out of the import.
                    t.entrynode.SetAttribute("Deleted", true);
                }

                ExecContext.IndentStandardLog(-5);
            }

            // Save a list of actual nodes marked for deletion
            var tokill =
                (from node in TbxFile.Root.LookupDescendantsWithAttribute(null, "Deleted", true.ToString()).Cast<XmlNode>()
                select node
                into node
                select node).ToList();

            // Everything from here to the commit runs in one termbase transaction, and any
            // exception in the try block rolls it back.
            Termbase.BeginTransaction();

            try
            {
                // delete anything with the deleteme flag set
                foreach (XmlNode node in tokill)
                {
                    ThrowOnAborted();
                    var id = node.GetID();
                    var name = node.Name;

                    ExecContext.LogLine("Output", "Deleting {0} node...", name);

                    // Only tig, termEntry and refObject nodes can be deleted; any other flagged
                    // name throws and rolls back the whole import. Each case stores null under the
                    // ID so later lookups resolve it to nothing.
                    switch (name)
                    {
                        case "tig":
                            dataContext.DeleteTermFromNode(node);
                            TermMap[id] = null;
                            // Cross-reference elements in the file that point at the deleted term
                            // are removed as well.
                            RemoveCrossReferences(id);
                            break;

                        case "termEntry":
                            dataContext.DeleteConceptFromNode(node);
                            ConceptMap[id] = null;
                            // References to the concept and to each of its terms are removed,
                            // since the terms are deleted with it.
                            RemoveCrossReferences(id, GatherTermIDs(node));
                            break;

                        case "refObject":
                            dataContext.DeleteUserFromNode(node);
                            UserMap[id] = null;
                            break;

                        default:
                            throw new ApplicationException(
                                string.Format("{0} node marked for deletion", name));
                    }
                }

                // Except compares node references, so only the entry nodes collected as flagged
                // are skipped here.
                foreach (XmlNode entrynode in entrynodes.Except(tokill))
                {
                    ThrowOnAborted();
                    string id = entrynode.GetID();
                    // The concept may already have been built through a cross-reference lookup
                    // while importing an earlier entry; its new rows are counted here.
                    if (ConceptMap.ContainsKey(id))
                    {
                        Concept built = ConceptMap[id];
                        if (built != null)
                        {
                            // Id 0 marks a row not yet in the database, so only new rows are
                            // counted; a null entry was deleted and is skipped without counting.
                            NewConceptCount += built.Id == 0 ? 1 : 0;
                            NewTermCount += built.GetTerms().Where(t => t.Id == 0).Count();
                        }
                        continue;
                    }

                    // An entry flagged by ShouldDelete whose ID begins with "new" is not built,
                    // and the null entry makes later lookups of it return null.
                    if (entrynode.ShouldDelete() && id.StartsWith("new"))
                    {
                        ConceptMap[id] = null;
                        continue;
                    }

                    // The three lookup methods are passed in so references met while parsing
                    // resolve through the shared maps, which may build other entries, terms and
                    // users ahead of their turn.
                    var c = dataContext.ConceptFromXml(entrynode, LookupUser, LookupTerm, LookupConcept);
                    ExecContext.LogLine("Output", "Adding Concept {0}...", c.ToString());

                    if (c.Id == 0)
                    {
                        ++NewConceptCount;
                    }
                    NewTermCount += c.GetTerms().Where(t => t.Id == 0).Count();
                    ConceptMap[id] = c;
                    IncProgress(1);
                }

                // Users already built by LookupUser while concepts were parsed are skipped here.
                foreach (XmlNode usernode in usernodes.Except(tokill))
                {
                    ThrowOnAborted();
                    string id = usernode.GetID();
                    if (UserMap.ContainsKey(id))
                    {
                        continue;
                    }

                    UserMap[id] = dataContext.UserFromXml(usernode);
                    ExecContext.LogLine("Output", "Adding User {0}...", UserMap[id].ToString());
                    IncProgress(1);
                }

                // Flagged nodes leave the XML tree only after all building is done, so the file
                // saved below no longer holds them.
                for (int i = 0; i < tokill.Count(); ++i)
                {
                    ThrowOnAborted();
                    var node = tokill.ElementAt(i);
                    node.ParentNode.RemoveChild(node);
                }

                // Writes all pending rows at once; a failure here is caught below and rolls back
                // the transaction.
                dataContext.SubmitChanges();

                // The file is saved only once the database has taken the changes.
                if (!IsFreshImport)
                {
                    TbxFile.Save();
                }
            }
            catch (Exception x)
            {
                ++ExceptionCount;
                ExecContext.LastException = x;
                Termbase.RollBackTransaction();
                throw;
            }
            finally
            {
                // Runs on success and on failure, so the data context's counters are added to this
                // controller's totals either way.
                WarningCount += dataContext.WarningCount;
                ExceptionCount += dataContext.ExceptionCount;
                dataContext.ResetCounts();

                if (Termbase.Transaction != null)
                {
                    Termbase.CommitTransaction();
                }
            }

            // The new-row counts include concepts and terms that lookups built early, counted when
            // their entry came up in the loop.
            ExecContext.LogLine("Output", "Imported {0} Concepts with {1} Terms",
                NewConceptCount, NewTermCount);
        }

        /// <summary>
        /// The query is lazy, so the tig IDs are read when RemoveCrossReferences enumerates them,
        /// while the entry node is still in the tree.
        /// </summary>
        private IEnumerable<string> GatherTermIDs(XmlNode termentry)
        {
            var c = from node in termentry.LookupDecendants("tig").Cast<XmlNode>()
                    select node.GetID();

            return c;
        }

        /// <summary>
        /// searches the entire file and removes references to the specified entry
        /// </summary>
        /// <param name="refid"></param>
        private void RemoveCrossReferences(string refid)
        {
            // Matches ref elements of type crossReference anywhere in the file by their target
            // attribute; a ref without a target compares as an empty string and so never matches a
            // non-empty ID.
            var xrefs = from node in TbxFile.Root.LookupDescendantsWithAttribute("ref", "type", "crossReference").Cast<XmlNode>()
                        where refid == node.GetAttributeString("target", string.Empty)
                        select node;

            foreach (var c in xrefs)
            {
                c.RemoveNode();
            }
        }

        /// <summary>
        /// Removes references to a concept and then to each of its terms.
        /// </summary>
        private void RemoveCrossReferences(string refid, IEnumerable<string> tigs)
        {
            RemoveCrossReferences(refid);

            foreach (string tig in tigs)
            {
                RemoveCrossReferences(tig);
            }
        }

        /// <summary>
        /// Resolves a user reference: a cached result first, then a node with that ID in the file,
        /// otherwise the number extracted from the reference is matched against the Users table,
        /// giving null when no row has it. The result is cached even when null.
        /// </summary>
        internal User LookupUser(string internalRef)
        {
            if (UserMap.ContainsKey(internalRef))
            {
                return UserMap[internalRef];
            }
            XmlNode xmlUser = TbxFile.Root.LookupDecendantWithId(internalRef);
            User user;
            if (xmlUser == null)
            {
                int id = internalRef.ExtractID();
                user =
                    (from tableuser in DataContext.Users
                     where tableuser.Id == id
                     select tableuser).SingleOrDefault();
            }
            else
            {
                user = DataContext.UserFromXml(xmlUser);
            }

            UserMap[internalRef] = user;
            IncProgress(1);

            return user;
        }

        /// <summary>
        /// Resolves a term reference for the data context. Before building the target, a caller
        /// that is itself a Term is cached under its own ID, so a reference back to it while the
        /// target is built returns that object instead of building it again. It returns null,
        /// without caching, when no node has the ID or the node is not a tig.
        /// </summary>
        internal Term LookupTerm(object me, string myref, string internalRef)
        {
            if (TermMap.ContainsKey(internalRef))
            {
                return TermMap[internalRef];
            }
            if (me is Term && !string.IsNullOrEmpty(myref))
            {
                TermMap[myref] = me as Term;
            }
            XmlNode xmlTerm = TbxFile.Root.LookupDecendantWithId(internalRef);
            if (xmlTerm == null || xmlTerm.Name != "tig")
            {
                return null;
            }

            Language lang = DataContext.LanguageFromXml(xmlTerm);
            Term term = DataContext.TermFromXml(xmlTerm, lang, LookupUser, LookupTerm, LookupConcept);

            TermMap[internalRef] = term;

            return term;
        }

        /// <summary>
        /// Follows the same pattern as LookupTerm for concepts, but the found node is parsed
        /// without checking its name, and each build advances progress because entries are part of
        /// the progress total.
        /// </summary>
        internal Concept LookupConcept(object me, string myref, string internalRef)
        {
            if (ConceptMap.ContainsKey(internalRef))
            {
                return ConceptMap[internalRef];
            }

            if (me is Concept && !string.IsNullOrEmpty(myref))
            {
                ConceptMap[myref] = me as Concept;
            }
            XmlNode xmlConcept = TbxFile.Root.LookupDecendantWithId(internalRef);
            Concept concept = DataContext.ConceptFromXml(xmlConcept, LookupUser, LookupTerm, LookupConcept);

            ConceptMap[internalRef] = concept;
            IncProgress(1);

            return concept;
        }
    }
}
