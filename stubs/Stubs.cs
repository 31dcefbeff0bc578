// Stand-ins for the Unity engine, the BepInEx loader and the game; Main plays the host.
using System.Collections;
using System.Reflection;
using BepInEx;
using Landfall.TABS;
using UnityEngine;

// Builds props with child meshes, puts each BepInPlugin type from the assemblies in args on its
// own object, then steps queued coroutines once per frame until none remain, adding ServiceLocator
// on frame 3, and logs each mesh object's collider.
GameObject hat = Prop("Hat");
AddMesh("Hat brim", hat);
AddMesh("Hat top", hat);
AddMesh("Cape cloth", Prop("Cape"));
AddMesh("Glove mesh", Prop("Glove"), false);
AddMesh("Rock mesh", new GameObject("Rock"));

// Each plugin on an object of its own.
foreach (Type type in args.SelectMany(path => Assembly.LoadFrom(path).GetTypes()).Where(t => t.IsDefined(typeof(BepInPlugin))))
{
    new GameObject(type.Name).AddComponent(type);
}
for (int frame = 1; MonoBehaviour.coroutines.Count > 0; frame++)
{
    if (frame == 3)
    {
        new GameObject("Game").AddComponent<ServiceLocator>();
        Debug.Log("Frame 3: services up");
    }
    foreach (IEnumerator routine in MonoBehaviour.coroutines.ToArray())
    {
        // One whose WaitUntil still waits stays where it is.
        if (!(routine.Current is WaitUntil wait && wait.Waiting) && !routine.MoveNext())
        {
            MonoBehaviour.coroutines.Remove(routine);
        }
    }
}
foreach (MeshFilter filter in Resources.FindObjectsOfTypeAll<MeshFilter>())
{
    MeshCollider col = filter.gameObject.GetComponent<MeshCollider>();
    Debug.Log(filter.gameObject.name + ": " + (col ? $"convex {col.convex}, offset {col.contactOffset}, {col.cookingOptions}, own mesh {col.sharedMesh == filter.mesh}" : "no collider"));
}

static GameObject Prop(string name) => new GameObject(name).AddComponent<PropItem>().gameObject;

static void AddMesh(string name, GameObject parent, bool rendered = true)
{
    GameObject mesh = new GameObject(name, parent);
    mesh.AddComponent<MeshFilter>().mesh = new Mesh();
    if (rendered)
    {
        mesh.AddComponent<MeshRenderer>();
    }
}

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> all = new();
        public string name;
        public Object() => all.Add(this);
        public static T FindObjectOfType<T>() => all.OfType<T>().FirstOrDefault();
        /// <summary>
        /// Unity also gives false for destroyed objects; here only null does.
        /// </summary>
        public static implicit operator bool(Object o) => o != null;
        // Private or not, as the engine does.
        internal object InvokeMethod(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }
    public static class Resources { public static T[] FindObjectsOfTypeAll<T>() => Object.all.OfType<T>().ToArray(); }
    public class GameObject : Object
    {
        readonly List<Component> components = new();
        readonly List<GameObject> children = new();
        /// <summary>
        /// The second parameter is a parent here; in Unity it lists component types, and parenting
        /// goes through the transform.
        /// </summary>
        public GameObject(string name, GameObject parent = null)
        {
            this.name = name;
            parent?.children.Add(this);
        }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            c.InvokeMethod("Awake");
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(children.SelectMany(c => c.GetComponentsInChildren<T>())).ToArray();
    }
    public class Component : Object { public GameObject gameObject; }
    public class MonoBehaviour : Component
    {
        internal static readonly List<IEnumerator> coroutines = new();
        /// <summary>
        /// Only queues the routine; Unity runs it at once up to its first yield.
        /// </summary>
        public void StartCoroutine(string methodName) => coroutines.Add((IEnumerator)InvokeMethod(methodName));
    }
    public class WaitUntil(Func<bool> predicate) { internal bool Waiting => !predicate(); }
    public class Mesh : Object { }
    public class MeshFilter : Component { public Mesh mesh; }
    public class MeshRenderer : Component { }
    public class MeshCollider : Component { public bool convex; public float contactOffset; public Mesh sharedMesh; public MeshColliderCookingOptions cookingOptions; }
    [Flags]
    public enum MeshColliderCookingOptions { CookForFasterSimulation = 1, EnableMeshCleaning = 2 }
    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }
}

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour { }
    public class BepInPlugin : Attribute { public BepInPlugin(string guid, string name, string version) { } }
}

namespace Landfall.TABS
{
    public interface ISaveLoaderService { }
    public class SaveLoaderService : ISaveLoaderService { }
    public class CharacterItem : MonoBehaviour { }
    public class PropItem : CharacterItem { }
    public class ServiceLocator : MonoBehaviour
    {
        static readonly List<object> services = new();
        void Awake() => services.Add(new SaveLoaderService());
        public static T GetService<T>() => services.OfType<T>().FirstOrDefault();
    }
}

namespace DM
{
    public class LandfallContentDatabase { }
    public class ContentDatabase
    {
        static readonly ContentDatabase instance = new();
        public static ContentDatabase Instance() => instance;
        public LandfallContentDatabase LandfallContentDatabase { get; } = new();
    }
}
