using System;
using System.Collections.Generic;
using System.Text;
using TaldaLor.API.Model.Templates;
using TaldaLor.Common.Utils.CommonLogging;
using TaldaLor.Interface;

namespace TaldaLor.API.Model.DatapointTypes
{
    /*
        This data structure describes the data type DPT_HVACAbsNextType.

        Function:
        This data structure is used within heating, ventilating and air-conditioning applications.

        Encoding:
        DPT_TimePeriodMsec delay time followed by the temperature T_Ext,
        each as a 16 bit value.
    */
    public class DPTTempHVACAbsNextType
    {
        /// <summary>
        /// DPT_TimePeriodMsec
        /// </summary>
        /// <value>The delay time.</value>
        public int DelayTime
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// T_Ext
        /// </summary>
        /// <value>The temp.</value>
        public float Temp
        {
            get;
            set;
        } = 0;

        /// <summary>
        /// factor1 scales the temperature only. DelayTime is written unscaled.
        /// </summary>
        internal byte[] GetData(float factor1)
        {
            byte[] data = new byte[5];

            // The delay goes at index 1 and the temperature at index 3, each as a signed 16-bit
            // value. Convert.ToInt16 throws OverflowException outside -32768 to 32767.
            Extensions.Encode(Convert.ToInt16(DelayTime)).CopyTo(data, 1);
            Extensions.Encode(Convert.ToInt16(Temp * factor1)).CopyTo(data, 3);

            return data;
        }

        internal void SetData(byte[] payload, float factor1)
        {
            DelayTime = Extensions.DecodeInt16(payload, 1);
            // With factor1 = 10, the raw value 215 gives 21.5. A factor1 of zero yields infinity
            // or NaN instead of an exception.
            Temp = Extensions.DecodeInt16(payload, 3) / factor1;
        }
    }
}
