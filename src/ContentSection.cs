using System;

namespace ZenroZo.v2.Database
{
    /// <summary>
    /// This class defines a single ContentSection, that SubSections belong to, within the Content/Database model.
    /// </summary>
    public class ContentSection
    {
        /// <summary>
        /// Primary Key of the object (generated automatically once saved into database).
        /// </summary>
        public Int32 Id { get; set; }
    }
}
