/*
 * Binds the inherited DPTString behaviour to ID 228.001 and name DPT_String_8859_1, overriding
 * nothing else.
 */
using TaldaLor.API.Model.Templates;

namespace TaldaLor.API.Model.DatapointTypes
{
    /// <summary>
    /// 8859-1 (DPT228)
    /// </summary>
    public class DPTString8859 : DPTString
    {
        public DPTString8859() : base("228.001", "DPT_String_8859_1")
        {
        }
    }
}
