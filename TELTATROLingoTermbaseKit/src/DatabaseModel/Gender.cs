using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A grammatical gender (TBX-Basic termNote grammaticalGender).
    /// </summary>
    [Table(Name = "Gender")]
    public class Gender
    {
        [Column(Name = "id", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>The value written in TBX (e.g. "feminine").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Code { get; set; }

        /// <summary>The label shown to users.</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Name { get; set; }
    }
}
