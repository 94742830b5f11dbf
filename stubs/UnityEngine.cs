// A plain stand-in for the Unity engine, the scripts' host, which can't run here: only the
// members that src/ calls, plus the host's part (Engine: scene, player loop, coroutines) and the
// device's part (settable Input, Screen and Time). Physics is plain: every Collider is a ball.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		static List<IEnumerator> coroutines = new List<IEnumerator>();

		internal static void Run(IEnumerator routine){
			if (routine.MoveNext()) coroutines.Add(routine);
		}

		internal static void Call(object target, string name){
			MethodInfo method = target.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
			if (method != null) method.Invoke(target, null);
		}

		/// <summary>One frame of the player loop: Main, then Start, for each new behaviour, then
		/// Update on the enabled ones, then one step of each coroutine running before the frame.</summary>
		public static void Frame(){
			IEnumerator[] running = coroutines.ToArray();
			MonoBehaviour[] behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
			foreach (MonoBehaviour b in behaviours.Where(b => !b.awoken)){ b.awoken = true; Call(b, "Main"); }
			foreach (MonoBehaviour b in behaviours.Where(b => !b.started && b.enabled)){ b.started = true; Call(b, "Start"); }
			foreach (MonoBehaviour b in behaviours.Where(b => b.enabled)) Call(b, "Update");
			foreach (IEnumerator routine in running)
				if (!routine.MoveNext()) coroutines.Remove(routine);
		}

		public static void Clear(){
			objects.Clear();
			coroutines.Clear();
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Only null gives false here; Unity's operator also gives false for a destroyed object.
		/// </summary>
		public static implicit operator bool(Object o){
			return (object)o != null;
		}
	}

	public class GameObject : Object
	{
		/// <summary>
		/// Any string is accepted as a tag here; Unity throws when the tag is not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();

		public GameObject(string name){
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		/// <summary>
		/// Matches by exact name, earliest created first; Unity's Find returns only active objects
		/// and also takes a path with slashes.
		/// </summary>
		public static GameObject Find(string name){
			return Engine.objects.Find(o => o.name == name);
		}

		/// <summary>
		/// Calls nothing on the new component; Unity runs Awake during AddComponent, while here
		/// Main and Start wait for the next Engine.Frame.
		/// </summary>
		public T AddComponent<T>() where T : Component, new(){
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type){
			return components.Find(type.IsInstanceOfType);
		}

		public T[] GetComponentsInChildren<T>() where T : Component{
			return Engine.objects.Where(o => o.transform.IsChildOf(transform)).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// Silently skips components without the method and tries every component; Unity by default
		/// logs an error when no receiver is found and calls only MonoBehaviours.
		/// </summary>
		public void SendMessage(string methodName){
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName);
		}

		public Transform transform { get { return (Transform)GetComponent(typeof(Transform)); } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Component GetComponent(Type type){
			return gameObject.GetComponent(type);
		}

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
		public GUIText guiText { get { return (GUIText)GetComponent(typeof(GUIText)); } }
	}

	public class Transform : Component
	{
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = new Quaternion(0, 0, 0, 1);

		internal bool IsChildOf(Transform ancestor){
			for (Transform t = this; t != null; t = t.parent)
				if (t == ancestor) return true;
			return false;
		}

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent {
			get { return parentTransform; }
			set { Vector3 p = position; Quaternion r = rotation; parentTransform = value; position = p; rotation = r; }
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		/// <summary>Degrees in 0..360, in Unity's order: Z, then X, then Y.</summary>
		public Vector3 eulerAngles {
			get {
				Quaternion q = rotation;
				float sinX = Mathf.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1);
				Vector3 e = new Vector3((float)Math.Asin(sinX), (float)Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y)), (float)Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z))) * Mathf.Rad2Deg;
				return new Vector3((e.x + 360) % 360, (e.y + 360) % 360, (e.z + 360) % 360);
			}
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		public Vector3 TransformDirection(Vector3 direction){
			return rotation * direction;
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field: changing it calls no OnEnable or OnDisable, unlike Unity's enabled
		/// property.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void StartCoroutine_Auto(IEnumerator routine){
			Engine.Run(routine);
		}

		public static void print(object message){
			Console.WriteLine(message);
		}
	}

	public class Collider : Component
	{
	}

	public class CharacterController : Collider
	{
		/// <summary>
		/// Adds the motion with no collision test; Unity's Move stops or slides at colliders.
		/// </summary>
		public void Move(Vector3 motion){
			transform.position += motion;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] materials = { new Material() };
	}

	public class Material
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public void SetColor(string name, Color color){ colors[name] = color; }
		public Color GetColor(string name){ return colors.GetValueOrDefault(name); }
		public void SetTextureOffset(string name, Vector2 offset){ offsets[name] = offset; }
		public Vector2 GetTextureOffset(string name){ return offsets.GetValueOrDefault(name); }
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Play only sets this flag, which stays true until code clears it; in Unity isPlaying is
		/// read-only and turns false when the clip ends.
		/// </summary>
		public bool isPlaying;

		public void Play(){ isPlaying = true; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Ignores whether the camera is enabled, unlike Unity, which returns the first enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get { return Engine.objects.Where(o => o.tag == "MainCamera").Select(o => o.GetComponent(typeof(Camera))).FirstOrDefault(c => c != null) as Camera; }
		}

		/// <summary>A ray from the camera's position along its forward axis.</summary>
		public Ray ScreenPointToRay(Vector3 position){
			// The position argument is ignored, so every screen point gives the same ray; Unity
			// aims the ray through that pixel.
			return new Ray(transform.position, transform.rotation * new Vector3(0, 0, 1));
		}
	}

	public class GUIElement : Behaviour
	{
		public virtual bool HitTest(Vector3 screenPosition){ return false; }
	}

	public class GUITexture : GUIElement
	{
		public Rect pixelInset;

		/// <summary>
		/// Tests pixelInset alone, in screen pixels; Unity's GUITexture also places the rectangle
		/// by the transform's position.
		/// </summary>
		public override bool HitTest(Vector3 p){
			return p.x >= pixelInset.x && p.x < pixelInset.x + pixelInset.width && p.y >= pixelInset.y && p.y < pixelInset.y + pixelInset.height;
		}
	}

	public class GUIText : GUIElement
	{
		public string text = "";
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height){
			this.x = x; this.y = y; this.width = width; this.height = height;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction){
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>The nearest ball of radius 0.5 that the ray enters within distance. A ray
		/// that starts inside a ball passes through it.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance){
			hit = new RaycastHit { distance = float.MaxValue };
			foreach (Collider c in Engine.objects.SelectMany(o => o.components.OfType<Collider>())){
				Vector3 oc = ray.origin - c.transform.position;
				float b = Vector3.Dot(oc, ray.direction), inside = Vector3.Dot(oc, oc) - 0.25f, disc = b * b - inside;
				if (inside <= 0 || disc < 0) continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t >= 0 && t <= distance && t < hit.distance) hit = new RaycastHit { transform = c.transform, distance = t };
			}
			return hit.transform != null;
		}
	}

	public static class RenderSettings
	{
		public static Color fogColor;
		public static float fogStartDistance, fogEndDistance;
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();

		public static void SetFloat(string key, float value){ values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value){ values[key] = value.ToString(CultureInfo.InvariantCulture); }

		/// <summary>Writes every key set so far to PlayerPrefs.txt, one key=value a line.</summary>
		public static void Save(){
			File.WriteAllLines("PlayerPrefs.txt", values.Select(v => v.Key + "=" + v.Value));
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches = new Touch[0];
	}

	public static class Screen
	{
		public static int width = 800, height = 480;
		public static float dpi;
	}

	public static class Time
	{
		public static float deltaTime = 1f / 60, smoothDeltaTime = 1f / 60, timeScale = 1;
	}

	public static class Mathf
	{
		public const float Rad2Deg = (float)(180 / Math.PI);

		public static float Clamp(float value, float min, float max){ return Math.Max(min, Math.Min(max, value)); }

		public static float SmoothStep(float from, float to, float t){
			t = Clamp(t, 0, 1);
			t = t * t * (3 - 2 * t);
			return from * (1 - t) + to * t;
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a){
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y){ this.x = x; this.y = y; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : new Vector2(0, 0); } }

		public static Vector2 operator -(Vector2 a, Vector2 b){ return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 v, float f){ return new Vector2(v.x * f, v.y * f); }
		public static Vector2 operator /(Vector2 v, float f){ return new Vector2(v.x / f, v.y / f); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z){ this.x = x; this.y = y; this.z = z; }

		public Vector3 normalized { get { float m = (float)Math.Sqrt(Dot(this, this)); return m > 1e-5f ? this * (1 / m) : new Vector3(); } }

		public static float Dot(Vector3 a, Vector3 b){ return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b){ return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }

		/// <summary>Written as a(1 - t) + bt, so that it gives b exactly at t = 1.</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t){
			t = Mathf.Clamp(t, 0, 1);
			return a * (1 - t) + b * t;
		}

		public static implicit operator Vector3(Vector2 v){ return new Vector3(v.x, v.y, 0); }
		public static Vector3 operator +(Vector3 a, Vector3 b){ return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b){ return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 v, float f){ return new Vector3(v.x * f, v.y * f, v.z * f); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w){ this.x = x; this.y = y; this.z = z; this.w = w; }

		/// <summary>Degrees, applied in Unity's order: Z, then X, then Y.</summary>
		public static Quaternion Euler(float x, float y, float z){
			return Axis(new Vector3(0, 1, 0), y) * Axis(new Vector3(1, 0, 0), x) * Axis(new Vector3(0, 0, 1), z);
		}

		static Quaternion Axis(Vector3 axis, float degrees){
			double half = degrees * Math.PI / 360;
			Vector3 v = axis * (float)Math.Sin(half);
			return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q){ return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t){
			t = Mathf.Clamp(t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0){ dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f){
				double angle = Math.Acos(dot), sin = Math.Sin(angle);
				wa = (float)(Math.Sin((1 - t) * angle) / sin);
				wb = (float)(Math.Sin(t * angle) / sin);
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b){
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x, a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v){
			Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}
}
