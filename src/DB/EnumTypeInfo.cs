namespace GenerateTool.DB
{
    /// <summary>
    /// A user-defined alias type (CREATE TYPE OrderState FROM varchar(20)), named like the enum the entity uses.
    /// </summary>
    public class EnumTypeInfo
    {
        /// <summary>
        /// True when the alias's base type is a character type, so the enum is stored as a string.
        /// </summary>
        public bool IsStringValue { get; set; }
    }
}
