namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// One segment pair as the database keeps it: each side in TMX form (the inner XML of a seg
    /// element) and as the plain text look-ups compare. Id is 0 for a pair not stored yet.
    /// </summary>
    internal class StoredUnit
    {
        public int Id;
        public string SourceLanguage;
        public string TargetLanguage;
        public string SourceSegment;
        public string SourceText;
        public string TargetSegment;
        public string TargetText;
    }
}
