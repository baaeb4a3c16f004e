using System;

namespace Renvetor.ELLETEC.Core.Model
{
    /// <summary>
    /// Base of the models that carry a person's name.
    /// </summary>
    [Serializable]
    public class MemberBase : IMember
    {
        public string FirstName { get; set; }

        public string LastName { get; set; }

        /// <summary>
        /// First and last name, separated by a space.
        /// </summary>
        public string FullName => $"{FirstName} {LastName}".Trim();
    }
}
