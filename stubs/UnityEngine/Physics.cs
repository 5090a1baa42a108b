// Plain stand-in for the Unity engine: physics on axis-aligned boxes, and particle systems.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public abstract class Collider : Component {
		public bool isTrigger;

		internal abstract Vector3 Min { get; }
		internal abstract Vector3 Max { get; }

		internal bool Contains(Vector3 point) {
			return point.x >= Min.x && point.x <= Max.x && point.y >= Min.y && point.y <= Max.y && point.z >= Min.z && point.z <= Max.z;
		}

		internal bool Overlaps(Collider other) {
			return Min.x <= other.Max.x && Max.x >= other.Min.x && Min.y <= other.Max.y && Max.y >= other.Min.y && Min.z <= other.Max.z && Max.z >= other.Min.z;
		}
	}

	/// <summary>A box along the world axes, around the object's position plus center.</summary>
	public class BoxCollider : Collider {
		public Vector3 center;
		/// <summary>
		/// Size is used as given, while Unity multiplies it by the transform's scale.
		/// </summary>
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 Min { get { return transform.position + center - size / 2; } }
		internal override Vector3 Max { get { return transform.position + center + size / 2; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics {
		internal static List<Collider> Colliders() {
			return Object.FindObjectsOfType(typeof(Collider)).Cast<Collider>().ToList();
		}

		/// <summary>The nearest active collider that the ray enters within maxDistance; boxes holding the origin are skipped.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			foreach (Collider collider in Colliders().Where(c => !c.Contains(origin))) {
				float near = 0, far = maxDistance;
				if (Slab(origin.x, d.x, collider.Min.x, collider.Max.x, ref near, ref far)
					&& Slab(origin.y, d.y, collider.Min.y, collider.Max.y, ref near, ref far)
					&& Slab(origin.z, d.z, collider.Min.z, collider.Max.z, ref near, ref far)
					&& (hitInfo.collider == null || near < hitInfo.distance)) {
					hitInfo = new RaycastHit { point = origin + d * near, distance = near, collider = collider };
				}
			}
			return hitInfo.collider != null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) {
			return Raycast(origin, direction, out RaycastHit hit, maxDistance);
		}

		public static bool Linecast(Vector3 start, Vector3 end) {
			return Raycast(start, end - start, (end - start).magnitude);
		}

		static bool Slab(float origin, float direction, float min, float max, ref float near, ref float far) {
			if (Mathf.Abs(direction) < 1e-6f) {
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / direction, t2 = (max - origin) / direction;
			near = System.Math.Max(near, System.Math.Min(t1, t2));
			far = System.Math.Min(far, System.Math.Max(t1, t2));
			return near <= far;
		}
	}

	/// <summary>Emits nothing visible; while emitting, the first collider ahead gets OnParticleCollision each frame.</summary>
	public class ParticleSystem : Component {
		public bool enableEmission;

		public void Emit(int count) { }
		public void Clear() { }
	}
}
