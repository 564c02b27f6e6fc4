using System.Collections.Generic;

namespace GenerateTool.DB
{
    public class TableInfo
    {
        /// <summary>
        /// The raw table or view name.
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// The MS_Description text, one item a line.
        /// </summary>
        public List<string> Descriptions { get; set; } = new List<string>();

        /// <summary>
        /// The key's columns in key order, joined by ','; empty when there is no key.
        /// </summary>
        public string PrimaryKeyName { get; set; } = "";

        public bool IsExistPrimaryKey => PrimaryKeyName != "";

        public bool IsExistCompositePrimaryKey => PrimaryKeyName.Contains(",");
    }
}
