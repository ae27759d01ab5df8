// Stand-in for the Unity engine: rigidbodies, colliders and collision data (nothing is simulated but Rigidbody2D's velocity).
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public void MovePosition(Vector3 pPosition)
		{
			transform.position = pPosition;
		}

		public void MoveRotation(Quaternion pRotation)
		{
			transform.rotation = pRotation;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }

		internal override void EngineFixedUpdate()
		{
			transform.position += (Vector3)(velocity * Time.fixedDeltaTime);
		}
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
	}

	public class Collision
	{
	}

	// The host fills in the contacts when it sends OnCollisionEnter2D.
	public class Collision2D
	{
		public ContactPoint2D[] contacts { get; set; }
	}

	public struct ContactPoint2D
	{
		public Vector2 normal { get; set; }
	}
}
