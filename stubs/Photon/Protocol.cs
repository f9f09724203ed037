// Stand-in for Photon's wire protocol: our own length-prefixed binary framing of operation requests,
// responses and events, compiled both into stubs/Photon and into stubs/server so the two agree.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    internal enum MessageKind : byte { Request = 1, Response = 2, Event = 3 }

    internal class Message
    {
        public MessageKind Kind;
        public byte Code;
        public short ReturnCode;
        public string DebugMessage;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    // A frame is a 4-byte length followed by: kind, code, return code, debug message, parameters.
    // Every value carries a one-byte type tag.
    internal static class Protocol
    {
        private enum Tag : byte { Null, String, Int, Bool, Byte, Long, Short, StringArray, IntArray, Hashtable, ByteDictionary }

        public static void Write(Stream stream, Message message)
        {
            MemoryStream body = new MemoryStream();
            BinaryWriter w = new BinaryWriter(body, Encoding.UTF8);
            w.Write((byte)message.Kind);
            w.Write(message.Code);
            w.Write(message.ReturnCode);
            WriteValue(w, message.DebugMessage);
            WriteValue(w, message.Parameters);
            w.Flush();
            byte[] frame = new byte[4 + body.Length];
            BitConverter.GetBytes((int)body.Length).CopyTo(frame, 0);
            body.ToArray().CopyTo(frame, 4);
            stream.Write(frame, 0, frame.Length);
        }

        // Returns null when the stream ends cleanly before a frame.
        public static Message Read(Stream stream)
        {
            byte[] size = new byte[4];
            if (stream.ReadAtLeast(size, 4, false) < 4)
            {
                return null;
            }
            byte[] body = new byte[BitConverter.ToInt32(size, 0)];
            stream.ReadExactly(body);
            BinaryReader r = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
            Message message = new Message();
            message.Kind = (MessageKind)r.ReadByte();
            message.Code = r.ReadByte();
            message.ReturnCode = r.ReadInt16();
            message.DebugMessage = (string)ReadValue(r);
            message.Parameters = (Dictionary<byte, object>)ReadValue(r);
            return message;
        }

        private static void WriteValue(BinaryWriter w, object value)
        {
            if (value == null) { w.Write((byte)Tag.Null); }
            else if (value is string) { w.Write((byte)Tag.String); w.Write((string)value); }
            else if (value is int) { w.Write((byte)Tag.Int); w.Write((int)value); }
            else if (value is bool) { w.Write((byte)Tag.Bool); w.Write((bool)value); }
            else if (value is byte) { w.Write((byte)Tag.Byte); w.Write((byte)value); }
            else if (value is long) { w.Write((byte)Tag.Long); w.Write((long)value); }
            else if (value is short) { w.Write((byte)Tag.Short); w.Write((short)value); }
            else if (value is string[])
            {
                string[] items = (string[])value;
                w.Write((byte)Tag.StringArray);
                w.Write(items.Length);
                foreach (string item in items) { WriteValue(w, item); }
            }
            else if (value is int[])
            {
                int[] items = (int[])value;
                w.Write((byte)Tag.IntArray);
                w.Write(items.Length);
                foreach (int item in items) { w.Write(item); }
            }
            else if (value is Hashtable)
            {
                Hashtable table = (Hashtable)value;
                w.Write((byte)Tag.Hashtable);
                w.Write(table.Count);
                foreach (KeyValuePair<object, object> pair in table) { WriteValue(w, pair.Key); WriteValue(w, pair.Value); }
            }
            else if (value is Dictionary<byte, object>)
            {
                Dictionary<byte, object> table = (Dictionary<byte, object>)value;
                w.Write((byte)Tag.ByteDictionary);
                w.Write(table.Count);
                foreach (KeyValuePair<byte, object> pair in table) { w.Write(pair.Key); WriteValue(w, pair.Value); }
            }
            else
            {
                // Any other type, such as float, double, byte[] or object[], throws here, while
                // Photon's own serialisation carries such values.
                throw new ArgumentException("Photon stand-in cannot send a value of type " + value.GetType());
            }
        }

        private static object ReadValue(BinaryReader r)
        {
            Tag tag = (Tag)r.ReadByte();
            switch (tag)
            {
                case Tag.Null: return null;
                case Tag.String: return r.ReadString();
                case Tag.Int: return r.ReadInt32();
                case Tag.Bool: return r.ReadBoolean();
                case Tag.Byte: return r.ReadByte();
                case Tag.Long: return r.ReadInt64();
                case Tag.Short: return r.ReadInt16();
                case Tag.StringArray:
                {
                    string[] items = new string[r.ReadInt32()];
                    for (int i = 0; i < items.Length; i++) { items[i] = (string)ReadValue(r); }
                    return items;
                }
                case Tag.IntArray:
                {
                    int[] items = new int[r.ReadInt32()];
                    for (int i = 0; i < items.Length; i++) { items[i] = r.ReadInt32(); }
                    return items;
                }
                case Tag.Hashtable:
                {
                    Hashtable table = new Hashtable();
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++) { object key = ReadValue(r); table[key] = ReadValue(r); }
                    return table;
                }
                case Tag.ByteDictionary:
                {
                    Dictionary<byte, object> table = new Dictionary<byte, object>();
                    int count = r.ReadInt32();
                    for (int i = 0; i < count; i++) { byte key = r.ReadByte(); table[key] = ReadValue(r); }
                    return table;
                }
                default:
                    throw new InvalidDataException("Unknown value tag " + tag);
            }
        }
    }
}
