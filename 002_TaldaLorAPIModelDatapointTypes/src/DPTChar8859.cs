/*
 * Declares the ISO-8859-1 character datapoint, passing its ID and name to the DPTChar template.
 */
namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// Character (ISO-8859-1)
    /// </summary>
    public class DPTChar8859 : Templates.DPTChar
    {
        public DPTChar8859()
            : base("219.001", "DPT_Char_8859_1")
        {
        }
    }
}
