using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A term type (TBX-Basic termNote termType); the Id is the TermbaseTermType value.
    /// </summary>
    [Table(Name = "TermType")]
    public class TermType
    {
        [Column(Name = "id", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>The value written in TBX (e.g. "acronym").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Code { get; set; }

        /// <summary>The label shown to users.</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Name { get; set; }
    }
}
