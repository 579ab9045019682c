/*
 * A value object pairing a source segment with its translation and a rank. Equality and hashing
 * use all three fields, so a suggestion can serve as a key in a hash set or dictionary.
 */
using TELTATRO.AppKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// A source segment with a translation and a rank; equal to another with equal source, target
    /// and rank.
    /// </summary>
    public class TranslationSuggestion : ITranslationSuggestion
    {
        readonly ITokenizedString mSourceSegment;
        readonly ITokenizedString mTargetSegment;
        readonly int mRank;

        public TranslationSuggestion(ITokenizedString source, ITokenizedString target, int rank)
        {
            mSourceSegment = source;
            mTargetSegment = target;
            mRank = rank;
        }

        public ITokenizedString SourceSegment { get { return mSourceSegment; } }

        public ITokenizedString TargetSegment { get { return mTargetSegment; } }

        public int Rank { get { return mRank; } }

        /// <summary>
        /// Accepts any ITranslationSuggestion, not only this class. The static object.Equals treats
        /// two null segments as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ITranslationSuggestion other = obj as ITranslationSuggestion;
            return other != null && mRank == other.Rank
                && Equals(mSourceSegment, other.SourceSegment) && Equals(mTargetSegment, other.TargetSegment);
        }

        /// <summary>
        /// Starts from the rank and folds in each non-null segment multiplied by 31. For example,
        /// rank 2 with both segments null hashes to 2.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = mRank;
            if (mSourceSegment != null)
                hash = hash * 31 + mSourceSegment.GetHashCode();
            if (mTargetSegment != null)
                hash = hash * 31 + mTargetSegment.GetHashCode();
            return hash;
        }
    }
}
