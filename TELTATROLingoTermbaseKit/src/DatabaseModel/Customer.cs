using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A customer a term is used for (TBX-Basic admin customerSubset).
    /// </summary>
    [Table(Name = "Customer")]
    public class Customer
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
