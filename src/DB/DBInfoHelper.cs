using System.Linq;

namespace GenerateTool.DB
{
    public static class DBInfoHelper
    {
        public static string ConvertDatabaseName(string databaseName)
        {
            return ConvertTableName(databaseName);
        }

        /// <summary>
        /// A valid C# identifier: each character that can't stand in one becomes '_', and a leading digit gets a '_' in front.
        /// </summary>
        public static string ConvertTableName(string tableName)
        {
            string name = new string(tableName.Select(c => char.IsLetterOrDigit(c) || c == '_' ? c : '_').ToArray());
            return char.IsDigit(name[0]) ? "_" + name : name;
        }
    }
}
