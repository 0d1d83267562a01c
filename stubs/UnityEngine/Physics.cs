// Stand-in for the game engine's physics, plain: sphere colliders, bodies moved by their velocity each
// frame, ray and sphere queries against sphere colliders. There is no contact solver: a contact is
// delivered by SendMessage("OnCollisionEnter"/"OnCollisionStay", new Collision(other, velocity)).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotation = 112
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		Vector3 force;

		/// <summary>
		/// A continuous force on a body of mass 1, applied at the next physics step.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			this.force = this.force + force;
		}

		internal void Move(float step)
		{
			velocity = (velocity + force * step) * Math.Max(0f, 1f - drag * step);
			force = Vector3.zero;
			transform.position = transform.position + velocity * step;
		}
	}

	public class Collision
	{
		public Collision(GameObject other, Vector3 relativeVelocity)
		{
			gameObject = other;
			this.relativeVelocity = relativeVelocity;
		}

		public GameObject gameObject { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public Collider collider { get { return gameObject.GetComponent<Collider>(); } }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public struct LayerMask
	{
		int mask;

		public static implicit operator LayerMask(int mask)
		{
			return new LayerMask { mask = mask };
		}

		public static implicit operator int(LayerMask layerMask)
		{
			return layerMask.mask;
		}

		/// <summary>
		/// The layer's number in the project's layer names (EngineHost.LayerNames), or -1.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(EngineHost.LayerNames, layerName);
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest sphere collider along the ray within maxDistance; one the ray starts inside is not
		/// hit.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float nearest = maxDistance;
			foreach (SphereCollider sphere in Spheres(~0))
			{
				Vector3 m = origin - sphere.transform.position;
				float b = m.x * d.x + m.y * d.y + m.z * d.z;
				float c = m.x * m.x + m.y * m.y + m.z * m.z - sphere.radius * sphere.radius;
				float discriminant = b * b - c;
				if (c <= 0 || discriminant < 0)
				{
					continue;
				}
				float distance = -b - (float)Math.Sqrt(discriminant);
				if (distance >= 0 && distance <= nearest)
				{
					nearest = distance;
					hitInfo.collider = sphere;
				}
			}
			return hitInfo.collider != null;
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (SphereCollider sphere in Spheres(layerMask))
			{
				if (Vector3.Distance(position, sphere.transform.position) < sphere.radius + radius)
				{
					return true;
				}
			}
			return false;
		}

		static List<SphereCollider> Spheres(int layerMask)
		{
			var spheres = new List<SphereCollider>();
			foreach (GameObject o in EngineHost.objects)
			{
				if (o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
				{
					foreach (Component component in o.components)
					{
						if (component is SphereCollider sphere && !sphere.destroyed)
						{
							spheres.Add(sphere);
						}
					}
				}
			}
			return spheres;
		}
	}
}
