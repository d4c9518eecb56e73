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
        /// <summary>
        /// The body is empty, so the vector is dropped; in Unity, SetVector sets that shader
        /// property on the material.
        /// </summary>
        public void SetVector(string name, Vector4 value) { }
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
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] List<Vector3> m_Positions = new List<Vector3> { Vector3.zero, Vector3.forward };
        public Color endColor = Color.white;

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
                    float d = Physics2D.PointSegment(P[i], P[a], P[b]);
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
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; }
    }

    // Keeps parameters; no clips run, so the played state is always the default one. Triggers lists every SetTrigger call in order.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public List<string> Triggers { get; } = new List<string>();

        T Get<T>(string name) => parameters.TryGetValue(name, out object v) && v is T t ? t : default;
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => Get<bool>(name);
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) => Get<int>(name);
        public void SetTrigger(string name) { parameters[name] = true; Triggers.Add(name); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => default;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Play, Stop and Clear do nothing in this stub, while Unity's ParticleSystem starts, stops
        /// or clears its particles. shape gives an empty default struct rather than a module bound
        /// to the system.
        /// </summary>
        public void Play(bool withChildren = true) { }
        public void Stop(bool withChildren = true) { }
        public void Clear(bool withChildren = true) { }
        public ShapeModule shape => default;
        public struct ShapeModule { }
    }
}
