using System;

// ReSharper disable once CheckNamespace
namespace TaldaLor.Interface.Messages
{
    /// <summary>
    /// Derives from EventArgs so every message can be raised directly as event data. Subclasses
    /// must supply their own text form.
    /// </summary>
    public abstract class BaseMessage: EventArgs
    {
        public abstract override string ToString();
    }
}
