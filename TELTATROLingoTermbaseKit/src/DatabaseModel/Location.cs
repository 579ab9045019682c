using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// Where a term appears in a user interface (TBX-Basic termNote termLocation).
    /// </summary>
    [Table(Name = "Location")]
    public class Location
    {
        [Column(Name = "id", IsPrimaryKey = true)]
        public int Id { get; set; }

        /// <summary>The value written in TBX (e.g. "menuItem").</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Code { get; set; }

        /// <summary>The label shown to users.</summary>
        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Name { get; set; }
    }
}
