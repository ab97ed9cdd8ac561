// Stand-in for Easy Save 2's type system: ES2Writer/ES2Reader over BinaryWriter/BinaryReader, ES2Type
// and ES2TypeManager finding ES2Type subclasses by reflection, and the built-in ES2_float.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

public abstract class ES2Type
{
    public readonly Type type;
    public byte key;
    public int hash { get; }

    protected ES2Type(Type type)
    {
        this.type = type;
        // A stable number for the type, written in place of its name.
        hash = type.FullName.Aggregate(17, (h, c) => unchecked(h * 31 + c));
    }

    public abstract void Write(object data, ES2Writer writer);
    public abstract object Read(ES2Reader reader);
    public virtual void Read(ES2Reader reader, object obj) => throw new NotSupportedException(type.Name + " can only be read as a new object");
}

public sealed class ES2_float : ES2Type
{
    public ES2_float() : base(typeof(float)) { }
    public override void Write(object data, ES2Writer writer) => writer.writer.Write((float)data);
    public override object Read(ES2Reader reader) => reader.reader.ReadSingle();
}

public static class ES2TypeManager
{
    static List<ES2Type> types;
    static List<ES2Type> Types => types ??= AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
        .Where(t => typeof(ES2Type).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
        .Select(t => (ES2Type)Activator.CreateInstance(t)).ToList();

    public static ES2Type GetES2Type(Type type) => Types.FirstOrDefault(t => t.type == type);
    public static ES2Type GetES2Type(int hash) => Types.FirstOrDefault(t => t.hash == hash);
}

public sealed class ES2Writer : IDisposable
{
    public readonly BinaryWriter writer;
    public ES2Writer(Stream stream) { writer = new BinaryWriter(stream, Encoding.UTF8, true); }

    public void Write<T>(T data)
    {
        switch ((object)data)
        {
            case int i: writer.Write(i); return;
            case float f: writer.Write(f); return;
            case string s: writer.Write(s); return;
            case bool b: writer.Write(b); return;
            case byte b: writer.Write(b); return;
        }
        var t = ES2TypeManager.GetES2Type(data.GetType()) ?? throw new NotSupportedException("No ES2Type for " + data.GetType());
        t.Write(data, this);
    }

    public void Write<T>(T[] data)
    {
        writer.Write(data.Length);
        foreach (var d in data) Write(d);
    }

    public void Dispose() => writer.Dispose();
}

public sealed class ES2Reader : IDisposable
{
    public readonly BinaryReader reader;
    public ES2Reader(Stream stream) { reader = new BinaryReader(stream, Encoding.UTF8, true); }

    public T Read<T>()
    {
        object v = typeof(T) == typeof(int) ? reader.ReadInt32() : typeof(T) == typeof(float) ? reader.ReadSingle()
            : typeof(T) == typeof(string) ? reader.ReadString() : typeof(T) == typeof(bool) ? reader.ReadBoolean()
            : typeof(T) == typeof(byte) ? (object)reader.ReadByte()
            : (ES2TypeManager.GetES2Type(typeof(T)) ?? throw new NotSupportedException("No ES2Type for " + typeof(T))).Read(this);
        return (T)v;
    }

    public void Read<T>(ES2Type type, object obj) => type.Read(this, obj);

    public T[] ReadArray<T>(ES2Type type)
    {
        var a = new T[reader.ReadInt32()];
        for (int i = 0; i < a.Length; i++) a[i] = (T)type.Read(this);
        return a;
    }

    public void Dispose() => reader.Dispose();
}
