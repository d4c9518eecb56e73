// Stand-in for the Unity engine, which is not rebuilt here: renderers, materials, sprites, text meshes, animators and particle systems as plain state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(string name) => new Sprite { name = name };
    }

    public class Material : Object
    {
        Dictionary<string, Vector4> vectors;
        Dictionary<string, Vector4> Vectors => vectors ??= new Dictionary<string, Vector4>();
        public void SetVector(string name, Vector4 value) { Vectors[name] = value; }
        public Vector4 GetVector(string name) => Vectors.TryGetValue(name, out Vector4 v) ? v : default;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.forward };
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1, endWidth = 1;
        public bool useWorldSpace = true, loop;

        List<Vector3> P => m_Positions ??= new List<Vector3>();

        public int positionCount
        {
            get => P.Count;
            set
            {
                if (value < 0) value = 0;
                if (value < P.Count) P.RemoveRange(value, P.Count - value);
                while (P.Count < value) P.Add(Vector3.zero);
            }
        }

        public void SetPosition(int index, Vector3 position) { if (index >= 0 && index < P.Count) P[index] = position; }
        public Vector3 GetPosition(int index) => index >= 0 && index < P.Count ? P[index] : Vector3.zero;

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, P.Count);
            P.CopyTo(0, positions, 0, n);
            return n;
        }

        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < Math.Min(positions.Length, P.Count); i++) P[i] = positions[i];
        }

        // Ramer–Douglas–Peucker: drops points that lie within tolerance of the simplified line.
        public void Simplify(float tolerance)
        {
            if (P.Count < 3) return;
            bool[] keep = new bool[P.Count];
            keep[0] = keep[P.Count - 1] = true;
            var spans = new Stack<(int, int)>();
            spans.Push((0, P.Count - 1));
            while (spans.Count > 0)
            {
                var (a, b) = spans.Pop();
                int far = -1;
                float best = tolerance;
                for (int i = a + 1; i < b; i++)
                {
                    float d = DistanceToSegment(P[i], P[a], P[b]);
                    if (d > best) { best = d; far = i; }
                }
                if (far < 0) continue;
                keep[far] = true;
                spans.Push((a, far));
                spans.Push((far, b));
            }
            var kept = new List<Vector3>();
            for (int i = 0; i < P.Count; i++) if (keep[i]) kept.Add(P[i]);
            m_Positions = kept;
        }

        static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float len = ab.sqrMagnitude;
            float t = len == 0 ? 0 : Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
            return Vector3.Distance(p, a + ab * t);
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        readonly string stateName;
        public int shortNameHash { get; }
        public float normalizedTime { get; }
        internal AnimatorStateInfo(string stateName, int hash, float normalizedTime)
        {
            this.stateName = stateName;
            shortNameHash = hash;
            this.normalizedTime = normalizedTime;
        }
        public bool IsName(string name) => name == stateName || Animator.StringToHash(name) == shortNameHash;
    }

    // Keeps parameters and the played state; no clips run. Triggers lists every SetTrigger call in order.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        Dictionary<string, object> parameters;
        List<string> triggers;
        Dictionary<string, object> Params => parameters ??= new Dictionary<string, object>();
        public List<string> Triggers => triggers ??= new List<string>();
        public string LastTrigger => Triggers.Count > 0 ? Triggers[Triggers.Count - 1] : null;
        public string CurrentState { get; private set; }
        int stateHash;
        float stateTime = 1;

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)h;
        }

        T Get<T>(string name) => Params.TryGetValue(name, out object v) && v is T t ? t : default;
        public void SetBool(string name, bool value) { Params[name] = value; }
        public bool GetBool(string name) => Get<bool>(name);
        public void SetInteger(string name, int value) { Params[name] = value; }
        public int GetInteger(string name) => Get<int>(name);
        public void SetFloat(string name, float value) { Params[name] = value; }
        public float GetFloat(string name) => Get<float>(name);
        public void SetTrigger(string name) { Params[name] = true; Triggers.Add(name); }
        public void ResetTrigger(string name) { Params[name] = false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
            CurrentState = stateName;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (stateNameHash != stateHash) CurrentState = null;
            stateHash = stateNameHash;
            stateTime = float.IsNegativeInfinity(normalizedTime) ? 1 : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(CurrentState, stateHash, stateTime);
    }


    public class ParticleSystem : Component
    {
        [SerializeField] bool m_ShapeEnabled = true;
        [SerializeField] float m_Radius = 1;
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }
        public int ClearCount { get; private set; }

        public void Play(bool withChildren = true) { Each(withChildren, p => { p.isPlaying = true; p.isPaused = false; }); }
        public void Stop(bool withChildren = true) { Each(withChildren, p => { p.isPlaying = false; p.isPaused = false; }); }
        public void Pause(bool withChildren = true) { Each(withChildren, p => { if (p.isPlaying) { p.isPlaying = false; p.isPaused = true; } }); }
        public void Clear(bool withChildren = true) { Each(withChildren, p => p.ClearCount++); }

        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            act(this);
            if (withChildren)
                foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
                    if (p != this) act(p);
        }

        public ShapeModule shape => new ShapeModule(this);

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.m_ShapeEnabled; set => ps.m_ShapeEnabled = value; }
            public float radius { get => ps.m_Radius; set => ps.m_Radius = value; }
        }
    }
}
