using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A part of speech (TBX-Basic termNote partOfSpeech); the Id is the TermbasePartOfSpeech value.
    /// </summary>
    [Table(Name = "PartOfSpeech")]
    public class PartOfSpeech
    {
        [Column(Name = "id", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>The value written in TBX (e.g. "noun").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Code { get; set; }

        /// <summary>The label shown to users.</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Name { get; set; }
    }
}
