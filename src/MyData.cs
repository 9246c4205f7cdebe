/*
 * Carries a single integer value annotated with display metadata.
 */
using System.ComponentModel.DataAnnotations;

namespace IxdaRix
{
    public class MyData
    {
        /// <summary>
        /// Order 0 sorts this property first among ordered displayed fields.
        /// </summary>
        [Display(Order = 0)]
        public int REFERENCE { get; set; }
    }
}
