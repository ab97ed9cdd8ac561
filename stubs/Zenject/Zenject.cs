// Stand-in for Zenject: a DI container with the binder calls the game makes, [Inject] on fields,
// properties and methods (private included), a project context run once by the host (parent of every
// scene container) and scene contexts that install, inject their scene and resolve NonLazy bindings
// before Awake, then call IInitializable.Initialize in binding order from their Start, after the scene's
// Awake/OnEnable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// Takes no Id or Optional setting, which Zenject's InjectAttribute has, so a field or property
    /// marked here must always resolve.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
    public sealed class InjectAttribute : Attribute { }

    public interface IInitializable { void Initialize(); }

    public sealed class ZenjectException : Exception { public ZenjectException(string message) : base(message) { } }

    public sealed class BindingBuilder
    {
        internal readonly List<Type> contracts = new List<Type>();
        internal Type concrete;
        internal object[] arguments = new object[0];
        internal bool fromHierarchy, nonLazy;
        internal object instance;

        public BindingBuilder AsSingle() => this;
        public BindingBuilder WithArguments(params object[] args) { arguments = args; return this; }
        public BindingBuilder FromComponentInHierarchy() { fromHierarchy = true; return this; }
        public BindingBuilder NonLazy() { nonLazy = true; return this; }
    }

    public class DiContainer
    {
        readonly DiContainer parent;
        readonly List<BindingBuilder> bindings = new List<BindingBuilder>();
        internal UnityEngine.SceneManagement.Scene? scene;

        public DiContainer(DiContainer parent = null) { this.parent = parent; }

        public BindingBuilder Bind<T>() => Add(typeof(T), typeof(T));
        public BindingBuilder BindInterfacesAndSelfTo<T>() => Add(typeof(T), typeof(T).GetInterfaces().Prepend(typeof(T)).ToArray());

        BindingBuilder Add(Type concrete, params Type[] contracts)
        {
            var b = new BindingBuilder { concrete = concrete };
            b.contracts.AddRange(contracts);
            bindings.Add(b);
            return b;
        }

        public T Resolve<T>() => (T)Resolve(typeof(T), false);
        public object Resolve(Type type) => Resolve(type, false);

        object Resolve(Type type, bool optional)
        {
            if (type == typeof(DiContainer)) return this;
            for (var c = this; c != null; c = c.parent)
            {
                // Uses the first binding that lists the contract; Zenject throws when a single
                // resolve finds several matching bindings in one container.
                var b = c.bindings.FirstOrDefault(x => x.contracts.Contains(type));
                if (b != null) return c.Instance(b);
            }
            if (optional) return null;
            throw new ZenjectException("Unable to resolve '" + type.Name + "'");
        }

        object Instance(BindingBuilder b)
        {
            if (b.instance != null) return b.instance;
            if (b.fromHierarchy)
            {
                b.instance = EngineHost.AllObjectsInScene(scene).SelectMany(g => g.GetComponents(b.concrete)).FirstOrDefault()
                    ?? throw new ZenjectException("Unable to find component '" + b.concrete.Name + "' in hierarchy");
                return b.instance;
            }
            var ctor = b.concrete.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            var args = b.arguments.ToList();
            var values = ctor.GetParameters().Select(p =>
            {
                var a = args.FirstOrDefault(x => x != null && p.ParameterType.IsInstanceOfType(x));
                if (a != null) { args.Remove(a); return a; }
                return Resolve(p.ParameterType, p.IsOptional);
            }).ToArray();
            b.instance = ctor.Invoke(values);
            Inject(b.instance);
            return b.instance;
        }

        public void Inject(object target)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var levels = new List<Type>();
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType) levels.Insert(0, t);
            foreach (var t in levels)
            {
                foreach (var f in t.GetFields(flags))
                    if (f.IsDefined(typeof(InjectAttribute))) f.SetValue(target, Resolve(f.FieldType));
                foreach (var p in t.GetProperties(flags))
                    if (p.IsDefined(typeof(InjectAttribute))) p.SetValue(target, Resolve(p.PropertyType));
                foreach (var m in t.GetMethods(flags))
                    if (m.IsDefined(typeof(InjectAttribute)))
                        m.Invoke(target, m.GetParameters().Select(p => Resolve(p.ParameterType, p.IsOptional)).ToArray());
            }
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform) =>
            (GameObject)Cloner.Clone(prefab is Component c ? c.gameObject : prefab, parentTransform, InjectGameObject);

        internal void InjectGameObject(GameObject root)
        {
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true)) Inject(mb);
        }

        internal void ResolveNonLazy()
        {
            foreach (var b in bindings.Where(b => b.nonLazy).ToList()) Instance(b);
        }

        internal void Initialize()
        {
            foreach (var b in bindings.Where(b => b.contracts.Contains(typeof(IInitializable))).ToList())
                ((IInitializable)Instance(b)).Initialize();
        }
    }

    public abstract class ScriptableObjectInstallerBase : ScriptableObject
    {
        protected DiContainer Container { get; private set; }
        internal void Install(DiContainer container) { Container = container; InstallBindings(); }
        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstallerBase where TDerived : ScriptableObjectInstaller<TDerived> { }

    public static class ProjectContext
    {
        public static DiContainer Container { get; private set; } = new DiContainer();

        /// <summary>Host side: the project context's installers, run once when the game starts.</summary>
        public static void Run(params ScriptableObjectInstallerBase[] installers)
        {
            Container = new DiContainer();
            foreach (var i in installers) i.Install(Container);
            Container.ResolveNonLazy();
            Container.Initialize();
        }
    }

    public sealed class SceneContext : MonoBehaviour
    {
        public List<ScriptableObjectInstallerBase> ScriptableObjectInstallers = new List<ScriptableObjectInstallerBase>();
        public DiContainer Container { get; private set; }

        internal void Run()
        {
            Container = new DiContainer(ProjectContext.Container) { scene = gameObject.scene };
            foreach (var i in ScriptableObjectInstallers) i.Install(Container);
            foreach (var g in EngineHost.AllObjectsInScene(gameObject.scene).Where(g => g.transform.parent == null)) Container.InjectGameObject(g);
            Container.ResolveNonLazy();
        }

        void Start() => Container.Initialize();
    }
}
