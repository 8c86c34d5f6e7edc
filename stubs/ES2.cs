// Stand-in for the ES2 save plug-in: values written to a file under Application.persistentDataPath, each with a type tag.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class ES2
{
    public static bool Exists(string file) { return File.Exists(PathOf(file)); }

    internal static string PathOf(string file) { return Path.Combine(Application.persistentDataPath, file); }
}

public class ES2Writer : IDisposable
{
    private static readonly Type[] ItemTypes = { typeof(int), typeof(long), typeof(float), typeof(bool), typeof(string) };
    private readonly string path;
    private readonly MemoryStream stream = new MemoryStream();
    private readonly BinaryWriter writer;

    private ES2Writer(string path)
    {
        this.path = path;
        writer = new BinaryWriter(stream);
    }

    public static ES2Writer Create(string file) { return new ES2Writer(ES2.PathOf(file)); }

    public void Write(object value)
    {
        if (value is IList list)
        {
            writer.Write("List");
            writer.Write(list.Count);
            foreach (object item in list)
            {
                var props = item.GetType().GetProperties()
                    .Where(p => p.CanRead && p.GetSetMethod() != null && ItemTypes.Contains(p.PropertyType)).ToArray();
                writer.Write(props.Length);
                foreach (var p in props)
                {
                    writer.Write(p.Name);
                    WriteValue(p.GetValue(item));
                }
            }
        }
        else
            WriteValue(value);
    }

    private void WriteValue(object value)
    {
        writer.Write(value == null ? "Null" : value.GetType().Name);
        switch (value)
        {
            case null: break;
            case int i: writer.Write(i); break;
            case long l: writer.Write(l); break;
            case float f: writer.Write(f); break;
            case bool b: writer.Write(b); break;
            case string s: writer.Write(s); break;
            case DateTime d: writer.Write(d.ToBinary()); break;
            default: throw new NotSupportedException("ES2: " + value.GetType());
        }
    }

    public void Save(bool checkIfExists)
    {
        writer.Flush();
        File.WriteAllBytes(path, stream.ToArray());
    }

    public void Dispose() { writer.Dispose(); }
}

public class ES2Reader : IDisposable
{
    private readonly BinaryReader reader;

    private ES2Reader(string path) { reader = new BinaryReader(File.OpenRead(path)); }

    public static ES2Reader Create(string file) { return new ES2Reader(ES2.PathOf(file)); }

    public T Read<T>()
    {
        object value = ReadValue();
        if (value is T t) return t;
        throw new InvalidDataException("ES2: not a " + typeof(T).Name);
    }

    public List<T> ReadList<T>()
    {
        if (reader.ReadString() != "List") throw new InvalidDataException("ES2: expected a List");
        var list = new List<T>();
        for (int n = reader.ReadInt32(); n > 0; n--)
        {
            T item = Activator.CreateInstance<T>();
            for (int c = reader.ReadInt32(); c > 0; c--)
            {
                var prop = typeof(T).GetProperty(reader.ReadString());
                object value = ReadValue();
                if (prop != null && prop.GetSetMethod() != null && value != null && prop.PropertyType == value.GetType())
                    prop.SetValue(item, value);
            }
            list.Add(item);
        }
        return list;
    }

    private object ReadValue()
    {
        switch (reader.ReadString())
        {
            case "Null": return null;
            case "Int32": return reader.ReadInt32();
            case "Int64": return reader.ReadInt64();
            case "Single": return reader.ReadSingle();
            case "Boolean": return reader.ReadBoolean();
            case "String": return reader.ReadString();
            case "DateTime": return DateTime.FromBinary(reader.ReadInt64());
            default: throw new InvalidDataException("ES2: damaged file");
        }
    }

    public void Dispose() { reader.Dispose(); }
}
