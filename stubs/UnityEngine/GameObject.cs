// Stand-in for the Unity engine, which is not rebuilt here: GameObject (components, activation, scene lookups).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep, template;
        /// <summary>
        /// Any string is accepted here, while Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Transform transform { get; internal set; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            Host.Add(this, typeof(Transform));
        }

        internal bool InScene => !destroyed && !transform.root.gameObject.template;
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value)
        {
            if (self == value) return;
            self = value;
            Host.Sync(this, true);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Host.Add(this, type);
        public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps.OfType<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }

        internal IEnumerable<GameObject> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform k in transform.kids.ToArray())
                foreach (GameObject g in k.gameObject.Tree(inactive)) yield return g;
        }

        /// <summary>
        /// A message that no script handles is dropped silently here, while Unity's default
        /// RequireReceiver option logs an error.
        /// </summary>
        public void SendMessage(string methodName, object value = null) => Host.Send(this, methodName, value);

        public static GameObject Find(string name)
        {
            if (!name.Contains('/')) return Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            string[] parts = name.TrimStart('/').Split('/', 2);
            return Host.Live().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy)
                .Select(g => g.transform.Find(parts[1])?.gameObject).FirstOrDefault(g => g != null && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag just gives no matches here, while Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Host.Live().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
    }
}
