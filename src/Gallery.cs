using System;

namespace ZenroZo.v2.Database
{
    /// <summary>
    /// This class defines a single Gallery, that Articles and Events can be mapped to, within the Content/Database model.
    /// </summary>
    public class Gallery
    {
        /// <summary>
        /// Primary Key of the object (generated automatically once saved into database).
        /// </summary>
        public Int32 Id { get; set; }
    }
}
