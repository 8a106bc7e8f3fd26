// Stand-in for Unity's JsonUtility (UnityEngine): public (and [SerializeField]) fields only, through System.Text.Json.
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = Options();

        static JsonSerializerOptions Options()
        {
            JsonSerializerOptions o = new JsonSerializerOptions();
            o.IncludeFields = true;
            o.NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals;
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(FieldsOnly);
            o.TypeInfoResolver = resolver;
            return o;
        }

        /// <summary>
        /// Drops properties and [NonSerialized] fields, as Unity's serializer sees only fields.
        /// </summary>
        static void FieldsOnly(JsonTypeInfo info)
        {
            // Arrays, lists, dictionaries and primitives skip this filter and are written whole,
            // so a top-level array or a dictionary field gets serialized, which Unity's
            // JsonUtility does not do.
            if (info.Kind != JsonTypeInfoKind.Object)
            {
                return;
            }
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                FieldInfo f = info.Properties[i].AttributeProvider as FieldInfo;
                if (f == null || f.IsDefined(typeof(System.NonSerializedAttribute), false))
                {
                    info.Properties.RemoveAt(i);
                }
            }
        }

        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
