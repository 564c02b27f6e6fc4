/*
 * Reads the schema of the database a SQL Server connection opens into TableInfo and ColumnInfo
 * objects, all within the constructor over one connection. ObjectSql runs first and creates a
 * TableInfo and an empty ColumnDic list for each user table and view. ColumnSql then appends
 * columns in column order, mapping SQL types to C# type names and collecting primary key columns
 * by ordinal. Key names are joined onto the tables only after the column reader finishes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace GenerateTool.DB
{
    /// <summary>
    /// The tables, views and columns of the database a SQL Server connection string names, read from the catalog views.
    /// </summary>
    public class MSSqlDBSchema
    {
        /// <summary>
        /// Rows come back as name, type and description, read by ordinals 0 to 2 below; the LEFT
        /// JOIN keeps objects without an MS_Description, and minor_id = 0 picks the object's own
        /// description rather than a column's.
        /// </summary>
        const string ObjectSql = @"SELECT o.name, o.type, CAST(p.value AS nvarchar(4000))
FROM sys.objects o
LEFT JOIN sys.extended_properties p ON p.class = 1 AND p.major_id = o.object_id AND p.minor_id = 0 AND p.name = 'MS_Description'
WHERE o.type IN ('U', 'V') AND o.is_ms_shipped = 0";

        // bt is the system type an alias type is made from; for a system type it is the type itself.
        const string ColumnSql = @"SELECT o.name, c.name, t.name, bt.name, t.is_user_defined, c.max_length, c.is_nullable, c.is_identity, ic.key_ordinal, CAST(p.value AS nvarchar(4000))
FROM sys.columns c
JOIN sys.objects o ON o.object_id = c.object_id
JOIN sys.types t ON t.user_type_id = c.user_type_id
JOIN sys.types bt ON bt.user_type_id = t.system_type_id
LEFT JOIN sys.indexes i ON i.object_id = c.object_id AND i.is_primary_key = 1
LEFT JOIN sys.index_columns ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id AND ic.column_id = c.column_id
LEFT JOIN sys.extended_properties p ON p.class = 1 AND p.major_id = c.object_id AND p.minor_id = c.column_id AND p.name = 'MS_Description'
WHERE o.type IN ('U', 'V') AND o.is_ms_shipped = 0
ORDER BY o.name, c.column_id";

        /// <summary>
        /// Keyed by base system type name; a base type missing here, such as sql_variant, leaves
        /// the column typed as object, and the lookup is case-sensitive.
        /// </summary>
        static readonly Dictionary<string, string> CSharpTypes = new Dictionary<string, string>
        {
            ["int"] = "int", ["bigint"] = "long", ["smallint"] = "short", ["tinyint"] = "byte", ["bit"] = "bool",
            ["decimal"] = "decimal", ["numeric"] = "decimal", ["money"] = "decimal", ["smallmoney"] = "decimal",
            ["float"] = "double", ["real"] = "float",
            ["date"] = "DateTime", ["datetime"] = "DateTime", ["datetime2"] = "DateTime", ["smalldatetime"] = "DateTime",
            ["time"] = "TimeSpan", ["datetimeoffset"] = "DateTimeOffset", ["uniqueidentifier"] = "Guid",
            ["char"] = "string", ["varchar"] = "string", ["nchar"] = "string", ["nvarchar"] = "string",
            ["text"] = "string", ["ntext"] = "string", ["xml"] = "string",
            ["binary"] = "byte[]", ["varbinary"] = "byte[]", ["image"] = "byte[]", ["timestamp"] = "byte[]"
        };

        public string DatabaseName { get; private set; }

        public List<TableInfo> Tables { get; } = new List<TableInfo>();

        public List<TableInfo> Views { get; } = new List<TableInfo>();

        /// <summary>
        /// The columns of each table and view in column order, keyed by the raw name.
        /// </summary>
        public Dictionary<string, List<ColumnInfo>> ColumnDic { get; } = new Dictionary<string, List<ColumnInfo>>();

        public MSSqlDBSchema(string connectionString)
        {
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                DatabaseName = connection.Database;

                // This reader is closed before the next command runs, since a connection without
                // MARS allows only one open reader at a time.
                using (SqlDataReader reader = new SqlCommand(ObjectSql, connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // sys.objects.type is char(2), so a view arrives as "V " and needs Trim
                        // before the comparison.
                        var table = new TableInfo { TableName = reader.GetString(0), Descriptions = SplitDescription(reader, 2) };
                        (reader.GetString(1).Trim() == "V" ? Views : Tables).Add(table);
                        ColumnDic[table.TableName] = new List<ColumnInfo>();
                    }
                }

                // Per table name, the key columns sorted by key_ordinal rather than column order:
                // OrderId at ordinal 1 and ProductId at 2 join as "OrderId,ProductId" whichever
                // column comes first.
                var keys = new Dictionary<string, SortedList<int, string>>();
                using (SqlDataReader reader = new SqlCommand(ColumnSql, connection).ExecuteReader())
                {
                    while (reader.Read())
                    {
                        string tableName = reader.GetString(0), typeName = reader.GetString(2), baseTypeName = reader.GetString(3);
                        // is_user_defined is true for an alias type; such a column keeps the alias
                        // name as its type and gets an EnumTypeInfo, string-valued when the base
                        // type ends in char or text.
                        bool isAlias = Convert.ToBoolean(reader[4]);
                        // For example nvarchar(50) reads 100 and gives Length 50, varchar(20)
                        // gives 20, and nvarchar(max) keeps -1.
                        int length = Convert.ToInt32(reader[5]);
                        var column = new ColumnInfo
                        {
                            ColumnName = reader.GetString(1),
                            ColumnType = isAlias ? typeName : CSharpTypes.TryGetValue(baseTypeName, out string csharpType) ? csharpType : "object",
                            // max_length is in bytes, two for each character of a Unicode type; -1 stands for max.
                            Length = new[] { "nchar", "nvarchar", "ntext" }.Contains(baseTypeName) && length > 0 ? length / 2 : length,
                            IsAllowNull = Convert.ToBoolean(reader[6]),
                            IsIdentity = Convert.ToBoolean(reader[7]),
                            IsPrimaryKey = !reader.IsDBNull(8),
                            Descriptions = SplitDescription(reader, 9),
                            EnumTypeInfo = isAlias ? new EnumTypeInfo { IsStringValue = baseTypeName.EndsWith("char") || baseTypeName.EndsWith("text") } : null
                        };
                        // The list exists because both queries filter on the same object types; a
                        // name the first query did not return would throw KeyNotFoundException.
                        ColumnDic[tableName].Add(column);
                        // key_ordinal is null outside the primary key because the joins to
                        // sys.indexes and sys.index_columns are LEFT JOINs.
                        if (column.IsPrimaryKey)
                        {
                            if (!keys.ContainsKey(tableName))
                                keys[tableName] = new SortedList<int, string>();
                            keys[tableName].Add(Convert.ToInt32(reader[8]), column.ColumnName);
                        }
                    }
                }
                // Views never get a PrimaryKeyName and keyless tables keep "", so
                // IsExistPrimaryKey is false for both.
                foreach (var table in Tables.Where(t => keys.ContainsKey(t.TableName)))
                    table.PrimaryKeyName = string.Join(",", keys[table.TableName].Values);
            }
        }

        /// <summary>
        /// Turns an MS_Description into lines: null gives an empty list, and "A", a blank line,
        /// then "B" gives two items because empty entries are dropped.
        /// </summary>
        static List<string> SplitDescription(SqlDataReader reader, int ordinal)
        {
            if (reader.IsDBNull(ordinal))
                return new List<string>();
            // CRLF is listed before LF so a Windows line break is consumed whole and no line keeps
            // a trailing carriage return.
            return reader.GetString(ordinal).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }
    }
}
