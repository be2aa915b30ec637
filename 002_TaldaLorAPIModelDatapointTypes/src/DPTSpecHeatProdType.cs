/*
 * Holds the fields of a heat-producer specification and converts them to and from a six-byte
 * payload. ToPayload and FromPayload share one fixed layout: byte 0 is left zero, bytes 1 and 2
 * hold Pnom, and byte 3 holds BstageLimit. Byte 4 holds the burner type and byte 5 carries the
 * three flag bits.
 */
using TaldaLor.Interface;
using System;

namespace TaldaLor.API.Model.DatapointTypes
{
    public class DPTSpecHeatProdType
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private ushort pnom;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private byte bstageLimit;

        /// <summary>
        /// Written as a single byte, so only enum values up to 255 survive the round trip
        /// unchanged.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private BurnerTypeValue burnerType;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool oil;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool gas;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool solidState;

        /// <summary>
        /// Pnom / 4
        /// </summary>
        public ushort Pnom { get => pnom; set => pnom = value; }

        /// <summary>
        /// Bstage/Limit / 2
        /// </summary>
        public byte BstageLimit { get => bstageLimit; set => bstageLimit = value; }

        /// <summary>
        /// Byrner Type (fabric specificy)
        /// </summary>
        public BurnerTypeValue BurnerType { get => burnerType; set => burnerType = value; }

        /// <summary>
        /// Oil possible
        /// </summary>
        public bool Oil { get => oil; set => oil = value; }

        /// <summary>
        /// Gas possible
        /// </summary>
        public bool Gas { get => gas; set => gas = value; }

        /// <summary>
        /// Solid state actuator
        /// </summary>
        public bool SolidState { get => solidState; set => solidState = value; }

        internal byte[] ToPayload()
        {
            // Index 0 is never written and stays zero, which DPTSpecHeatProd.HandleTelegram
            // requires of incoming payloads.
            byte[] ret = new byte[6];

            // Pnom
            {
                  Pnom.Encode().CopyTo(ret, 1);
            }

            // Bstage / Limit
            {
                  // Written without masking; the 0 to 7 range is only checked by the datapoint's
                  // ValidateValue.
                  ret[3] = (byte)(BstageLimit);
            }

            // Burner Type
            {
                  ret[4] = (byte)BurnerType;
            }

            // Flags
            {
                  // Reserved For Future Use

                  // i3
                  ret[5] = ret[5].BoolToBit(0, Oil);

                  // i2
                  ret[5] = ret[5].BoolToBit(1, Gas);

                  // i1
                  ret[5] = ret[5].BoolToBit(2, SolidState);
            }

            // Flag example: with Oil and SolidState set and Gas clear, byte 5 has bits 0 and 2
            // set.
            return ret;
        }

        /// <summary>
        /// Does no length or value checks of its own and reads up to index 5, so the caller must
        /// supply at least six bytes.
        /// </summary>
        internal void FromPayload(byte[] payload)
        {
            // PNom
            {
                  Pnom = payload.DecodeUInt16(1);
            }

            // Bstage / Limit
            {
                  BstageLimit = payload[3];
            }

            // BurnerType
            {
                  // The cast accepts any byte; DPTSpecHeatProd.HandleTelegram rejects undefined
                  // burner types before calling this.
                  BurnerType = (BurnerTypeValue)payload[4];
            }

            // Flags
            {
                  Oil = payload[5].BitBoolValue(0);
                  Gas = payload[5].BitBoolValue(1);
                  SolidState = payload[5].BitBoolValue(2);
            }
        }
    }
}
