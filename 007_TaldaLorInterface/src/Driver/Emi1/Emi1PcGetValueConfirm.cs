/*
 * Parses a confirm frame into an Emi1PcGetValueConfirm; the frame is a marker byte, a length byte,
 * two address bytes, then that many data bytes, and the properties only hold the decoded fields.
 */
using TaldaLor.Interface.Driver.BCU;
using System;
using System.Diagnostics;

namespace TaldaLor.Interface.Driver.Emi1
{
    public class Emi1PcGetValueConfirm
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BcuMemoryMap address;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte length;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private byte[] data;

        public BcuMemoryMap Address
        {
            get => address;
            set => address = value;
        }

        public byte Length
        {
            get => length;
            set => length = value;
        }

        public byte[] Data
        {
            get => data;
            set => data = value;
        }

        public static Emi1PcGetValueConfirm Decode(byte[] data)
        {
            var index = 0;
            var response = default(Emi1PcGetValueConfirm);
            byte[] addressBuffer;
            
            // Any other first byte yields null, and an empty array throws IndexOutOfRangeException
            // here.
            if (data[index++] == 0x1F)
            {
              response = new Emi1PcGetValueConfirm();
              response.Length = data[index++];
              addressBuffer = new byte[2];
              
              // The address bytes sit at offsets 2 and 3.
              Array.Copy(data, index, addressBuffer, 0, 2);

              response.Address = BcuMemoryMapExtension.DecodeBcuMemoryMap(addressBuffer);

              index += 2;

              // The input needs at least 4 + Length bytes, so Length 3 needs 7; a shorter array
              // makes Array.Copy throw ArgumentException.
              response.Data = new byte[response.Length];
              
              Array.Copy(data, index, response.Data, 0, response.Length);
            }

            return response;
        }
    }
}
