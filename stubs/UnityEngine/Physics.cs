// Stand-in for Unity's physics (Rigidbody, colliders, Physics queries, layers): bodies keep their state, nothing is simulated or hit
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		[SerializeField] Vector3 _velocity, _angularVelocity;
		public Vector3 velocity { get { return _velocity; } set { _velocity = value; } }
		public Vector3 angularVelocity { get { return _angularVelocity; } set { _angularVelocity = value; } }
	}

	public class Collider : Component { }
	public sealed class CharacterController : Collider { }

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default(RaycastHit);
			return false;
		}
	}

	public struct LayerMask
	{
		static readonly List<string> _layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		// the game's own layers (Player1, Player2...) get the free indexes from 8 in the order they are first asked for
		public static int NameToLayer(string layerName)
		{
			lock (_layers)
			{
				int i = _layers.IndexOf(layerName);
				if (i < 0 && !string.IsNullOrEmpty(layerName) && _layers.Count < 32) { _layers.Add(layerName); i = _layers.Count - 1; }
				return i;
			}
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (var n in layerNames) { int i = NameToLayer(n); if (i >= 0) mask |= 1 << i; }
			return mask;
		}
	}
}
