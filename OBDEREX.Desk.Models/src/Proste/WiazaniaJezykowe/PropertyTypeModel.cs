using System;
using System.Linq;

namespace OBDEREX.Desk.Models.Proste.WiazaniaJezykowe
{
    /// <summary>
    /// Enum z typami uzupelnianych pol
    /// </summary>
    public enum PropertyTypeModel
    {
        /// <summary>
        /// Example - ACL_[Holders]_#
        /// </summary>
        Separator,  
        
        /// <summary>
        /// [Name]_#_::_url
        /// </summary>
        ParametersWithStaticValues,
        
        /// <summary>
        /// Return values from server
        /// </summary>
        ParametersWithDynamicValues,
        
        /// <summary>
        /// Example - Numeric values (Range 0-10)
        /// </summary>
        ParametersWithRangeValues
    }
}
