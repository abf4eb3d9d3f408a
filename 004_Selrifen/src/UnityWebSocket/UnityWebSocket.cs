/*
 * WebSocket connection states and frame opcodes, with opcode values as defined by the WebSocket
 * protocol.
 */
using UnityEngine;

namespace UnityWebSocket
{
    public enum WebSocketState : ushort
    {
        Connecting = 0,
        Open = 1,
        Closing = 2,
        Closed = 3,
    }

    public enum Opcode : byte
    {
        Text = 0x1,
        Binary = 0x2,
        Close = 0x8,
    }
}
