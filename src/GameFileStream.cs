/*
 * A save file: a plain header first, then the body, deflated when the format is Compress. Objects
 * keep their type through a JSON serializer that, like the runtime serializer the saves were made
 * for, stores every field of an object and builds it again without running a constructor.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class GameFileStream : IDisposable
{
    FileStream      m_File;
    DeflateStream   m_Deflate;
    BinaryWriter    m_Writer;
    BinaryReader    m_Reader;
    GameFileFormat  m_Format;

    static JsonSerializerSettings m_Settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        PreserveReferencesHandling = PreserveReferencesHandling.Objects,
        ContractResolver = new FieldContractResolver(),
    };

    GameFileStream(FileStream file, GameFileFormat format)
    {
        m_File = file;
        m_Format = format;
    }

    public static GameFileStream Create(string name, GameFileFormat format)
    {
        GameFileStream stream = new GameFileStream(new FileStream(name, FileMode.Create, FileAccess.Write), format);
        stream.m_Writer = new BinaryWriter(stream.m_File);
        return stream;
    }

    public static GameFileStream Open(string name, GameFileFormat format)
    {
        GameFileStream stream = new GameFileStream(new FileStream(name, FileMode.Open, FileAccess.Read), format);
        stream.m_Reader = new BinaryReader(stream.m_File);
        return stream;
    }

    // The header goes in plain, so a slot list can read it without inflating the body; what is
    // written after it goes through the compressor when the format asks for one.
    public void WriteHeader(SaveHeader saveHeader)
    {
        WriteObjData(saveHeader);
        BeginBody();
    }

    public void WriteSystemHeader(SystemSaveHeader systemSaveHeader)
    {
        WriteObjData(systemSaveHeader);
        BeginBody();
    }

    void BeginBody()
    {
        if (m_Format != GameFileFormat.Compress || m_Deflate != null)
            return;
        m_Writer.Flush();
        m_Deflate = new DeflateStream(m_File, CompressionMode.Compress, true);
        m_Writer = new BinaryWriter(m_Deflate);
    }

    // A header that can't be read (a damaged file) comes back null, which the slot list reports.
    public void ReadHeaderData(out object o)
    {
        try
        {
            ReadObjData(out o);
        }
        catch (Exception e) when (e is EndOfStreamException || e is JsonException)
        {
            o = null;
        }
    }

    // Reading goes on from the end of the header into the inflated body.
    public void Decompress()
    {
        if (m_Format != GameFileFormat.Compress || m_Deflate != null)
            return;
        m_Deflate = new DeflateStream(m_File, CompressionMode.Decompress, true);
        m_Reader = new BinaryReader(m_Deflate);
    }

    public void WriteInt(int value)
    {
        m_Writer.Write(value);
    }

    public int ReadInt()
    {
        return m_Reader.ReadInt32();
    }

    public void WriteBool(bool value)
    {
        m_Writer.Write(value);
    }

    public bool ReadBool()
    {
        return m_Reader.ReadBoolean();
    }

    public void WriteObjData(object obj)
    {
        m_Writer.Write(JsonConvert.SerializeObject(obj, typeof(object), m_Settings));
    }

    public void ReadObjData(out object obj)
    {
        obj = JsonConvert.DeserializeObject(m_Reader.ReadString(), typeof(object), m_Settings);
    }

    public void Dispose()
    {
        if (m_Writer != null)
            m_Writer.Flush();
        if (m_Deflate != null)
            m_Deflate.Dispose();
        m_File.Dispose();
    }

    // Every instance field of an object, public or not, up its base classes (but not those marked
    // NonSerialized), and no properties; an object without a parameterless constructor is made
    // blank and filled from its fields.
    class FieldContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false))
                        members.Add(field);
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.PropertyName = member.DeclaringType.Name + "." + member.Name;
            property.Readable = true;
            property.Writable = !((FieldInfo)member).IsInitOnly;
            return property;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (contract.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
            }
            return contract;
        }
    }
}
