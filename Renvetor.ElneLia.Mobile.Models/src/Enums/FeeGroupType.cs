using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    /// <summary>
    /// Enum to know whether the fee group is block or list
    /// </summary>
    public class FeeGroupType
    {
        /// <summary>
        /// Nested in FeeGroupType; Block is 0 and therefore the default.
        /// </summary>
        public enum FeeGroupTypeEnums
        {
            Block,
            List
        }
    }
   
}
