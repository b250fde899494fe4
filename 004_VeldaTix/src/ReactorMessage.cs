/*
 * Mutable implementation of IReactorMessage with plain auto-properties. A new instance has null
 * Type, CustomType and Payload, and MessageType Normal, the enum's zero value.
 */
using System;

namespace VeldaTix
{
    public class ReactorMessage : IReactorMessage
    {
        #region Constructors
        #endregion Constructors

        #region IReactorMessage
        public string Type
        {
            get;
            set;
        }

        public ReactorMessageType MessageType
        {
            get;
            set;
        }

        public object CustomType
        {
            get;
            set;
        }

        public object Payload
        {
            get;
            set;
        }
        #endregion
    }
}
