using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Xml;
using TELTATRO.CoreKit;
using TELTATRO.SqlKit;

namespace TELTATRO.LingoTranslationMemoryInterfaceKit
{
    /// <summary>
    /// A Lingo translation memory database (the tables of CreateLingoTables.sql). Search gives the
    /// stored pairs as a TMX document whose units carry their Id in tuid; Upload writes such a
    /// document back after it was edited.
    /// </summary>
    public class LingoTranslationMemoryDatabaseWrapper : DatabaseWrapper
    {
        const string Columns = "[Id], [SourceLanguage], [TargetLanguage], [SourceSegment], [SourceText], [TargetSegment], [TargetText]";

        List<int> mLastSearchIds = new List<int>();

        public LingoTranslationMemoryDatabaseWrapper(string serverName, string databaseName)
            : base(serverName, databaseName)
        {
        }

        public LingoTranslationMemoryDatabaseWrapper(string serverName, string databaseName, string username, string password)
            : base(serverName, databaseName, username, password)
        {
        }

        /// <summary>
        /// The wrapper of the database a "lingo:" URL names, logging in as its user argument if it has one.
        /// </summary>
        internal static LingoTranslationMemoryDatabaseWrapper Create(IUrl connectionUrl)
        {
            string username = connectionUrl.GetUsername();
            if (string.IsNullOrEmpty(username))
                return new LingoTranslationMemoryDatabaseWrapper(connectionUrl.GetServerName(), connectionUrl.GetDatabaseName());
            return new LingoTranslationMemoryDatabaseWrapper(connectionUrl.GetServerName(), connectionUrl.GetDatabaseName(),
                username, connectionUrl.GetPassword());
        }

        /// <summary>
        /// Every stored pair whose source or target matches filter.
        /// </summary>
        public override XmlDocument Search(string filter)
        {
            return Search(filter, null, null, 0, 0);
        }

        /// <summary>
        /// One page of the pairs from sourceLanguage to targetLanguage (null: any) whose source or
        /// target text matches filter: "*" or empty matches all, "*" and "?" are wildcards, other
        /// text matches where it occurs. The pairs are in the order they were stored; count 0 means
        /// all from offset on. LastFullCount is the number of matches of all pages when
        /// ComputeFullCount is set, else of this page.
        /// </summary>
        public XmlDocument Search(string filter, string sourceLanguage, string targetLanguage, int offset, int count)
        {
            ConnectIfNeeded();
            var tmx = new TMXFile();
            var ids = new List<int>();
            using (DbCommand command = CreateCommand(string.Empty))
            {
                string where = Where(command, filter, sourceLanguage, targetLanguage);
                if (count > 0)
                {
                    command.CommandText = "SELECT TOP (@last) " + Columns + " FROM [TranslationUnits]" + where + " ORDER BY [Id]";
                    AddWithValue(command, "last", offset + count);
                }
                else
                {
                    command.CommandText = "SELECT " + Columns + " FROM [TranslationUnits]" + where + " ORDER BY [Id]";
                }
                int row = 0;
                foreach (StoredUnit unit in Read(command))
                    if (row++ >= offset)
                    {
                        tmx.Add(unit);
                        ids.Add(unit.Id);
                    }
                LastFullCount = ids.Count;
                if (ComputeFullCount)
                {
                    command.CommandText = "SELECT COUNT(*) FROM [TranslationUnits]" + where;
                    LastFullCount = Convert.ToInt32(command.ExecuteScalar());
                }
            }
            mLastSearchIds = ids;
            return tmx.Document;
        }

        /// <summary>
        /// Writes the units of a document made by Search: units with a tuid update their pair, new
        /// units are added (and get their tuid), pairs of the last search whose unit is gone or has
        /// no source text any more are deleted. Returns the number of units written.
        /// </summary>
        public override int Upload(XmlDocument doc)
        {
            ConnectIfNeeded();
            var kept = new HashSet<int>();
            int written = 0;
            BeginTransaction();
            try
            {
                foreach (XmlElement tu in new TMXFile(doc).TranslationUnits)
                {
                    List<StoredUnit> pairs = TMXFile.ReadPairs(tu);
                    if (pairs.Count == 0 || pairs[0].SourceText.Length == 0)
                        continue;
                    StoredUnit unit = Normalized(pairs[0]);
                    if (unit.Id > 0 && mLastSearchIds.Contains(unit.Id))
                    {
                        Update(unit);
                    }
                    else
                    {
                        unit.Id = Insert(unit);
                        tu.SetAttribute("tuid", unit.Id.ToString());
                    }
                    kept.Add(unit.Id);
                    written++;
                }
                foreach (int id in mLastSearchIds)
                    if (!kept.Contains(id))
                        Delete(id);
                CommitTransaction();
            }
            catch
            {
                // Reconnecting drops the transaction, rolling back what was written.
                Connect();
                throw;
            }
            mLastSearchIds = new List<int>(kept);
            return written;
        }

        /// <summary>
        /// The stored pairs from sourceLanguage to targetLanguage whose source text is between
        /// minLength and maxLength characters long.
        /// </summary>
        internal List<StoredUnit> FindBySourceLength(string sourceLanguage, string targetLanguage, int minLength, int maxLength)
        {
            using (DbCommand command = CreateCommand("SELECT " + Columns + " FROM [TranslationUnits]" +
                " WHERE [SourceLanguage] = @source AND [TargetLanguage] = @target AND [SourceLength] BETWEEN @min AND @max"))
            {
                AddWithValue(command, "source", sourceLanguage);
                AddWithValue(command, "target", targetLanguage);
                AddWithValue(command, "min", minLength);
                AddWithValue(command, "max", maxLength);
                return Read(command);
            }
        }

        /// <summary>
        /// The stored pairs from sourceLanguage to targetLanguage whose source text is sourceText.
        /// </summary>
        internal List<StoredUnit> FindBySourceText(string sourceLanguage, string targetLanguage, string sourceText)
        {
            List<StoredUnit> units = FindBySourceLength(sourceLanguage, targetLanguage, sourceText.Length, sourceText.Length);
            // The server may compare text ignoring case; a pair must match exactly.
            units.RemoveAll(u => !string.Equals(u.SourceText, sourceText, StringComparison.Ordinal));
            return units;
        }

        /// <summary>
        /// The stored pairs with this source and target segment, in any languages.
        /// </summary>
        internal List<StoredUnit> FindBySegments(string sourceSegment, string targetSegment)
        {
            using (DbCommand command = CreateCommand("SELECT " + Columns + " FROM [TranslationUnits]" +
                " WHERE [SourceSegment] = @source AND [TargetSegment] = @target"))
            {
                AddWithValue(command, "source", sourceSegment);
                AddWithValue(command, "target", targetSegment);
                List<StoredUnit> units = Read(command);
                units.RemoveAll(u => !string.Equals(u.SourceSegment, sourceSegment, StringComparison.Ordinal)
                    || !string.Equals(u.TargetSegment, targetSegment, StringComparison.Ordinal));
                return units;
            }
        }

        /// <summary>
        /// Calls action with every stored pair, in the order they were stored.
        /// </summary>
        internal void ForEach(Action<StoredUnit> action)
        {
            using (DbCommand command = CreateCommand("SELECT " + Columns + " FROM [TranslationUnits] ORDER BY [Id]"))
            using (DbDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    action(ReadUnit(reader));
        }

        internal int CountUnits()
        {
            using (DbCommand command = CreateCommand("SELECT COUNT(*) FROM [TranslationUnits]"))
                return Convert.ToInt32(command.ExecuteScalar());
        }

        /// <summary>
        /// The language pairs of the stored pairs.
        /// </summary>
        internal List<LanguagePair> GetLanguagePairs()
        {
            var pairs = new List<LanguagePair>();
            using (DbCommand command = CreateCommand("SELECT DISTINCT [SourceLanguage], [TargetLanguage] FROM [TranslationUnits]"))
            using (DbDataReader reader = command.ExecuteReader())
                while (reader.Read())
                {
                    var pair = new LanguagePair(reader.GetString(0), reader.GetString(1));
                    if (!pairs.Contains(pair))
                        pairs.Add(pair);
                }
            return pairs;
        }

        /// <summary>
        /// Stores a new pair; returns its Id.
        /// </summary>
        internal int Insert(StoredUnit unit)
        {
            using (DbCommand command = CreateCommand("INSERT INTO [TranslationUnits] ([SourceLanguage], [TargetLanguage], [SourceSegment], [SourceText], [SourceLength], [TargetSegment], [TargetText])" +
                " VALUES (@sourceLanguage, @targetLanguage, @sourceSegment, @sourceText, @sourceLength, @targetSegment, @targetText);" +
                " SELECT SCOPE_IDENTITY()"))
            {
                AddUnit(command, unit);
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Rewrites the stored pair with unit's Id.
        /// </summary>
        internal void Update(StoredUnit unit)
        {
            using (DbCommand command = CreateCommand("UPDATE [TranslationUnits] SET [SourceLanguage] = @sourceLanguage, [TargetLanguage] = @targetLanguage," +
                " [SourceSegment] = @sourceSegment, [SourceText] = @sourceText, [SourceLength] = @sourceLength," +
                " [TargetSegment] = @targetSegment, [TargetText] = @targetText WHERE [Id] = @id"))
            {
                AddUnit(command, unit);
                AddWithValue(command, "id", unit.Id);
                command.ExecuteNonQuery();
            }
        }

        internal void Delete(int id)
        {
            using (DbCommand command = CreateCommand("DELETE FROM [TranslationUnits] WHERE [Id] = @id"))
            {
                AddWithValue(command, "id", id);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The unit with its language codes written as the program's language list writes them.
        /// </summary>
        internal static StoredUnit Normalized(StoredUnit unit)
        {
            unit.SourceLanguage = new TranslationMemoryLanguage(unit.SourceLanguage).Code;
            unit.TargetLanguage = new TranslationMemoryLanguage(unit.TargetLanguage).Code;
            return unit;
        }

        void AddUnit(DbCommand command, StoredUnit unit)
        {
            AddWithValue(command, "sourceLanguage", unit.SourceLanguage);
            AddWithValue(command, "targetLanguage", unit.TargetLanguage);
            AddWithValue(command, "sourceSegment", unit.SourceSegment);
            AddWithValue(command, "sourceText", unit.SourceText);
            AddWithValue(command, "sourceLength", unit.SourceText.Length);
            AddWithValue(command, "targetSegment", unit.TargetSegment);
            AddWithValue(command, "targetText", unit.TargetText);
        }

        /// <summary>
        /// The WHERE clause (with a leading space; empty for no condition) for a search, its values
        /// added to command.
        /// </summary>
        string Where(DbCommand command, string filter, string sourceLanguage, string targetLanguage)
        {
            var conditions = new List<string>();
            if (!string.IsNullOrEmpty(sourceLanguage))
            {
                conditions.Add("[SourceLanguage] = @sourceLanguage");
                AddWithValue(command, "sourceLanguage", new TranslationMemoryLanguage(sourceLanguage).Code);
            }
            if (!string.IsNullOrEmpty(targetLanguage))
            {
                conditions.Add("[TargetLanguage] = @targetLanguage");
                AddWithValue(command, "targetLanguage", new TranslationMemoryLanguage(targetLanguage).Code);
            }
            string pattern = LikePattern(filter);
            if (pattern != null)
            {
                conditions.Add("([SourceText] LIKE @pattern ESCAPE '\\' OR [TargetText] LIKE @pattern ESCAPE '\\')");
                AddWithValue(command, "pattern", pattern);
            }
            return conditions.Count == 0 ? string.Empty : " WHERE " + string.Join(" AND ", conditions);
        }

        /// <summary>
        /// The LIKE pattern of a search filter; null when the filter matches everything.
        /// </summary>
        static string LikePattern(string filter)
        {
            if (string.IsNullOrEmpty(filter) || filter.Trim('*').Length == 0)
                return null;
            var pattern = new StringBuilder();
            bool wildcards = filter.IndexOfAny(new[] { '*', '?' }) >= 0;
            foreach (char c in filter)
            {
                if (c == '*')
                    pattern.Append('%');
                else if (c == '?')
                    pattern.Append('_');
                else if (c == '%' || c == '_' || c == '[' || c == '\\')
                    pattern.Append('\\').Append(c);
                else
                    pattern.Append(c);
            }
            return wildcards ? pattern.ToString() : "%" + pattern + "%";
        }

        static List<StoredUnit> Read(DbCommand command)
        {
            var units = new List<StoredUnit>();
            using (DbDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    units.Add(ReadUnit(reader));
            return units;
        }

        static StoredUnit ReadUnit(DbDataReader reader)
        {
            return new StoredUnit
            {
                Id = Convert.ToInt32(reader.GetValue(0)),
                SourceLanguage = reader.GetString(1),
                TargetLanguage = reader.GetString(2),
                SourceSegment = reader.GetString(3),
                SourceText = reader.GetString(4),
                TargetSegment = reader.GetString(5),
                TargetText = reader.GetString(6)
            };
        }
    }
}
