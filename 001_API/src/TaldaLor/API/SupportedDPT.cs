/*
 * Describes one supported DPT entry by its .NET type, ID, name and size. An internal constructor
 * fixes all four, so only this assembly creates entries.
 */
using System;

namespace TaldaLor.API
{
    public class SupportedDPT
    {
        #region prop
        public Type DPTType { get; private set; }

        public string ID { get; private set; }

        public string Name { get; private set; }

        public int Size { get; private set; }
        #endregion

        #region ctor
        /// <summary>
        /// Three parameters share their property names, so those assignments need this. to reach
        /// the properties; size does not.
        /// </summary>
        internal SupportedDPT(Type DPTType,
                            string ID,
                            string Name,
                            int size)
        {
            this.DPTType = DPTType;
            this.ID = ID;
            this.Name = Name;
            Size = size;
        }
        #endregion ctor
    }
}
