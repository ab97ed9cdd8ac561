// Stand-in for Unity's Transform and RectTransform: parent and ordered children, Find by name or path,
// sibling order, and positions where world = parent world + parent scale * local (no rotation is rendered).
// Also Object.Instantiate's copy of a hierarchy with references inside it re-pointed to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }

        internal void CopyFrom(Transform o)
        {
            localPosition = o.localPosition; localScale = o.localScale; localEulerAngles = o.localEulerAngles;
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Enumerates a copy of the child list, so children reparented inside a foreach are all
        /// still visited; Unity's enumerator reads the live child list by index and can skip them.
        /// </summary>
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            var world = position;
            var worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            EngineHost.OnReparented(gameObject);
            if (worldPositionStays)
            {
                position = world;
                var s = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(worldScale.x, s.x), Div(worldScale.y, s.y), Div(worldScale.z, s.z));
            }
            if (wasActive != gameObject.activeInHierarchy) EngineHost.RefreshActivation(gameObject);
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null) { localPosition = value; return; }
                var d = value - parentTransform.position; var s = parentTransform.lossyScale;
                localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public void SetSiblingIndex(int index)
        {
            // A transform with no parent keeps its place here, whereas Unity reorders root objects
            // within their scene.
            if (parentTransform == null) return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (var c in children.ToList())
                foreach (var d in c.SelfAndDescendants()) yield return d;
        }
        internal void DetachFromParent() { parentTransform?.children.Remove(this); parentTransform = null; }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// This stub has no anchors, so anchoredPosition is just localPosition's x and y; in Unity
        /// it is measured from the anchors.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// With no anchors, the rect's size is always sizeDelta here; in Unity that holds only when
        /// the anchors coincide, since stretched anchors add the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }

    // Object.Instantiate: a copy of the hierarchy whose serialized fields are copied the way Unity's
    // serializer does, references to objects inside the copied hierarchy pointing at their copies.
    static class Cloner
    {
        internal static Object Clone(Object original, Transform parent, Action<GameObject> beforeActivation = null)
        {
            if (original is ScriptableObject so)
            {
                var copy = ScriptableObject.CreateInstance(so.GetType());
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var rootGo = original is GameObject g ? g : ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject rootCopy;
            using (EngineHost.Defer())
            {
                rootCopy = CopyTree(rootGo, map);
                rootCopy.name = rootGo.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields(pair.Key, pair.Value, map);
                rootCopy.transform.SetParent(parent, false);
                beforeActivation?.Invoke(rootCopy);
            }
            EngineHost.RefreshActivation(rootCopy);
            return original is GameObject ? rootCopy : map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(src.name) { tag = src.tag, layer = src.layer };
            copy.activeSelfFlag = src.activeSelfFlag;
            map[src] = copy;
            foreach (var c in src.components.Where(c => !c.destroyed))
            {
                Component cc;
                if (c is Transform t)
                {
                    if (t is RectTransform) copy.Attach(new RectTransform { sizeDelta = ((RectTransform)t).sizeDelta, pivot = ((RectTransform)t).pivot });
                    cc = copy.transform;
                    cc.transform.CopyFrom(t);
                }
                else
                {
                    cc = (Component)Activator.CreateInstance(c.GetType());
                    copy.Attach(cc);
                    if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                }
                map[c] = cc;
            }
            foreach (var child in src.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // The engine's own components keep their state in plain fields, all of which it copies.
            for (var t = type; t != null && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly)
                        && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), f.FieldType, map));
        }

        static object CopyValue(object v, Type type, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var copy) ? copy : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), null, map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(CopyValue(e, null, map));
                    return list;
            }
            var vt = v.GetType();
            if (vt.IsPrimitive || vt.IsEnum || !vt.IsSerializable || vt.Namespace == "System") return v;
            var n = vt.IsValueType ? v : Activator.CreateInstance(vt);
            if (vt.IsValueType) return v;
            foreach (var f in vt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsNotSerialized) f.SetValue(n, CopyValue(f.GetValue(v), f.FieldType, map));
            return n;
        }
    }
}
