using System.Collections.Generic;

namespace GenerateTool.DB
{
    public class ColumnInfo
    {
        public string ColumnName { get; set; }

        /// <summary>
        /// The C# type; for an alias type, the alias's name, which names the enum.
        /// </summary>
        public string ColumnType { get; set; }

        /// <summary>
        /// In characters for string types.
        /// </summary>
        public int Length { get; set; }

        public bool IsPrimaryKey { get; set; }

        public bool IsIdentity { get; set; }

        public bool IsAllowNull { get; set; }

        public List<string> Descriptions { get; set; } = new List<string>();

        public EnumTypeInfo EnumTypeInfo { get; set; }

        /// <summary>
        /// A nullable column whose C# type is a value type.
        /// </summary>
        public bool IsColumnTypeNullable => IsAllowNull && ColumnType != "string" && ColumnType != "byte[]" && ColumnType != "object";
    }
}
