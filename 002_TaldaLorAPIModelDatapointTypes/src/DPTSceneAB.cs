/*
 * Defines datapoint type 1.022 as a one-bit enumerated value over DPTSceneABValues, starting at
 * numeric value zero.
 */
using TaldaLor.API.Model.Templates;


namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTSceneAB : EnumeratedDPT<DPTSceneABValues>
    {
        private const int MAX_SIZE = 1;

        public DPTSceneAB()
        {
            this.ID = "1.022";
            this.Name = "DPT_SceneAB";
            this.DataLengthInBits = MAX_SIZE;
            Value = (DPTSceneABValues) 0;
        }
    }
}
