/*
 * Builds binary protocol frames. Each SerializeMessage overload writes a four-byte placeholder,
 * then the message type as an int, then each argument in order through Serialize, and finally
 * rewinds to overwrite the placeholder with the total frame length. The fixed-arity overloads
 * produce the same layout as the params version but let each argument have its own type, since
 * params T[] forces all arguments to share one.
 */
using System.IO;
using UnityEngine;

public static class ConnectionMessageSerializer
{
    /// <summary>
    /// All arguments share one type T and are written in array order.
    /// </summary>
    public static byte[] SerializeMessage<T>(Messages.MessageType type, params T[] args)
    {
        byte[] data;

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            // Placeholder for the length, patched once the whole frame is written.
            writer.Write(0);
            writer.Write((int) type);

            foreach (var arg in args)
            {
                Serialize(writer, arg);
            }

            // The length counts the whole frame, including these four bytes and the type. A
            // message with no arguments is 8 bytes and starts with 8; one int argument makes it
            // 12. Writing at position 0 does not truncate, and ToArray returns the full buffer
            // whatever the position.
            stream.Position = 0;
            writer.Write((int) stream.Length);

            writer.Flush();
            data = stream.ToArray();
        }

        return data;
    }

    /// <summary>
    /// Header-only frame of exactly 8 bytes.
    /// </summary>
    public static byte[] SerializeMessage(Messages.MessageType type)
    {
        byte[] data;

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(0);
            writer.Write((int) type);

            stream.Position = 0;
            writer.Write((int) stream.Length);

            writer.Flush();
            data = stream.ToArray();
        }

        return data;
    }

    public static byte[] SerializeMessage<T0>(Messages.MessageType type, T0 arg0)
    {
        byte[] data;

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(0);
            writer.Write((int) type);

            Serialize(writer, arg0);

            stream.Position = 0;
            writer.Write((int) stream.Length);

            writer.Flush();
            data = stream.ToArray();
        }

        return data;
    }

    public static byte[] SerializeMessage<T0, T1>(Messages.MessageType type, T0 arg0, T1 arg1)
    {
        byte[] data;

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(0);
            writer.Write((int) type);

            Serialize(writer, arg0);
            Serialize(writer, arg1);

            stream.Position = 0;
            writer.Write((int) stream.Length);

            writer.Flush();
            data = stream.ToArray();
        }

        return data;
    }

    public static byte[] SerializeMessage<T0, T1, T2>(Messages.MessageType type, T0 arg0, T1 arg1, T2 arg2)
    {
        byte[] data;

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(0);
            writer.Write((int) type);

            Serialize(writer, arg0);
            Serialize(writer, arg1);
            Serialize(writer, arg2);

            stream.Position = 0;
            writer.Write((int) stream.Length);

            writer.Flush();
            data = stream.ToArray();
        }

        return data;
    }

    public static byte[] SerializeMessage<T0, T1, T2, T3>(Messages.MessageType type, T0 arg0, T1 arg1, T2 arg2,
        T3 arg3)
    {
        byte[] data;

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(0);
            writer.Write((int) type);

            Serialize(writer, arg0);
            Serialize(writer, arg1);
            Serialize(writer, arg2);
            Serialize(writer, arg3);

            stream.Position = 0;
            writer.Write((int) stream.Length);

            writer.Flush();
            data = stream.ToArray();
        }

        return data;
    }

    public static byte[] SerializeMessage<T0, T1, T2, T3, T4>(Messages.MessageType type, T0 arg0, T1 arg1, T2 arg2,
        T3 arg3, T4 arg4)
    {
        byte[] data;

        using (var stream = new MemoryStream())
        using (var writer = new BinaryWriter(stream))
        {
            writer.Write(0);
            writer.Write((int) type);

            Serialize(writer, arg0);
            Serialize(writer, arg1);
            Serialize(writer, arg2);
            Serialize(writer, arg3);
            Serialize(writer, arg4);

            stream.Position = 0;
            writer.Write((int) stream.Length);

            writer.Flush();
            data = stream.ToArray();
        }

        return data;
    }

    /// <summary>
    /// Dispatches on the runtime value, so a null argument matches no branch and only logs a
    /// warning. Sizes follow BinaryWriter: byte and bool take one byte, short two, int four and
    /// long eight, all little-endian. A NetStructure writes itself.
    /// </summary>
    private static void Serialize<T>(BinaryWriter writer, T arg)
    {
        if (arg is NetStructure)
        {
            (arg as NetStructure).Serialize(writer);
        }
        else if (arg is string)
        {
            writer.WriteUTFString((string) (object) arg);
        }
        else if (arg is byte)
        {
            writer.Write((byte) (object) arg);
        }
        else if (arg is short)
        {
            writer.Write((short) (object) arg);
        }
        else if (arg is int)
        {
            writer.Write((int) (object) arg);
        }
        else if (arg is long)
        {
            writer.Write((long) (object) arg);
        }
        else if (arg is bool)
        {
            writer.Write((bool) (object) arg);
        }
        else
        {
            // Unsupported values are skipped rather than written, so the frame is shorter and
            // later fields move up. The log names the static type T, not the runtime type.
            Debug.LogWarning("UNSUPPORTED TYPE SERIALIZED: " + typeof(T).Name);
        }
    }
}
