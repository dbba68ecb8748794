// Stand-in for Unity's serialization rules (Unity engine), written from the callers of Instantiate, JsonUtility and
// the placeholders: which fields are serialized, how a copy is made, and the defaults a fresh component gets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050
namespace UnityEngine
{
    internal static class Serializer
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Public or [SerializeField] instance fields, not [NonSerialized], static, readonly or const, of a type Unity
        // serializes; base classes first.
        internal static FieldInfo[] Fields(Type type)
        {
            lock (fieldCache)
            {
                if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                FieldInfo[] result = list.ToArray();
                fieldCache[type] = result;
                return result;
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false) && !f.IsDefined(typeof(SerializeReference), false)) return false;
            return IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return t != typeof(IntPtr) && t != typeof(UIntPtr);
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollections && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollections && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsInterface || t.IsAbstract || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(Object).Assembly && t.IsValueType) return true;
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.ContainsGenericParameters && t.Namespace != "System" && !t.FullName.StartsWith("System.");
        }

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
        }

        // ---- copy (Instantiate) ----

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map) { CopyFields(src, dst, map, 0); }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) r.Add(CopyValue(e, map, depth));
                return r;
            }
            if (t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (depth >= MaxDepth) return t.IsValueType ? v : null;
            object copy = t.IsValueType ? v : Create(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        // ---- defaults of a freshly added component: as Unity deserializes a blank one ----

        // Empty, or the number of blank elements Host.PlaceholderArrays gives the field (an array or a list), each a child
        // named "field[i]", or a blank asset of that name for an asset element type (a Sprite), or n default values.
        static Array PlaceholderArray(FieldInfo f, Type e, GameObject owner, int depth, HashSet<Type> chain)
        {
            Host.PlaceholderArrays.TryGetValue(f.DeclaringType.Name + "." + f.Name, out int n);
            Type carried = Carried(f, e);
            if (e.IsValueType)
            {
                // Values (colours, numbers): n defaults.
                return Array.CreateInstance(e, n);
            }
            bool asset = typeof(Object).IsAssignableFrom(e) && !typeof(Component).IsAssignableFrom(e) && e != typeof(GameObject);
            if (owner == null || !(e == typeof(GameObject) || carried != null || asset)) n = 0;
            Array a = Array.CreateInstance(e, n);
            for (int i = 0; i < n; i++)
            {
                if (asset)
                {
                    a.SetValue(Placeholders.Make(f.Name + "[" + i + "]", e), i);
                    continue;
                }
                GameObject child = Engine.CreatePlaceholderChild(owner, f.Name + "[" + i + "]", carried, depth + 1, chain, out Component c);
                a.SetValue(e == typeof(GameObject) ? (object)child : c, i);
            }
            return a;
        }

        // The component a placeholder for field f (of type or element type t) carries: the one Host.PlaceholderTypes
        // gives "Type.field" (the owner's own type first, then the type declaring the field), else t itself where it
        // can be added; null for a bare GameObject.
        static Type Carried(FieldInfo f, Type t, Type owner = null)
        {
            if (owner != null && Host.PlaceholderTypes.TryGetValue(owner.Name + "." + f.Name, out Type own)) return own;
            if (Host.PlaceholderTypes.TryGetValue(f.DeclaringType.Name + "." + f.Name, out Type given)) return given;
            return Engine.CanAutoAdd(t) ? t : null;
        }

        internal static void FillDefaults(object target, GameObject owner, int depth, HashSet<Type> chain)
        {
            FillDefaults(target, owner, depth, chain, 0);
        }

        static void FillDefaults(object target, GameObject owner, int depth, HashSet<Type> chain, int nesting)
        {
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (Host.PlaceholderValues.TryGetValue(f.DeclaringType.Name + "." + f.Name, out object given))
                {
                    f.SetValue(target, given);
                    continue;
                }
                Type t = f.FieldType;
                object v = f.GetValue(target);
                bool list = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
                // An empty list made by the field's initializer takes the scene's elements as a null one does.
                if (v != null && !(list && ((IList)v).Count == 0)) continue;
                if (t == typeof(string)) f.SetValue(target, "");
                else if (t.IsArray) f.SetValue(target, PlaceholderArray(f, t.GetElementType(), owner, depth, chain));
                else if (list)
                {
                    var l = (IList)(v ?? Activator.CreateInstance(t));
                    foreach (object e in PlaceholderArray(f, t.GetGenericArguments()[0], owner, depth, chain)) l.Add(e);
                    f.SetValue(target, l);
                }
                else if (owner != null && Host.PlaceholderSelf.Contains(f.DeclaringType.Name + "." + f.Name))
                {
                    f.SetValue(target, t == typeof(GameObject) ? (object)owner : owner.GetComponent(t) ?? owner.AddComponent(t));
                }
                else if (t == typeof(GameObject) || Carried(f, t, target.GetType()) != null || t == typeof(Transform))
                {
                    if (owner == null || depth + 1 > Engine.PlaceholderDepth || (chain != null && chain.Contains(t))) continue;
                    if (f.IsDefined(typeof(NoPlaceholderAttribute), false) || OwnAssignments.Check(f)) continue;
                    // A GameObject that Host.PlaceholderArrays sizes holds that many children "field[i]", each
                    // carrying what Host.PlaceholderTypes gives (the login bonus's day cells under their parent);
                    // a component so sized holds children carrying what Host.PlaceholderTypes gives "Class.field[]"
                    // (the crew detail's voice buttons under their panel).
                    int n = 0;
                    string key = f.DeclaringType.Name + "." + f.Name;
                    if (Host.PlaceholderAssets.Contains(target.GetType().Name + "." + f.Name) || Host.PlaceholderAssets.Contains(key))
                    {
                        f.SetValue(target, Placeholders.Make(f.Name, t == typeof(GameObject) ? null : Carried(f, t, target.GetType())));
                        continue;
                    }
                    if (Host.PlaceholderRefs.TryGetValue(key, out string refPath))
                    {
                        Transform to = owner.transform.root.Find(refPath);
                        if (to != null)
                        {
                            f.SetValue(target, t == typeof(GameObject) ? (object)to.gameObject : to.gameObject.GetComponent(t) ?? to.gameObject.AddComponent(t));
                            if (Host.PlaceholderSetup.TryGetValue(key, out Action<GameObject> set)) set(to.gameObject);
                            continue;
                        }
                    }
                    bool holder = Host.PlaceholderArrays.TryGetValue(key, out n);
                    // An object elsewhere in the scene (Host.PlaceholderRoots) holds its content as deep as a root.
                    int childDepth = Host.PlaceholderRoots.Contains(key) ? 0 : depth + 1;
                    GameObject child = Engine.CreatePlaceholderChild(owner, f.Name, t == typeof(Transform) ? t : holder && t == typeof(GameObject) ? null : Carried(f, t, target.GetType()), childDepth, chain, out Component c, true, key);
                    if (Host.PlaceholderNames.TryGetValue(target.GetType().Name + "." + f.Name, out string named)) child.name = named;
                    Type inner = t == typeof(GameObject) ? Carried(f, t, target.GetType()) : Host.PlaceholderTypes.TryGetValue(key + "[]", out Type e) ? e : null;
                    for (int i = 0; holder && i < n; i++)
                    {
                        Engine.CreatePlaceholderChild(child, f.Name + "[" + i + "]", inner, depth + 2, chain, out _);
                    }
                    if (Host.PlaceholderSizes.TryGetValue(f.DeclaringType.Name + "." + f.Name, out Vector2 size) && child.transform is RectTransform rt) rt.sizeDelta = size;
                    f.SetValue(target, t == typeof(GameObject) ? (object)child : c);
                    // Keyed by the holder's own class first (a base class's template that each list fills its own way).
                    if (Host.PlaceholderSetup.TryGetValue(target.GetType().Name + "." + f.Name, out Action<GameObject> setup) || Host.PlaceholderSetup.TryGetValue(key, out setup)) setup(child);
                }
                else if (!typeof(Object).IsAssignableFrom(t) && !t.IsValueType && nesting < 3 && (chain == null || !chain.Contains(t)))
                {
                    object inst = Create(t);
                    var inner = chain == null ? new HashSet<Type>() : new HashSet<Type>(chain);
                    inner.Add(t);
                    FillDefaults(inst, owner, depth, inner, nesting + 1);
                    f.SetValue(target, inst);
                }
            }
        }
    }

    // A reference that the component's own code makes (a lazily created object, say) is runtime state, not scene
    // content: placeholders leave it null. Found by reading the IL of the declaring class and its nested classes
    // (lambdas) for a store to the field of what a call or constructor returned.
    internal static class OwnAssignments
    {
        static readonly Dictionary<FieldInfo, bool> cache = new Dictionary<FieldInfo, bool>();
        static Dictionary<short, System.Reflection.Emit.OpCode> opcodes;

        internal static bool Check(FieldInfo f)
        {
            lock (cache)
            {
                if (cache.TryGetValue(f, out bool r)) return r;
                r = Scan(f.DeclaringType, f);
                cache[f] = r;
                return r;
            }
        }

        static bool Scan(Type type, FieldInfo f)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (MethodInfo m in type.GetMethods(all))
                if (Stores(m, f)) return true;
            foreach (Type nested in type.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                if (Scan(nested, f)) return true;
            return false;
        }

        static bool Stores(MethodBase m, FieldInfo f)
        {
            byte[] il = m.GetMethodBody()?.GetILAsByteArray();
            if (il == null) return false;
            if (opcodes == null)
            {
                opcodes = new Dictionary<short, System.Reflection.Emit.OpCode>();
                foreach (FieldInfo o in typeof(System.Reflection.Emit.OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var code = (System.Reflection.Emit.OpCode)o.GetValue(null);
                    opcodes[code.Value] = code;
                }
            }
            short previous = 0;
            for (int i = 0; i < il.Length;)
            {
                short value = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
                i += il[i] == 0xFE ? 2 : 1;
                if (!opcodes.TryGetValue(value, out var op)) return false;
                if (op == System.Reflection.Emit.OpCodes.Stfld && (previous == System.Reflection.Emit.OpCodes.Call.Value
                    || previous == System.Reflection.Emit.OpCodes.Callvirt.Value || previous == System.Reflection.Emit.OpCodes.Newobj.Value))
                {
                    try
                    {
                        if (m.Module.ResolveField(BitConverter.ToInt32(il, i), m.DeclaringType.IsGenericType ? m.DeclaringType.GetGenericArguments() : null, null) == f) return true;
                    }
                    catch (ArgumentException) { }
                }
                switch (op.OperandType)
                {
                    case System.Reflection.Emit.OperandType.InlineNone: break;
                    case System.Reflection.Emit.OperandType.ShortInlineBrTarget:
                    case System.Reflection.Emit.OperandType.ShortInlineI:
                    case System.Reflection.Emit.OperandType.ShortInlineVar: i += 1; break;
                    case System.Reflection.Emit.OperandType.InlineVar: i += 2; break;
                    case System.Reflection.Emit.OperandType.InlineI8:
                    case System.Reflection.Emit.OperandType.InlineR: i += 8; break;
                    case System.Reflection.Emit.OperandType.InlineSwitch: i += 4 + 4 * BitConverter.ToInt32(il, i); break;
                    default: i += 4; break;
                }
                previous = value;
            }
            return false;
        }
    }

    // Marks a serialized reference field of a stand-in component that placeholders leave null.
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoPlaceholderAttribute : Attribute { }
}
