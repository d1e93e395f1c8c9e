// Stand-in for UnityEngine's JsonUtility (the engine is not on this machine): System.Text.Json
// limited to the fields the engine's serializer writes (public or [SerializeField], not
// [NonSerialized], not readonly); like it, a null list, array or string is written empty.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SerializedFieldsOnly } }
        };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }

        private static void SerializedFieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            List<Type> types = new List<Type>();
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                types.Insert(0, t);
            }
            info.Properties.Clear();
            foreach (Type t in types)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Only the field's own flags are checked; unlike Unity, a field whose class
                    // lacks [Serializable] is still written, and a dictionary (not of Object kind)
                    // keeps System.Text.Json's handling, where Unity skips it.
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute)) || (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null))
                    {
                        continue;
                    }
                    JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    property.Get = obj => field.GetValue(obj) ?? Empty(field.FieldType);
                    property.Set = (obj, value) => field.SetValue(obj, value);
                    info.Properties.Add(property);
                }
            }
        }

        private static object Empty(Type type)
        {
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }
    }
}
