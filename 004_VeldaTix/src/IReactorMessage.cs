/*
 * Describes a broker message: a Type string, a ReactorMessageType kind, and untyped CustomType and
 * Payload slots.
 */
using System;

namespace VeldaTix
{
    public interface IReactorMessage
    {
        string Type { get; set; }
        ReactorMessageType MessageType { get; set; }
        object CustomType { get; set; }
        object Payload { get; set; }
    }

    public enum ReactorMessageType
    {
        Normal,
        Alert,
        Error
    }
}
