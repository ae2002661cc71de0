// Stand-in for Easy Save 2's value writer and reader: turns saved values into JSON and back by type (primitives, enums, DateTime, BigInteger, arrays, lists, dictionaries, and other classes by their public fields).
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

internal static class ES2Json
{
    /// <summary>JSON for a value, by its runtime type.</summary>
    public static JsonNode Write(object value)
    {
        if (value == null)
        {
            return null;
        }
        Type type = value.GetType();
        if (type.IsEnum)
        {
            return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        }
        switch (value)
        {
            case string s:
                return JsonValue.Create(s);
            case bool b:
                return JsonValue.Create(b);
            case float f:
                // NaN and infinities are not JSON numbers: keep them as text
                return float.IsFinite(f) ? JsonValue.Create(f) : JsonValue.Create(f.ToString("R", CultureInfo.InvariantCulture));
            case double d:
                return double.IsFinite(d) ? JsonValue.Create(d) : JsonValue.Create(d.ToString("R", CultureInfo.InvariantCulture));
            case DateTime dt:
                return new JsonObject { ["ticks"] = dt.Ticks, ["kind"] = dt.Kind.ToString() };
            case ScottGarland.BigInteger bi:
                return JsonValue.Create(bi.ToString());
            case IDictionary dict:
                JsonArray pairs = new JsonArray();
                foreach (DictionaryEntry e in dict)
                {
                    pairs.Add(new JsonArray(Write(e.Key), Write(e.Value)));
                }
                return pairs;
            case IList list:
                JsonArray items = new JsonArray();
                foreach (object item in list)
                {
                    items.Add(Write(item));
                }
                return items;
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            return JsonNode.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
        }
        // Any other class is written through its public instance fields with no type registration,
        // whereas Easy Save 2 saves a custom class only through an ES2Type made for it.
        JsonObject fields = new JsonObject();
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            fields[field.Name] = Write(field.GetValue(value));
        }
        return fields;
    }

    /// <summary>The value of the given type that Write turned into this JSON.</summary>
    public static object Read(JsonNode node, Type type)
    {
        if (node == null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type == typeof(string))
        {
            return node.GetValue<string>();
        }
        if (type == typeof(bool))
        {
            return node.GetValue<bool>();
        }
        if (type.IsEnum)
        {
            return Enum.ToObject(type, long.Parse(Text(node), CultureInfo.InvariantCulture));
        }
        if (type.IsPrimitive || type == typeof(decimal))
        {
            return Convert.ChangeType(Text(node), type, CultureInfo.InvariantCulture);
        }
        if (type == typeof(DateTime))
        {
            return new DateTime((long)node["ticks"], Enum.Parse<DateTimeKind>((string)node["kind"]));
        }
        if (type == typeof(ScottGarland.BigInteger))
        {
            return new ScottGarland.BigInteger(node.GetValue<string>());
        }
        if (type.IsArray)
        {
            JsonArray items = node.AsArray();
            Array array = Array.CreateInstance(type.GetElementType(), items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                array.SetValue(Read(items[i], type.GetElementType()), i);
            }
            return array;
        }
        if (typeof(IDictionary).IsAssignableFrom(type) && type.IsGenericType)
        {
            Type[] kv = type.GetGenericArguments();
            IDictionary dict = (IDictionary)Activator.CreateInstance(type);
            foreach (JsonNode pair in node.AsArray())
            {
                dict.Add(Read(pair[0], kv[0]), Read(pair[1], kv[1]));
            }
            return dict;
        }
        if (typeof(IList).IsAssignableFrom(type) && type.IsGenericType)
        {
            Type elem = type.GetGenericArguments()[0];
            IList list = (IList)Activator.CreateInstance(type);
            foreach (JsonNode item in node.AsArray())
            {
                list.Add(Read(item, elem));
            }
            return list;
        }
        object obj = type.IsValueType || type.GetConstructor(Type.EmptyTypes) != null
            ? Activator.CreateInstance(type)
            : RuntimeHelpers.GetUninitializedObject(type);
        JsonObject fields = node.AsObject();
        foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            JsonNode value;
            if (fields.TryGetPropertyValue(field.Name, out value))
            {
                field.SetValue(obj, Read(value, field.FieldType));
            }
        }
        return obj;
    }

    /// <summary>A number's text, or the text of a string value (NaN, Infinity).</summary>
    static string Text(JsonNode node)
    {
        string s;
        return node.AsValue().TryGetValue(out s) ? s : node.ToJsonString();
    }
}
