using System;

namespace ZenroZo.v2.Database
{
    /// <summary>
    /// This class defines a single User, that creates content and owns password-reset tokens, within the Content/Database model.
    /// </summary>
    public class User
    {
        /// <summary>
        /// Primary Key of the object (generated automatically once saved into database).
        /// </summary>
        public Int32 Id { get; set; }
    }
}
