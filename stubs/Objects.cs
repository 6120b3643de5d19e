// A plain stand-in for the Unity engine's objects, components and transforms: only the members
// that the game's scripts, the example and the tests call. It is not Unity; see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// A destroyed object equals null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		/// <summary>
		/// Compares references only, so a destroyed object does not Equals null here; Unity's
		/// Equals uses the same null rule as ==.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Done at the end of the frame, with the object's children.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Host.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.keptOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			CopyTree(source, null, copies);
			foreach (Object copy in copies.Values)
			{
				if (copy is Component && !(copy is Transform))
				{
					PointAtCopies(copy, copies);
				}
			}
			return copies[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		private static void CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			// The copy keeps the source's name, whereas Unity appends (Clone) to the root copy's
			// name.
			GameObject go = new GameObject(source.name);
			go.tag = source.tag;
			go.activeSelf = source.activeSelf;
			copies[source] = go;
			copies[source.transform] = go.transform;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			go.transform.Attach(parent);
			foreach (Component component in source.components)
			{
				if (component is Transform) continue;
				// MemberwiseClone copies every field, private and non-serialized ones included;
				// Unity's Instantiate copies only serialized fields and leaves the others at their
				// defaults.
				Component copy = (Component)component.MemberwiseClone();
				copy.gameObject = go;
				copy.Cloned();
				go.components.Add(copy);
				copies[component] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				CopyTree(child.gameObject, go.transform, copies);
			}
		}

		/// <summary>
		/// Fields that refer into the copied hierarchy are pointed at the copies.
		/// </summary>
		private static void PointAtCopies(Object copy, Dictionary<Object, Object> copies)
		{
			// Only fields holding an Object or an Object array are remapped here; Unity also
			// remaps references held in serialized lists.
			for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = field.GetValue(copy);
					if (value is Object && copies.TryGetValue((Object)value, out Object replacement))
					{
						field.SetValue(copy, replacement);
					}
					else if (value is Object[] array)
					{
						Object[] mapped = (Object[])array.Clone();
						for (int i = 0; i < mapped.Length; i++)
						{
							if (mapped[i] is Object && copies.TryGetValue(mapped[i], out Object element)) mapped[i] = element;
						}
						field.SetValue(copy, mapped);
					}
				}
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keptOnLoad;
		internal bool isAsset;

		public string tag = "Untagged";
		public bool activeSelf { get; internal set; }
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.objects.Add(this);
		}

		/// <summary>
		/// Adding a RectTransform replaces the Transform.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			// Only localPosition and the parent carry over to the RectTransform in this stub;
			// local rotation, scale and children stay with the old Transform, whereas Unity keeps
			// them on the replacement.
			if (component is Transform rect)
			{
				rect.localPosition = transform.localPosition;
				rect.Attach(transform.parent);
				transform.Attach(null);
				components[components.IndexOf(transform)] = rect;
				transform = rect;
			}
			else
			{
				components.Add(component);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			foreach (Component component in components)
			{
				if (component is T found) return found;
			}
			return default(T);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool inScene
		{
			get
			{
				Transform root = transform;
				while (root.parent != null) root = root.parent;
				return !destroyed && !root.gameObject.isAsset;
			}
		}

		/// <summary>
		/// Behaviours below that were enabled get OnDisable or OnEnable; deactivated ones lose their
		/// coroutines.
		/// </summary>
		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			List<MonoBehaviour> below = new List<MonoBehaviour>();
			CollectBehaviours(below);
			bool[] before = below.ConvertAll(b => b.gameObject.activeInHierarchy).ToArray();
			activeSelf = value;
			for (int i = 0; i < below.Count; i++)
			{
				MonoBehaviour behaviour = below[i];
				bool now = behaviour.gameObject.activeInHierarchy;
				if (before[i] && !now)
				{
					Host.StopCoroutines(behaviour);
					if (behaviour.awoken && behaviour.enabled) Host.Send(behaviour, "OnDisable");
				}
				else if (!before[i] && now && behaviour.awoken && behaviour.enabled)
				{
					Host.Send(behaviour, "OnEnable");
				}
			}
		}

		internal void CollectBehaviours(List<MonoBehaviour> into)
		{
			foreach (Component component in components)
			{
				if (component is MonoBehaviour behaviour) into.Add(behaviour);
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.CollectBehaviours(into);
			}
		}

		/// <summary>
		/// Calls the named method, public or not, on each MonoBehaviour of this object that has it.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour behaviour) Host.Send(behaviour, methodName, value);
			}
		}

		/// <summary>
		/// A tag that is not defined gives null here, and an empty array from
		/// FindGameObjectsWithTag, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Host.objects.FindAll(go => go.tag == tag && go.inScene && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		/// <summary>
		/// Looks on this object first, then up through its parents.
		/// </summary>
		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched here too; Unity skips them unless includeInactive is
			// set.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		/// <summary>
		/// Called on a copy made by Instantiate, before its references are pointed at the copies.
		/// </summary>
		internal virtual void Cloned() { }
	}

	public class Behaviour : Component
	{
		private bool isEnabled = true;
		internal bool awoken;
		internal bool started;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (awoken && gameObject.activeInHierarchy && this is MonoBehaviour behaviour)
				{
					Host.Send(behaviour, value ? "OnEnable" : "OnDisable");
				}
			}
		}

		internal override void Cloned()
		{
			awoken = false;
			started = false;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Runs the routine at once up to its first yield; the frame loop resumes it.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			// A behaviour on an inactive object can start a coroutine here; Unity refuses and logs
			// an error.
			Coroutine coroutine = new Coroutine(this, routine);
			Host.coroutines.Add(coroutine);
			Host.Advance(coroutine);
			return coroutine;
		}

		public void StopAllCoroutines()
		{
			Host.StopCoroutines(this);
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal object waitFor;
		internal double resumeAt;
		internal int yieldedInFrame;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return parent == null ? localScale : Scale(parent.lossyScale, localScale); }
		}

		/// <summary>
		/// Setting the parent keeps the world position, rotation and scale.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Vector3 worldScale = lossyScale;
				Attach(value);
				position = worldPosition;
				rotation = worldRotation;
				localScale = value == null ? worldScale : Divide(worldScale, value.lossyScale);
			}
		}

		internal void Attach(Transform newParent)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 inParent = localPosition + localRotation * Scale(localScale, point);
			return parent == null ? inParent : parent.TransformPoint(inParent);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = parent == null ? point : parent.InverseTransformPoint(point);
			return Divide(Quaternion.Inverse(localRotation) * (inParent - localPosition), localScale);
		}

		private static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		private static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}
	}

	public sealed class RectTransform : Transform
	{
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// Maps the screen point into the rect's local space.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera camera, out Vector2 localPoint)
		{
			// The camera is ignored and the result is always true; Unity casts a ray through the
			// camera onto the rect's plane and returns false when it misses.
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}
}
