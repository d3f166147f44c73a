// Stand-in for UnityEngine's physics: box colliders, rigidbodies and joints moved plainly each fixed step, sphere queries, trigger and collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; }
		}
		internal abstract Physics.Shape Place();
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Physics.Shape Place()
		{
			Transform t = transform; Quaternion q = t.rotation;
			return new Physics.Shape { c = t.TransformPoint(center), h = Physics.Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f, x = q * Vector3.right, y = q * Vector3.up, z = q * Vector3.forward };
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		/// <summary>
		/// useGravity is never read in this stub, so free bodies move only by their velocity, with
		/// no gravity, drag or angular velocity, unlike Unity, which adds gravity when useGravity
		/// is set.
		/// </summary>
		public bool isKinematic, useGravity = true;
		internal bool moveSet, turnSet;
		internal Vector3 movePosition, moveFrom, stepVelocity;
		internal Quaternion moveRotation, turnFrom;
		public void MovePosition(Vector3 position) { movePosition = position; moveFrom = transform.position; moveSet = true; }
		public void MoveRotation(Quaternion rot) { moveRotation = rot; turnFrom = transform.rotation; turnSet = true; }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		internal bool seen, separate;
		internal Vector3 offset;
	}
	/// <summary>
	/// HingeJoint adds nothing here, with no axis, spring, motor or limits as in Unity; Simulate
	/// instead drives a body that has connected joints from the averaged velocity of those joints'
	/// rigidbodies.
	/// </summary>
	public class HingeJoint : Joint { }

	/// <summary>
	/// Unlike Unity's Collision, this one carries no contact points or impulse, only the other
	/// collider and the relative velocity.
	/// </summary>
	public class Collision
	{
		internal Collision(Collider other, Vector3 v) { collider = other; relativeVelocity = v; }
		public Vector3 relativeVelocity { get; private set; }
		public Collider collider { get; private set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider.transform; } }
		public GameObject gameObject { get { return transform.gameObject; } }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
	}

	public static class Physics
	{
		// World shape: a box with half sizes h along the unit axes x, y, z.
		internal struct Shape { internal Vector3 c, h, x, y, z; }
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
		{
			return Enabled().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Hits(c.Place(), position, radius)).ToArray();
		}
		public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1) { return OverlapSphere(position, radius, layerMask).Length > 0; }

		public static void Simulate(float dt)
		{
			Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>().Where(b => b != null).ToArray();
			var pose = bodies.ToDictionary(b => b, b => (p: b.transform.position, q: b.transform.rotation));
			foreach (Rigidbody b in bodies)
			{
				// A pending move is dropped when the transform was placed directly after it was asked for.
				if (b.moveSet && b.transform.position != b.moveFrom) b.moveSet = false;
				if (b.turnSet && b.transform.rotation != b.turnFrom) b.turnSet = false;
			}
			var holder = new Dictionary<Rigidbody, Rigidbody>();
			var wheels = new Dictionary<Rigidbody, List<Joint>>();
			foreach (Joint j in Object.FindObjectsOfType<Joint>())
			{
				Rigidbody w = j != null ? j.GetComponent<Rigidbody>() : null, b = w != null ? j.connectedBody : null;
				if (w == null) continue;
				holder[w] = b;
				if (b == null || !pose.ContainsKey(b)) continue;
				if (!wheels.ContainsKey(b)) wheels[b] = new List<Joint>();
				wheels[b].Add(j);
				if (!j.seen)
				{
					j.seen = true;
					j.separate = !j.transform.IsChildOf(b.transform);
					j.offset = b.transform.InverseTransformDirection(j.transform.position - b.transform.position);
				}
			}
			Collider[] cols = Enabled().OrderBy(c => c.attachedRigidbody == null ? 1 : 0).ToArray();
			Rigidbody[] rb = cols.Select(c => c.attachedRigidbody).ToArray();
			Rigidbody[] own = rb.Select(r => r != null && holder.TryGetValue(r, out Rigidbody h) && h != null ? h : r).ToArray();
			Shape[] old = cols.Select(c => c.Place()).ToArray();

			foreach (Rigidbody b in bodies)
				if (!b.isKinematic && !holder.ContainsKey(b) && !wheels.ContainsKey(b)) b.transform.position += b.velocity * dt;
			foreach (var kv in wheels)
			{
				// The body goes along the axis from its centre to its wheels and turns by their sideways speed over that distance.
				Rigidbody b = kv.Key; Transform t = b.transform;
				if (b.isKinematic) continue;
				Vector3 v = Vector3.zero, p = Vector3.zero;
				foreach (Joint j in kv.Value) { v += j.rigidbody.velocity; p += j.transform.position; }
				v /= kv.Value.Count; p = p / kv.Value.Count - t.position;
				v.y = 0f; p.y = 0f;
				float d = p.magnitude, turn = 0f;
				if (d > 1e-4f)
				{
					Vector3 f = p / d;
					turn = Vector3.Dot(v, new Vector3(f.z, 0f, -f.x)) / d;
					v = f * Vector3.Dot(v, f);
				}
				b.velocity = v;
				t.position += v * dt;
				t.rotation = Quaternion.Euler(0f, turn * dt * Mathf.Rad2Deg, 0f) * t.rotation;
			}
			foreach (Rigidbody b in bodies)
			{
				Transform t = b.transform;
				b.stepVelocity = b.velocity;
				if (b.moveSet) { if (b.isKinematic) b.stepVelocity = (b.movePosition - t.position) / dt; t.position = b.movePosition; b.moveSet = false; }
				if (b.turnSet) { t.rotation = b.moveRotation; b.turnSet = false; }
			}
			foreach (var kv in wheels) Carry(kv.Key, kv.Value);

			Shape[] now = cols.Select(c => c.Place()).ToArray();
			var cur = new HashSet<(Collider, Collider)>();
			var news = new List<(int i, int j, string msg)>();
			var stop = new Dictionary<Rigidbody, Vector3>();
			int nd = rb.Count(r => r != null);
			for (int i = 0; i < nd; i++)
				for (int j = i + 1; j < cols.Length; j++)
				{
					Collider a = cols[i], b = cols[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (own[i] == own[j] || (!trigger && !Free(rb[i]) && !Free(rb[j])) || !Touch(now[i], now[j])) continue;
					bool was = touching.Contains((a, b)) || touching.Contains((b, a));
					cur.Add((a, b));
					// Triggers get only enter and exit, and solid contacts only enter and stay, in
					// this stub: no OnTriggerStay or OnCollisionExit is sent, while Unity sends
					// both.
					if (trigger) { if (!was) news.Add((i, j, "OnTriggerEnter")); continue; }
					news.Add((i, j, was ? "OnCollisionStay" : "OnCollisionEnter"));
					// A body whose move made this contact (more than a touch) goes back to where it was.
					if (!Touch(old[i], old[j], 0.01f)) { Block(own[i], pose, stop); Block(own[j], pose, stop); }
				}
			// Unity's solver pushes overlapping bodies apart; here a blocked body is only put back
			// to its pose from the start of the step and loses the part of its velocity along the
			// way it moved.
			foreach (var kv in stop)
			{
				Rigidbody b = kv.Key;
				b.transform.position = pose[b].p; b.transform.rotation = pose[b].q;
				Stop(b, kv.Value);
				if (wheels.TryGetValue(b, out List<Joint> ws)) { foreach (Joint j in ws) Stop(j.rigidbody, kv.Value); Carry(b, ws); }
			}
			foreach (var (i, j, msg) in news)
			{
				if (msg == "OnTriggerEnter") { Tell(cols[i], cols[j], msg, cols[j]); Tell(cols[j], cols[i], msg, cols[i]); continue; }
				Vector3 vi = rb[i] != null ? rb[i].stepVelocity : Vector3.zero, vj = rb[j] != null ? rb[j].stepVelocity : Vector3.zero;
				Tell(cols[i], cols[j], msg, new Collision(cols[j], vj - vi));
				Tell(cols[j], cols[i], msg, new Collision(cols[i], vi - vj));
			}
			foreach (var (a, b) in touching)
				if (!cur.Contains((a, b)) && !cur.Contains((b, a)) && (a.isTrigger || b.isTrigger)) { Tell(a, b, "OnTriggerExit", b); Tell(b, a, "OnTriggerExit", a); }
			touching = cur;
		}

		static IEnumerable<Collider> Enabled() { return Object.FindObjectsOfType<Collider>().Where(Live); }
		static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }
		static bool Free(Rigidbody r) { return r != null && !r.isKinematic; }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }

		static void Carry(Rigidbody b, List<Joint> ws)
		{
			foreach (Joint j in ws) if (j.separate) j.transform.position = b.transform.position + b.transform.TransformDirection(j.offset);
		}
		static void Block(Rigidbody b, Dictionary<Rigidbody, (Vector3 p, Quaternion q)> pose, Dictionary<Rigidbody, Vector3> stop)
		{
			if (b == null || b.isKinematic || !pose.TryGetValue(b, out var was)) return;
			Transform t = b.transform;
			if (t.position != was.p || t.rotation != was.q) stop[b] = (t.position - was.p).normalized;
		}
		static void Stop(Rigidbody r, Vector3 n) { r.velocity -= n * Mathf.Max(0f, Vector3.Dot(r.velocity, n)); }
		static void Tell(Collider self, Collider other, string msg, object arg)
		{
			if (!Live(self) || !Live(other)) return;
			GameObject g = self.gameObject; Rigidbody r = self.attachedRigidbody;
			g.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			if (r != null && r.gameObject != g) r.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}

		static bool Hits(Shape a, Vector3 p, float r)
		{
			Vector3 d = p - a.c;
			Vector3 q = a.c + a.x * Mathf.Clamp(Vector3.Dot(d, a.x), -a.h.x, a.h.x) + a.y * Mathf.Clamp(Vector3.Dot(d, a.y), -a.h.y, a.h.y) + a.z * Mathf.Clamp(Vector3.Dot(d, a.z), -a.h.z, a.h.z);
			return (q - p).sqrMagnitude <= r * r;
		}
		static bool Touch(Shape a, Shape b, float e = 0f)
		{
			Vector3 d = b.c - a.c;
			float s = a.h.magnitude + b.h.magnitude;
			if (d.sqrMagnitude > s * s) return false;
			// Separating axes of two boxes: their faces and the crosses of their edges.
			Vector3[] n = { a.x, a.y, a.z, b.x, b.y, b.z };
			for (int i = 0; i < 15; i++)
			{
				Vector3 m = i < 6 ? n[i] : Vector3.Cross(n[(i - 6) / 3], n[3 + (i - 6) % 3]);
				if (m.sqrMagnitude > 1e-6f && Mathf.Abs(Vector3.Dot(d, m)) > Reach(a, m) + Reach(b, m) - e * m.magnitude) return false;
			}
			return true;
		}
		static float Reach(Shape a, Vector3 m) { return a.h.x * Mathf.Abs(Vector3.Dot(a.x, m)) + a.h.y * Mathf.Abs(Vector3.Dot(a.y, m)) + a.h.z * Mathf.Abs(Vector3.Dot(a.z, m)); }
	}
}
