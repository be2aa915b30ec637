using TaldaLor.API.Model.Templates;
using TaldaLor.Interface;
using System;
using System.Diagnostics;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTTempSupplyAirSetpSetType
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float _TempSetpCooling = default;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private float _TempSetpHeating = default;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ContrModeActValues _ContrModeAct = default;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DPTHVACEmergModeValues _HVACEmergMode = default;

        public float TempSetpCooling { get => _TempSetpCooling; set => _TempSetpCooling = value; }
        public float TempSetpHeating { get => _TempSetpHeating; set => _TempSetpHeating = value; }
        public ContrModeActValues ContrModeAct { get => _ContrModeAct; set => _ContrModeAct = value; }
        public DPTHVACEmergModeValues HVACEmergMode { get => _HVACEmergMode; set => _HVACEmergMode = value; }

        public DPTTempSupplyAirSetpSetType()
        {
        }

        /// <summary> Converts the values to a byte[].</summary>
        internal byte[] Encode()
        {
            // Seven bytes; indexes 1 to 6 are written and byte 0 stays zero.
            var ctx = new byte[7];

            // Index 5 carries the controller mode and index 6 the emergency mode.
            ctx[6] = Convert.ToByte(HVACEmergMode);
            ctx[5] = Convert.ToByte(ContrModeAct);
            // Temperatures travel as tenths, e.g. 21.5 becomes 215; Convert.ToInt16 rounds and
            // throws OverflowException outside -3276.8 to 3276.7.
            Convert.ToInt16(TempSetpCooling * 10).Encode().CopyTo(ctx, 1);
            Convert.ToInt16(TempSetpHeating * 10).Encode().CopyTo(ctx, 3);

            return ctx;
        }

        /// <summary> Reads the values from a byte[].</summary>
        internal void Decode(byte[] ctx)
        {
            // Enum.ToObject accepts any byte, so unknown mode values pass through unchecked; ctx
            // must hold at least 7 bytes.
            ContrModeAct = (ContrModeActValues)Enum.ToObject(typeof(ContrModeActValues), ctx[5]);
            HVACEmergMode = (DPTHVACEmergModeValues)Enum.ToObject(typeof(DPTHVACEmergModeValues), ctx[6]);
            // Dividing by 10f reverses the encoding, e.g. 215 gives 21.5.
            TempSetpCooling = ctx.DecodeInt16(1) / 10f;
            TempSetpHeating = ctx.DecodeInt16(3) / 10f;
        }
    }
}
