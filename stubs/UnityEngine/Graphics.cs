// Stand-in for Unity's rendering, physics and system types: they hold values only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
        // Art is a blank placeholder: any non-empty data loads as a blank image.
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class RenderTexture : Texture
    {
        public bool isPowerOfTwo;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public bool Create() { return true; }
    }

    public class Shader : Object
    {
        public bool isSupported { get { return true; } }
        /// <summary>
        /// Any name gives a shader here; Unity gives null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; m_props = new Dictionary<string, object>(source.m_props); }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
        /// <summary>
        /// Always true, where Unity answers false for a property the shader lacks.
        /// </summary>
        public bool HasProperty(string name) { return true; }
        T Get<T>(string key, T def) { object v; return m_props.TryGetValue(key, out v) ? (T)v : def; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetColor(string name, Color c) { m_props[name] = c; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture t) { m_props[name] = t; }
        public Vector2 GetTextureOffset(string name) { return Get(name + ".offset", Vector2.zero); }
        public void SetTextureOffset(string name, Vector2 v) { m_props[name + ".offset"] = v; }
        public Vector2 GetTextureScale(string name) { return Get(name + ".scale", Vector2.one); }
        public void SetTextureScale(string name, Vector2 v) { m_props[name + ".scale"] = v; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetFloat(string name, float f) { m_props[name] = f; }
    }

    public class Mesh : Object
    {
        public Bounds bounds = new Bounds(Vector3.zero, Vector3.one);
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh { get { return m_mesh ?? (m_mesh = new Mesh()); } set { m_mesh = value; } }
    }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled = true;
        public bool castShadows, receiveShadows;
        public Material material { get { return m_material ?? (m_material = new Material((Shader)null)); } set { m_material = value; } }
        public Material[] materials { get { return new Material[] { material }; } set { if (value.Length > 0) material = value[0]; } }
        public Bounds bounds { get { MeshFilter f = GetComponent<MeshFilter>(); return new Bounds(transform.position, f != null ? f.mesh.bounds.size : Vector3.one); } }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public LightShadows shadows;
        public Color color = Color.white;
        public float intensity = 1;
        public float range = 10;
        public int cullingMask = -1;
    }

    // A camera that renders nothing.
    public class Camera : Behaviour
    {
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, aspect = 1.333f, depth, orthographicSize = 5;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderTexture targetTexture;
        public Rect rect = new Rect(0, 0, 1, 1);
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                if (go != null && go.GetComponent<Camera>() != null) return go.GetComponent<Camera>();
                return (Camera)Object.FindObjectOfType(typeof(Camera));
            }
        }
        /// <summary>
        /// The point is ignored: every ray starts at the camera and runs along its forward axis,
        /// while Unity casts the ray through the given screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { return new Ray(transform.position, transform.forward); }
        public void Render() { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }

    public class Rigidbody : Component
    {
        bool m_sleeping;
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float sleepVelocity = 0.14f, sleepAngularVelocity = 0.14f, mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic, useGravity = true;
        public bool IsSleeping() { return m_sleeping; }
        public void Sleep() { m_sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        /// <summary>
        /// The force is added to velocity at once, divided by mass, with no time step: a force of
        /// (0,10,0) on mass 2 adds (0,5,0). Unity applies a plain force over the physics step,
        /// scaled by its duration.
        /// </summary>
        public void AddForce(Vector3 f) { m_sleeping = false; velocity = velocity + f / mass; }
        public void AddTorque(Vector3 t) { m_sleeping = false; angularVelocity = angularVelocity + t / mass; }
        public void MovePosition(Vector3 p) { transform.position = p; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public bool enabled = true;
        public float minSize, maxSize, minEnergy, maxEnergy, minEmission, maxEmission;
    }

    public static class QualitySettings
    {
        static int s_level = 3;
        public static int GetQualityLevel() { return s_level; }
        public static void SetQualityLevel(int level) { s_level = level; }
    }

    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// Memory, fill rate and shader level are fixed numbers here, not read from the machine as
        /// Unity reads them.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 512; } }
        public static int graphicsPixelFillrate { get { return 10000; } }
        public static int graphicsShaderLevel { get { return 30; } }
        public static bool supportsImageEffects { get { return true; } }
    }

    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1 }; }
    }
}
