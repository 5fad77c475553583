/*
 * Converts objects to a tree of IJSONFieldValue nodes and serializes that tree. It reads JSON back
 * by parsing with LitJson's JsonMapper and then walking the JsonData against the target type with
 * reflection. ToFieldValue and FromJson mirror each other: strings, bools, numbers and enums are
 * scalars, dictionaries are objects, other enumerables are arrays, and any other object is an
 * object of its public instance fields. Literal and ToValue handle the scalars in the invariant
 * culture, so the text does not depend on the device's locale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using LitJson;

namespace Nyanko
{
    /// <summary>
    /// Models to JSON and back through their public instance fields: nested classes, lists, arrays
    /// and dictionaries (as objects keyed by strings); enums are written as their numbers.
    /// </summary>
    public static class JSONSerializer
    {
        /// <summary>
        /// Public instance fields only; properties and non-public fields are neither written nor
        /// read.
        /// </summary>
        private const BindingFlags FIELDS = BindingFlags.Public | BindingFlags.Instance;

        public static string Serialize(object obj)
        {
            return ToFieldValue(obj).Serialize();
        }

        /// <summary>
        /// Reads json into a new T. Empty text gives a new T with its fields at their defaults; text
        /// that is not JSON throws.
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                // For a class T this needs a public parameterless constructor, or Activator
                // throws.
                return Activator.CreateInstance<T>();
            }
            return (T)FromJson(JsonMapper.ToObject(json), typeof(T));
        }

        private static IJSONFieldValue ToFieldValue(object obj)
        {
            if (obj == null)
            {
                // On reading, JSON null gives null, or the default for value types.
                return new JSONNullFieldValue();
            }
            if (obj is string || obj is char)
            {
                // A char is written as a one-character string.
                return new JSONStringFieldValue(obj.ToString());
            }
            if (obj is bool)
            {
                return new JSONLiteralFieldValue((bool)obj ? "true" : "false");
            }
            Type type = obj.GetType();
            // The string check above comes first because string is IEnumerable and would otherwise
            // become an array of characters. Scalars are likewise checked before the collection
            // cases.
            if (type.IsEnum || type.IsPrimitive || obj is decimal)
            {
                return new JSONLiteralFieldValue(Literal(obj));
            }
            if (obj is IDictionary)
            {
                JSONObjectFieldValue dict = new JSONObjectFieldValue();
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    // Keys that are not strings become their literal text, e.g. an int key 5 is
                    // written as "5" and an enum key as its number.
                    dict.Add(entry.Key is string ? (string)entry.Key : Literal(entry.Key), ToFieldValue(entry.Value));
                }
                return dict;
            }
            if (obj is IEnumerable)
            {
                JSONListFieldValue list = new JSONListFieldValue();
                foreach (object item in (IEnumerable)obj)
                {
                    list.value.Add(ToFieldValue(item));
                }
                return list;
            }
            // Anything else becomes an object of its public fields, each converted recursively.
            JSONObjectFieldValue model = new JSONObjectFieldValue();
            foreach (FieldInfo field in type.GetFields(FIELDS))
            {
                model.Add(field.Name, ToFieldValue(field.GetValue(obj)));
            }
            return model;
        }

        // Numbers in invariant form (floats so that they read back the same); enums as numbers.
        private static string Literal(object value)
        {
            if (value is Enum)
            {
                // An enum whose underlying value is the int 2 becomes the int 2, so it prints as 2
                // and not as its name.
                value = Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }
            if (value is float)
            {
                // The round-trip "R" format: 0.1f prints as 0.1, and that text parses back to the
                // same float.
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            // Integers and decimal; the invariant culture keeps the decimal separator a dot.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromJson(JsonData data, Type type)
        {
            if (data == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // A nullable such as int? is read as its underlying int, so a present value fills the
            // field.
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (data.IsArray)
            {
                // The element type is an array's element type, or the first generic argument (as
                // for List<T>), or else object.
                Type item = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                for (int i = 0; i < data.Count; i++)
                {
                    list.Add(FromJson(data[i], item));
                }
                // An array type is filled by copying the list into a new array of its exact
                // length.
                if (type.IsArray)
                {
                    Array array = Array.CreateInstance(item, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                // Any type that is not an array gets a List<item>, so the field must accept a
                // List<T> or SetValue throws.
                return list;
            }
            if (data.IsObject)
            {
                if (type == typeof(object) || typeof(IDictionary).IsAssignableFrom(type))
                {
                    // Generic dictionaries keep their key and value types. A target typed as
                    // object, or a non-generic dictionary, gets Dictionary<string, object>.
                    Type[] kv = type.IsGenericType ? type.GetGenericArguments() : new Type[] { typeof(string), typeof(object) };
                    IDictionary dict = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(kv));
                    foreach (string key in data.Keys)
                    {
                        // JSON keys are always strings and are converted to the key type, e.g. "5"
                        // becomes an int key 5 through ToValue.
                        dict[ToValue(key, kv[0])] = FromJson(data[key], kv[1]);
                    }
                    return dict;
                }
                // Members the model does not have are skipped.
                object model = Activator.CreateInstance(type);
                foreach (string key in data.Keys)
                {
                    // Field names match exactly and case-sensitively.
                    FieldInfo field = type.GetField(key, FIELDS);
                    if (field != null)
                    {
                        field.SetValue(model, FromJson(data[key], field.FieldType));
                    }
                }
                return model;
            }
            // Picks the scalar by LitJson's kind. A number with a fraction comes as double, an
            // integer as int or long.
            object value = data.IsString ? (string)data
                : data.IsBoolean ? (bool)data
                : data.IsDouble ? (double)data
                : data.IsInt ? (int)data
                : data.IsLong ? (long)data
                : (object)data.ToString();
            return ToValue(value, type);
        }

        // A JSON string, number or boolean as the field's type; enums from their number or name.
        private static object ToValue(object value, Type type)
        {
            // A value already of the target type, such as a string for a string field, is returned
            // unchanged.
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                // Enum.Parse throws on an unknown name, while ToObject accepts a number even if
                // the enum defines no member for it.
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
            }
            // An int 3 read for a float field becomes 3f. A value that cannot be converted throws.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
