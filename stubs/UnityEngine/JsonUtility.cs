// Stand-in for the Unity engine's JsonUtility (no Unity here): JSON to and from an object's serialized fields under Unity's rules.
// Serialized are public fields and [SerializeField] fields that are not static, const, readonly or [NonSerialized], of a supported type:
// numbers, bool, string, enums (as numbers), Unity value types, [Serializable] classes and structs, and arrays or Lists of those (not nested).
// Dictionaries, properties and everything else are skipped. Fields absent from the JSON keep their values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null)
                return "";
            StringBuilder sb = new StringBuilder();
            WriteObject(sb, obj);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
                return default(T);
            // Malformed JSON throws System.Text.Json's JsonException here, whereas Unity's
            // JsonUtility throws an ArgumentException.
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    throw new ArgumentException("JSON must represent an object type.");
                // A T derived from UnityEngine.Object is created through Activator in this stub,
                // unlike Unity, which throws an ArgumentException because it cannot deserialize
                // JSON into new instances of such types.
                return (T)ReadObject(doc.RootElement, typeof(T), null);
            }
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                chain.Insert(0, t);
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
                        continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)
                        continue;
                    if (!Supported(f.FieldType, true))
                        continue;
                    yield return f;
                }
            }
        }

        static bool IsPlain(Type t)
        {
            return t.IsPrimitive || t == typeof(string) || t.IsEnum;
        }

        static bool IsComposite(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsAbstract || t.IsInterface || t.IsGenericType)
                return false;
            if (t.Namespace == "UnityEngine" && t.IsValueType)
                return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t);
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray && t.GetArrayRank() == 1)
                return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return t.GetGenericArguments()[0];
            return null;
        }

        static bool Supported(Type t, bool allowCollection)
        {
            if (IsPlain(t) || IsComposite(t))
                return true;
            Type e = allowCollection ? ElementType(t) : null;
            return e != null && Supported(e, false);
        }

        static void WriteObject(StringBuilder sb, object obj)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (!first)
                    sb.Append(',');
                first = false;
                WriteString(sb, f.Name);
                sb.Append(':');
                WriteValue(sb, f.FieldType, f.GetValue(obj));
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, Type type, object value)
        {
            if (type == typeof(string))
            {
                WriteString(sb, (string)value ?? "");
            }
            else if (type == typeof(bool))
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (type.IsEnum)
            {
                sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
            }
            else if (type == typeof(float))
            {
                sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(double))
            {
                sb.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (type == typeof(char))
            {
                sb.Append((int)(char)value);
            }
            else if (type.IsPrimitive)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (ElementType(type) != null)
            {
                Type e = ElementType(type);
                sb.Append('[');
                if (value != null)
                {
                    bool first = true;
                    foreach (object item in (IEnumerable)value)
                    {
                        if (!first)
                            sb.Append(',');
                        first = false;
                        WriteValue(sb, e, item);
                    }
                }
                sb.Append(']');
            }
            else
            {
                // A serializable class is never written as null: an empty one stands for it.
                WriteObject(sb, value ?? Activator.CreateInstance(type));
            }
        }

        static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20)
                            sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else
                            sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static object ReadObject(JsonElement json, Type type, object target)
        {
            object obj = target ?? Activator.CreateInstance(type);
            foreach (FieldInfo f in SerializedFields(type))
            {
                JsonElement value;
                if (json.TryGetProperty(f.Name, out value))
                    f.SetValue(obj, ReadValue(value, f.FieldType, f.GetValue(obj)));
            }
            return obj;
        }

        static object ReadValue(JsonElement json, Type type, object current)
        {
            if (type == typeof(string))
                return json.ValueKind == JsonValueKind.String ? json.GetString() : current;
            if (type == typeof(bool))
                return json.ValueKind == JsonValueKind.True || json.ValueKind == JsonValueKind.False ? json.GetBoolean() : current;
            if (type.IsEnum)
                return json.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, json.GetInt64()) : current;
            if (type.IsPrimitive)
            {
                if (json.ValueKind != JsonValueKind.Number)
                    return current;
                if (type == typeof(float) || type == typeof(double))
                    return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
                return Convert.ChangeType(Math.Truncate(json.GetDouble()), type, CultureInfo.InvariantCulture);
            }
            Type e = ElementType(type);
            if (e != null)
            {
                if (json.ValueKind != JsonValueKind.Array)
                    return current;
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
                foreach (JsonElement item in json.EnumerateArray())
                    items.Add(ReadValue(item, e, e.IsValueType ? Activator.CreateInstance(e) : null));
                if (!type.IsArray)
                    return items;
                Array array = Array.CreateInstance(e, items.Count);
                items.CopyTo(array, 0);
                return array;
            }
            if (json.ValueKind != JsonValueKind.Object)
                return current ?? Activator.CreateInstance(type);
            return ReadObject(json, type, current);
        }
    }
}
