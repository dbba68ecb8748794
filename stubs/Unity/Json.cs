// Stand-in for UnityEngine.JsonUtility (Unity engine), written from its callers: Unity's rules (public and
// [SerializeField] fields only, no properties, no dictionaries; null strings, lists and nested classes written as
// empty), the JSON work handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (objectType.IsPrimitive || objectType == typeof(string)) return base.GetSerializableMembers(objectType);
                var list = new List<MemberInfo>();
                foreach (FieldInfo f in Serializer.Fields(objectType))
                    if (!(typeof(Object).IsAssignableFrom(f.DeclaringType) && f.DeclaringType.Assembly == typeof(Object).Assembly)) list.Add(f);
                return list;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null) c.DefaultCreator = () => Serializer.Create(objectType);
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Unity writes every serializable class and struct as an object of its fields.
                if (!objectType.IsPrimitive && !objectType.IsEnum && objectType != typeof(string) && !objectType.IsArray
                    && !(objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>))
                    && !typeof(Object).IsAssignableFrom(objectType) && objectType != typeof(object)
                    && Serializer.IsSerializableType(objectType, false))
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                var field = member as FieldInfo;
                if (field != null) p.ValueProvider = new EmptyForNull(field);
                // A field whose type derives from UnityEngine.Object is left out of the JSON
                // entirely in this stub, while Unity's JsonUtility writes such a reference as an
                // object holding its instance ID.
                if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Ignored = true;
                return p;
            }
        }

        // Writes "" / [] / {} where Unity would for a null string, list, array or nested class.
        sealed class EmptyForNull : IValueProvider
        {
            readonly FieldInfo m_Field;
            public EmptyForNull(FieldInfo field) { m_Field = field; }
            public void SetValue(object target, object value) { m_Field.SetValue(target, value); }
            public object GetValue(object target)
            {
                object v = m_Field.GetValue(target);
                if (v != null) return v;
                Type t = m_Field.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
                if (!typeof(Object).IsAssignableFrom(t) && !t.IsAbstract) return Serializer.Create(t);
                return null;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MaxDepth = 12,
            FloatParseHandling = FloatParseHandling.Double,
        };

        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || obj is string || t.IsArray || obj is IList || obj is IDictionary) return "{}";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try
            {
                object target = Serializer.Create(type);
                JsonConvert.PopulateObject(json, target, settings);
                return target;
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }
}
