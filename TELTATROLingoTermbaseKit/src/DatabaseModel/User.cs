using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A person named in TBX (refObject with an item of type fn), who made concepts and terms.
    /// </summary>
    [Table(Name = "User")]
    public class User
    {
        [Column(Name = "id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
