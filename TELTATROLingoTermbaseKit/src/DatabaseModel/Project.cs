using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A project a term is used in (TBX-Basic admin projectSubset).
    /// </summary>
    [Table(Name = "Project")]
    public class Project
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
