// A plain stand-in for SQL Server Compact's SqlCeDataReader: reads an SQLite result. SQLite keeps
// every whole number as a 64-bit INTEGER; the termbase schema's columns are SQL Server Compact's
// int, so whole-number columns are typed Int32, as SQL Server Compact types them.
// LINQ to SQL in its SQL CE mode looks this type up in SqlCeConnection's assembly and casts
// the readers of SqlCeCommand to it.
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// A forward-only reader over the rows of a SqlCeCommand.
    /// </summary>
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteDataReader mInner;

        internal SqlCeDataReader(SqliteDataReader inner)
        {
            mInner = inner;
        }

        public override int Depth
        {
            get { return mInner.Depth; }
        }

        public override int FieldCount
        {
            get { return mInner.FieldCount; }
        }

        public override bool HasRows
        {
            get { return mInner.HasRows; }
        }

        public override bool IsClosed
        {
            get { return mInner.IsClosed; }
        }

        public override int RecordsAffected
        {
            get { return mInner.RecordsAffected; }
        }

        public override object this[int ordinal]
        {
            get { return mInner[ordinal]; }
        }

        public override object this[string name]
        {
            get { return mInner[name]; }
        }

        public override bool Read()
        {
            return mInner.Read();
        }

        public override bool NextResult()
        {
            return mInner.NextResult();
        }

        public override void Close()
        {
            mInner.Close();
        }

        public override DataTable GetSchemaTable()
        {
            DataTable schema = mInner.GetSchemaTable();
            // Every column that SQLite types Int64 is reported as Int32, so a bigint column is
            // reported as Int32 too. SQL Server Compact types a bigint column as Int64.
            foreach (DataRow column in schema.Rows)
                if (column["DataType"] as Type == typeof(long))
                    column["DataType"] = typeof(int);
            return schema;
        }

        public override IEnumerator GetEnumerator()
        {
            return new DbEnumerator(this);
        }

        public override string GetName(int ordinal)
        {
            return mInner.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return mInner.GetOrdinal(name);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return mInner.GetDataTypeName(ordinal);
        }

        public override Type GetFieldType(int ordinal)
        {
            Type type = mInner.GetFieldType(ordinal);
            // The same Int64-to-Int32 mapping as in GetSchemaTable, applied to any column SQLite
            // types Int64.
            return type == typeof(long) ? typeof(int) : type;
        }

        public override bool IsDBNull(int ordinal)
        {
            return mInner.IsDBNull(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            return mInner.GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            return mInner.GetValues(values);
        }

        public override bool GetBoolean(int ordinal)
        {
            return mInner.GetBoolean(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return mInner.GetByte(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return mInner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal)
        {
            return mInner.GetChar(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return mInner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return mInner.GetDateTime(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return mInner.GetDecimal(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return mInner.GetDouble(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return mInner.GetFloat(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return mInner.GetGuid(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return mInner.GetInt16(ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return mInner.GetInt32(ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return mInner.GetInt64(ordinal);
        }

        public override string GetString(int ordinal)
        {
            return mInner.GetString(ordinal);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                mInner.Dispose();
            base.Dispose(disposing);
        }
    }
}
