// Stand-in for the engine's (Unity's) serialization: JsonUtility on Newtonsoft.Json with the
// engine's field rules (public or [SerializeField] fields of serializable types, no properties,
// no dictionaries), and the field copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// JsonUtility goes through Newtonsoft.Json with one shared settings object. Its Resolver takes
    /// each type's members from Members, which walks the type and its base classes once and caches
    /// the result. It also gives every engine-object member a ReferenceConverter, which writes an
    /// instanceID object and reads a string as a Resources path. CopyFields copies those same
    /// members for Instantiate, cloning arrays, lists and plain objects member by member. Value
    /// types and strings are kept as they are, and engine objects are replaced by their entry in
    /// the map when it has one.
    /// </summary>
    public static class JsonUtility
    {
        public static string ToJson(object anObject) { return ToJson(anObject, false); }
        public static string ToJson(object anObject, bool aPrettyPrint)
        {
            return JsonConvert.SerializeObject(anObject, aPrettyPrint ? Formatting.Indented : Formatting.None, Serialization.settings);
        }
        public static T FromJson<T>(string aJson)
        {
            object o = typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? ScriptableObject.CreateInstance(typeof(T)) : Serialization.New(typeof(T));
            FromJsonOverwrite(aJson, o);
            return (T)o;
        }
        public static void FromJsonOverwrite(string aJson, object anObjectToOverwrite)
        {
            if (string.IsNullOrEmpty(aJson)) return;
            JsonConvert.PopulateObject(aJson, anObjectToOverwrite, Serialization.settings);
        }
    }

    internal static class Serialization
    {
        internal static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
        };
        internal static readonly JsonSerializer serializer = JsonSerializer.Create(settings);
        static readonly Dictionary<Type, MemberInfo[]> members = new Dictionary<Type, MemberInfo[]>();

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly; }

        internal static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType && IsEngineType(t)) return true;
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsSerializable && !t.IsGenericType && t != typeof(DateTime) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        /// <summary>The serialized members of a type: the engine's fields, plus the settable public properties of the engine's own components.</summary>
        internal static MemberInfo[] Members(Type aType)
        {
            if (members.TryGetValue(aType, out var found)) return found;
            var list = new List<MemberInfo>();
            for (Type t = aType; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool shown = f.IsPublic ? !f.IsNotSerialized : f.GetCustomAttribute<SerializeField>() != null;
                    if (shown && !f.IsInitOnly && f.GetCustomAttribute<CompilerGeneratedAttribute>() == null && IsSerializable(f.FieldType)) list.Add(f);
                }
                if (IsEngineType(t) && typeof(Component).IsAssignableFrom(t) && t != typeof(Component) && t != typeof(Behaviour))
                {
                    foreach (PropertyInfo p in t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && IsSerializable(p.PropertyType) && p.SetMethod.IsPublic) list.Add(p);
                    }
                }
            }
            found = list.ToArray();
            members[aType] = found;
            return found;
        }

        internal static object New(Type aType)
        {
            if (aType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(aType, true);
            return RuntimeHelpers.GetUninitializedObject(aType);
        }

        static object Get(MemberInfo m, object o) { return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o); }
        static void Set(MemberInfo m, object o, object v) { if (m is FieldInfo f) f.SetValue(o, v); else ((PropertyInfo)m).SetValue(o, v); }
        static Type TypeOf(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }

        /// <summary>Copies the serialized members; references inside a copied hierarchy point at the copies.</summary>
        internal static void CopyFields(object aSource, object aTarget, Dictionary<Object, Object> aMap)
        {
            foreach (MemberInfo m in Members(aSource.GetType())) Set(m, aTarget, CloneValue(Get(m, aSource), aMap));
        }

        static object CloneValue(object v, Dictionary<Object, Object> aMap)
        {
            if (v == null) return null;
            if (v is Object o) return aMap != null && aMap.TryGetValue(o, out var mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), aMap), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CloneValue(item, aMap));
                return copy;
            }
            object c = New(t);
            CopyFields(v, c, aMap);
            return c;
        }

        class Resolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) { return Members(objectType).ToList(); }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                if (typeof(Object).IsAssignableFrom(TypeOf(member))) p.Converter = new ReferenceConverter();
                return p;
            }

            /// <summary>Engine objects are objects, even those that list their children (Transform).</summary>
            protected override JsonContract CreateContract(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null) c.DefaultCreator = () => New(objectType);
                return c;
            }
        }

        /// <summary>Another asset is written as its instance id and read from its Resources path.</summary>
        class ReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                return token.Type == JTokenType.String ? Resources.Load((string)token, objectType) : existingValue;
            }
        }
    }
}
