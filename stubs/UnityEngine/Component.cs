// Stand-in for the Unity engine, which is not rebuilt here: Component, Transform, Behaviour, MonoBehaviour, ScriptableObject.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public string tag { get => go.tag; set => go.tag = value; }
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform par;
        internal readonly List<Transform> kids = new List<Transform>();
        Quaternion lr = Quaternion.identity;
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get => lr; set => lr = Quaternion.Norm(value); }
        public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
        /// <summary>
        /// Scale here is the plain componentwise product of the local scales and ignores rotation,
        /// while Unity derives lossyScale from the full world matrix, so a rotated parent with
        /// uneven scale gives other values there.
        /// </summary>
        public Vector3 lossyScale => par == null ? localScale : Vector3.Scale(par.lossyScale, localScale);
        public Quaternion rotation
        {
            get => par == null ? lr : Quaternion.Norm(par.rotation * lr);
            set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
        }
        public Vector3 position
        {
            get => par == null ? localPosition : par.TransformPoint(localPosition);
            set => localPosition = par == null ? value : par.InverseTransformPoint(value);
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// up is read-only here, while Unity's Transform.up can also be assigned to rotate the
        /// transform.
        /// </summary>
        public Vector3 up => rotation * Vector3.up;
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }

        public void Rotate(Vector3 eulers) => localRotation = lr * Quaternion.Euler(eulers);
        public void Rotate(Vector3 axis, float angle) => localRotation = lr * Quaternion.AngleAxis(angle, axis);
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get => par; set => SetParent(value); }
        public Transform root => par == null ? this : par.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
                if ((t = t.kids.FirstOrDefault(k => k.name == part)) == null) return null;
            return t;
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Reparent(p, worldPositionStays);
            Host.Sync(go, true);
        }
        internal void Reparent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, sc = lossyScale;
            Quaternion rot = rotation;
            par?.kids.Remove(this);
            par = p;
            p?.kids.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(sc.x, ps.x), Div(sc.y, ps.y), Div(sc.z, ps.z));
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled
        {
            get => on;
            // Only MonoBehaviours react when the flag changes; for other behaviours, such as
            // AudioSource, it is just stored, whereas in Unity disabling an AudioSource stops its
            // playback.
            set { if (on == value) return; on = value; if (this is MonoBehaviour mb) Host.Sync(mb); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartRoutine(this, routine);
        public Coroutine StartCoroutine(string methodName, object value = null) =>
            Host.StartRoutine(this, Host.Call(this, methodName, value) as IEnumerator);
        public void StopCoroutine(IEnumerator routine) => Host.StopRoutines(c => c.routine == routine);
        public void StopCoroutine(Coroutine routine) => Host.StopRoutines(c => c == routine);
        public void StopAllCoroutines() => Host.StopRoutines(c => c.owner == this);
        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time, Host.Frame));
        public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.mb == this && i.name == methodName);
    }

    public class ScriptableObject : Object { }
}
