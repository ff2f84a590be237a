/*
 * The JSON converter boot hands to GameDataDB: reads one flat JSON object and fills the public
 * fields and properties of a new record whose names match its keys. Unknown keys are skipped;
 * numbers go into int, float and enum members, text into string members.
 */
using System;
using System.Reflection;
using LitJson;

namespace GameScriptPlugin
{
    public class EOAJsonCovertor : IConverter
    {
        public object ToRecord(string JsonString, Type RecordType)
        {
            JsonData data = JsonMapper.ToObject(JsonString);
            object record = Activator.CreateInstance(RecordType);
            foreach (string key in data.Keys)
            {
                JsonData value = data[key];
                FieldInfo field = RecordType.GetField(key, BindingFlags.Public | BindingFlags.Instance);
                if (field != null)
                {
                    field.SetValue(record, ToValue(value, field.FieldType));
                    continue;
                }
                PropertyInfo property = RecordType.GetProperty(key, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(record, ToValue(value, property.PropertyType));
                }
            }
            return record;
        }

        static object ToValue(JsonData value, Type type)
        {
            if (value == null)
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string))
                return value.IsString ? (string)value : value.ToJson();
            object plain;
            if (value.IsString) plain = (string)value;
            else if (value.IsInt) plain = (int)value;
            else if (value.IsLong) plain = (long)value;
            else if (value.IsDouble) plain = (double)value;
            else if (value.IsBoolean) plain = (bool)value;
            else throw new FormatException("unsupported JSON value " + value.ToJson() + " for " + type.Name);
            if (type.IsEnum)
                return plain is string ? Enum.Parse(type, (string)plain) : Enum.ToObject(type, Convert.ToInt64(plain));
            return Convert.ChangeType(plain, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
