/*
 * Stand-in for the Unity engine, which does not run here: a scene of GameObjects, a player loop
 * that runs the scripts' messages, invokes and coroutines frame by frame, and the few engine types
 * that the scripts use. Nothing is rendered or played: Graphics.Blit only logs.
 */
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Removal is immediate in this stub, where Unity delays destruction until after the
		/// current frame's updates.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj is Component component)
				component.gameObject.components.Remove(component);
			else
				GameObject.all.Remove((GameObject)obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
			foreach (var component in source.components)
				copy.Add((Component)component.MemberwiseClone());
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag;
		public bool activeSelf = true;
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject Find(string name)
		{
			return all.Find(g => g.name == name && g.activeSelf);
		}

		/// <summary>
		/// A tag that no object carries gives an empty array here, while Unity throws for a tag not
		/// defined in its tag list.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return all.FindAll(g => g.tag == tag && g.activeSelf).ToArray();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)Add(new T());
		}

		/// <summary>
		/// Awake is queued for the next PlayerLoop.Run; Unity runs it inside AddComponent for an
		/// active object.
		/// </summary>
		internal Component Add(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
				PlayerLoop.toAwake.Add(behaviour);
			return component;
		}

		/// <summary>
		/// The Transform lives in its own field and not in components, so
		/// GetComponent&lt;Transform&gt;() gives null here, unlike Unity.
		/// </summary>
		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
				received |= PlayerLoop.Call(behaviour, methodName, value) != PlayerLoop.NoReceiver;
			if (!received)
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }

		public T[] GetComponents<T>()
		{
			return gameObject.components.OfType<T>().ToArray();
		}

		internal bool alive { get { return GameObject.all.Contains(gameObject) && gameObject.components.Contains(this); } }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		/// <summary>
		/// This stub has no parents, so local and world position are one field; Unity's
		/// localPosition is parent-relative.
		/// </summary>
		public Vector3 localPosition { get { return position; } set { position = value; } }
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			PlayerLoop.Start(this, routine);
		}

		public void StartCoroutine(string methodName, object value = null)
		{
			StartCoroutine((IEnumerator)PlayerLoop.Call(this, methodName, value));
		}

		public void Invoke(string methodName, float time)
		{
			InvokeRepeating(methodName, time, 0);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			PlayerLoop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}
	}

	/// <summary>
	/// What Unity's player does between frames. The host runs frames of a given length with Run,
	/// and starts afresh with Reset.
	/// </summary>
	public static class PlayerLoop
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }
		class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }

		internal static readonly object NoReceiver = new object();
		internal static List<MonoBehaviour> toAwake = new List<MonoBehaviour>();
		static List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		internal static List<Invocation> invokes = new List<Invocation>();
		static List<Routine> routines = new List<Routine>();
		static int frame;

		public static void Reset()
		{
			GameObject.all.Clear();
			toAwake.Clear();
			toStart.Clear();
			invokes.Clear();
			routines.Clear();
			Application.levelToLoad = null;
			Time.time = 0;
			Time.timeScale = 1;
		}

		public static void Run(int frames, float frameLength)
		{
			for (int n = 0; n < frames; n++)
			{
				frame++;
				Time.time += frameLength * Time.timeScale;
				while (toAwake.Count > 0)
				{
					var behaviour = toAwake[0];
					toAwake.RemoveAt(0);
					if (behaviour.alive)
					{
						toStart.Add(behaviour);
						Call(behaviour, "Awake");
					}
				}
				foreach (var behaviour in toStart.ToArray())
				{
					toStart.Remove(behaviour);
					if (behaviour.alive)
						Call(behaviour, "Start");
				}
				foreach (var behaviour in Behaviours(g => g.activeSelf))
					if (!toAwake.Contains(behaviour))
						Call(behaviour, "Update");
				foreach (var invocation in invokes.ToArray())
				{
					if (!invocation.owner.alive)
						invokes.Remove(invocation);
					else if (Time.time >= invocation.due && invokes.Contains(invocation))
					{
						if (invocation.repeat > 0)
							invocation.due += invocation.repeat;
						else
							invokes.Remove(invocation);
						Call(invocation.owner, invocation.method);
					}
				}
				foreach (var routine in routines.ToArray())
					if (routine.frame < frame && Due(routine.body.Current))
						Step(routine);
				foreach (var behaviour in Behaviours(g => g.GetComponent<Camera>() != null))
					Call(behaviour, "OnRenderImage", new RenderTexture(), new RenderTexture());
				// A load only drops objects not kept by DontDestroyOnLoad; unlike Unity, no
				// objects of the named scene are created.
				if (Application.levelToLoad != null)
				{
					Application.loadedLevelName = Application.levelToLoad;
					Application.levelToLoad = null;
					GameObject.all.RemoveAll(g => !g.kept);
					Debug.Log("Loaded level " + Application.loadedLevelName);
				}
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours(Predicate<GameObject> match)
		{
			return GameObject.all.FindAll(match).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		internal static object Call(MonoBehaviour behaviour, string methodName, params object[] args)
		{
			var method = behaviour.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method == null)
				return NoReceiver;
			return method.Invoke(behaviour, args.Take(method.GetParameters().Length).ToArray());
		}

		internal static void Start(MonoBehaviour owner, IEnumerator body)
		{
			var routine = new Routine { owner = owner, body = body };
			routines.Add(routine);
			Step(routine);
		}

		static void Step(Routine routine)
		{
			routine.frame = frame;
			if ((routine.owner != null && !routine.owner.alive) || !routine.body.MoveNext())
				routines.Remove(routine);
		}

		static bool Due(object wait)
		{
			if (wait is WaitForSeconds seconds)
				return Time.time >= seconds.until;
			if (wait is WWW www)
				return www.isDone;
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float until;

		public WaitForSeconds(float seconds)
		{
			until = Time.time + seconds;
		}
	}

	/// <summary>A real HTTP GET, through the proxy that HTTP_PROXY names.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<HttpResponseMessage> request;
		string body, failure;

		public WWW(string url)
		{
			request = client.GetAsync(url);
		}

		public bool isDone { get { return request.IsCompleted; } }
		public string text { get { Read(); return body; } }
		public string error { get { Read(); return failure; } }

		void Read()
		{
			if (body != null || failure != null)
				return;
			try
			{
				var response = request.Result;
				body = response.Content.ReadAsStringAsync().Result;
				if (!response.IsSuccessStatusCode)
					failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (AggregateException e)
			{
				failure = e.InnerException.Message;
				body = "";
			}
		}
	}

	public static class Application
	{
		internal static string levelToLoad;
		public static string loadedLevelName;

		/// <summary>
		/// Always LinuxPlayer in this stub, whatever the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void LoadLevel(string name)
		{
			levelToLoad = name;
		}
	}

	public enum RuntimePlatform { LinuxPlayer, Android }

	public static class Resources
	{
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		/// <summary>Takes the object out of the scene and keeps it as a prefab under that name.</summary>
		public static void Add(string name, GameObject prefab)
		{
			GameObject.all.Remove(prefab);
			prefabs[name] = prefab;
		}

		/// <summary>
		/// An unknown name throws KeyNotFoundException here, whereas Unity's Resources.Load returns
		/// null.
		/// </summary>
		public static Object Load(string name)
		{
			return prefabs[name];
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Time
	{
		public static float time;
		public static float timeScale = 1;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
	}

	/// <summary>Nothing is drawn; a blit is logged when it differs from the last through that material.</summary>
	public static class Graphics
	{
		public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
		{
			string blit = "Blit through " + mat.shader.name + string.Concat(mat.properties.Select(p => " " + p.Key + "=" + p.Value));
			if (blit != mat.logged)
				Debug.Log(mat.logged = blit);
		}
	}

	public class Material : Object
	{
		internal Dictionary<string, object> properties = new Dictionary<string, object>();
		internal string logged;
		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public void SetVector(string propertyName, Vector2 value) { properties[propertyName] = value; }
		/// <summary>
		/// An unset property throws here, and vectors are Vector2 rather than Unity's Vector4.
		/// </summary>
		public float GetFloat(string propertyName) { return (float)properties[propertyName]; }
		public Vector2 GetVector(string propertyName) { return (Vector2)properties[propertyName]; }
	}

	public class Shader : Object { }
	public class Texture : Object { }
	public class RenderTexture : Texture { }
	public class AudioClip : Object { }
	public class Camera : Component { }
	public class Renderer : Component { public bool enabled = true; }
	public class Rigidbody : Component { public Vector3 velocity; }
	public class TextMesh : Component { public string text; }

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying;

		/// <summary>
		/// isPlaying is never cleared, so a started source counts as playing forever; Unity clears
		/// it when the clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString()
		{
			return "(" + x + ", " + y + ")";
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3();

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
	}

	public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	public class SerializeField : Attribute { }
	public class ExecuteInEditMode : Attribute { }
}
