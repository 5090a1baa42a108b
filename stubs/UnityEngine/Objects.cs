// Plain stand-in for the Unity engine: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>Clones the subtree; fields that point inside it are pointed at the copy's counterparts.</summary>
		public static Object Instantiate(Object original) {
			var copies = new Dictionary<Object, Object>();
			GameObject clone = Clone(original as GameObject ?? ((Component)original).gameObject, copies);
			foreach (var pair in copies.Where(pair => pair.Key is Component && !(pair.Key is Transform))) {
				for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType) {
					// Copies every instance field, private ones included, unlike Unity, which
					// copies only serialized fields.
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						field.SetValue(pair.Value, Counterpart(field.GetValue(pair.Key), copies));
					}
				}
			}
			Engine.Activate(clone);
			return copies[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> copies) {
			// The clone keeps the source's name, unlike Unity, which appends (Clone).
			var clone = new GameObject(source.name) { tag = source.tag, active = source.active };
			copies[source] = clone;
			copies[source.transform] = clone.transform;
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component component in source.components.Skip(1)) {
				copies[component] = clone.Attach((Component)Activator.CreateInstance(component.GetType()));
			}
			foreach (Transform child in source.transform.children) {
				Clone(child.gameObject, copies).transform.Link(clone.transform);
			}
			return clone;
		}

		static object Counterpart(object value, Dictionary<Object, Object> copies) {
			if (value is Object[] array) {
				var copy = (Object[])array.Clone();
				for (int i = 0; i < copy.Length; i++) {
					copy[i] = (Object)Counterpart(copy[i], copies);
				}
				return copy;
			}
			return value is Object item && copies.TryGetValue(item, out Object counterpart) ? counterpart : value;
		}

		/// <summary>The active components of the given type.</summary>
		public static Object[] FindObjectsOfType(Type type) {
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (active == value) {
				return;
			}
			bool wasActive = activeInHierarchy;
			active = value;
			if (wasActive) {
				Engine.Deactivate(this);
			} else {
				Engine.Activate(this);
			}
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!components.Any(required.m_Type0.IsInstanceOfType)) {
					AddComponent(required.m_Type0);
				}
			}
			Component component = Attach((Component)Activator.CreateInstance(type));
			if (activeInHierarchy) {
				Engine.Activate(component);
			}
			return component;
		}

		internal Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T[] GetComponentsInChildren<T>() {
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public void SendMessage(string methodName) {
			Engine.SendAll(this, methodName);
		}

		/// <summary>
		/// Matches the whole name only. Unity also accepts a path with slashes.
		/// </summary>
		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		/// <summary>
		/// Returns nothing, unlike Unity, which returns a Coroutine handle.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.Run(this, routine);
		}

		public void StartCoroutine(string methodName) {
			StartCoroutine((IEnumerator)Engine.Send(this, methodName));
		}
	}

	public enum Space { Self }

	public class Transform : Component {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
			// Keeps world position and rotation but not world scale, unlike Unity, which also
			// adjusts the local scale.
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				Link(value);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		internal void Link(Transform newParent) {
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) {
			return children[index];
		}

		public Transform FindChild(string path) {
			Transform found = this;
			foreach (string name in path.Split('/')) {
				found = found?.children.FirstOrDefault(child => child.gameObject.name == name);
			}
			return found;
		}

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 local = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			return parent == null ? local : parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 local = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.InverseTransformPoint(point)) - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		public Vector3 TransformDirection(Vector3 direction) {
			return rotation * direction;
		}

		public void Translate(float x, float y, float z) {
			position += rotation * new Vector3(x, y, z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) {
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Rotate(Vector3 eulerAngles) {
			Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z, Space.Self);
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute {
		public Type m_Type0;

		/// <summary>
		/// Takes one type only; Unity's attribute also has constructors for two and three types.
		/// </summary>
		public RequireComponent(Type requiredComponent) {
			m_Type0 = requiredComponent;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
}
