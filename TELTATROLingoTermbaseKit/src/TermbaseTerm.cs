/*
 * Holds one termbase term in plain form, built either from given values or copied from a database
 * Term, where lookup entities become an enum cast from their id or their text. Setting
 * ParentConcept also picks the concept's definition whose language code equals this term's
 * language. Terms are ordered by their text.
 */
using System;
using System.Text;
using TELTATRO.AppKit;
using TELTATRO.LingoTermbaseKit.DatabaseModel;

namespace TELTATRO.LingoTermbaseKit
{
    public class TermbaseTerm : ITermbaseTerm
    {
        #region TermbaseTerm Properties

        public string Language { get; private set; }
        public string Text { get; private set; }
        public string Context { get; set; }
        public TermbasePartOfSpeech? PartOfSpeech { get; set; }
        public TermbaseTermType? Type { get; set; }
        public string Location { get; set; }
        public string Customer { get; set; }
        public string Gender { get; set; }
        public string GeographicalUsage { get; set; }
        public string Project { get; set; }
        public string Source { get; set; }
        public string Usage { get; set; }
        public Definition Definition { get; set; }

        Concept mParentConcept;
        /// <summary>
        /// The value must not be null, since its Definitions are read at once. The first definition
        /// with a matching language code wins; if none matches, Definition keeps whatever value it
        /// had before.
        /// </summary>
        public Concept ParentConcept
        {
            get
            {
                return mParentConcept;
            }
            set
            {
                mParentConcept = value;

                if (mParentConcept.Definitions != null)
                {
                    foreach (Definition definition in mParentConcept.Definitions)
                    {
                        if (definition.Language != null && definition.Language.Code == Language)
                        {
                            Definition = definition;
                            break;
                        }
                    }
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves the language, text, context, part of speech and type all null.
        /// </summary>
        public TermbaseTerm() : this(null, null, null, null, null) { }

        public TermbaseTerm(string lang, string phrase, string context) : this(lang, phrase, context, null, null) { }

        public TermbaseTerm(
              string lang
            , string phrase
            , string context
            , TermbasePartOfSpeech? partOfSpeech
            , TermbaseTermType? type)
        {
            Language = lang;
            Text = phrase;
            Context = context;
            PartOfSpeech = partOfSpeech;
            Type = type;
        }

        /// <summary>
        /// The term's Language must be non-null. Part of speech and term type become their entity
        /// Id cast to the enum, so an Id of 2 becomes (TermbasePartOfSpeech)2. A field whose entity
        /// is null stays null, and Definition is not set here.
        /// </summary>
        public TermbaseTerm(Term term)
        {
            this.Language = term.Language.Code;
            this.Text = term.Phrase;
            this.Context = term.Context;

            if (term.PartOfSpeech != null)
            {
                this.PartOfSpeech = (TermbasePartOfSpeech)term.PartOfSpeech.Id;
            }
            if (term.TermType != null)
            {
                this.Type = (TermbaseTermType)term.TermType.Id;
            }
            if (term.Location != null)
            {
                // Location, Gender and Usage take their entity's Name, while Customer, Geography,
                // Project and Source take the entity's own ToString.
                this.Location = term.Location.Name.ToString();
            }
            if (term.Customer != null)
            {
                this.Customer = term.Customer.ToString();
            }
            if (term.Gender != null)
            {
                this.Gender = term.Gender.Name.ToString();
            }
            if (term.Geography != null)
            {
                this.GeographicalUsage = term.Geography.ToString();
            }
            if (term.Project != null)
            {
                this.Project = term.Project.ToString();
            }
            if (term.Source != null)
            {
                this.Source = term.Source.ToString();
            }
            if (term.Usage != null)
            {
                this.Usage = term.Usage.Name.ToString();
            }
        }

        #endregion

        #region Other methods

        /// <summary>
        /// For Text "car" and Language "en" the result is "Term: car (en)".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Term: {0} ({1})", Text, Language);

            return sb.ToString();
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// This uses culture-sensitive string comparison of the texts. Text must not be null here,
        /// while a null other.Text makes this term sort after it.
        /// </summary>
        public int CompareTo(TELTATRO.AppKit.ITermbaseTerm other)
        {
            return Text.CompareTo(other.Text);
        }

        #endregion
    }
}
