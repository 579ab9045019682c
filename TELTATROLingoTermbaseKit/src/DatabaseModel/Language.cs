using System.Data.Linq.Mapping;

namespace TELTATRO.LingoTermbaseKit.DatabaseModel
{
    /// <summary>
    /// A language of terms and definitions, by its xml:lang code; rows are added as codes are
    /// met (LingoTermbaseDataContext.AcquireLanguage).
    /// </summary>
    [Table(Name = "Language")]
    public class Language
    {
        [Column(Name = "id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column(UpdateCheck = UpdateCheck.Never)]
        public string Code { get; set; }
    }
}
