using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// How a term may be used (TBX-Basic termNote administrativeStatus).
    /// </summary>
    [Table(Name = "Usage")]
    public class Usage
    {
        [Column(Name = "id", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>The value written in TBX (e.g. "preferredTerm-admn-sts").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Code { get; set; }

        /// <summary>The label shown to users.</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Name { get; set; }
    }
}
