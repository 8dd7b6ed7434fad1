// Stand-in for the Unity engine (UnityEngine): Ray and RaycastHit, the values a raycast takes and gives.
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 mOrigin;
		Vector3 mDirection;

		public Ray(Vector3 origin, Vector3 direction)
		{
			mOrigin = origin;
			mDirection = direction.normalized;
		}

		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return mOrigin + mDirection * distance;
		}

		public override string ToString()
		{
			return string.Format("Origin: {0}, Dir: {1}", mOrigin, mDirection);
		}
	}

	// Filled by whoever casts (Physics.Raycast).
	public struct RaycastHit
	{
		Transform mTransform;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }

		// The hit collider's transform unless set otherwise.
		public Transform transform
		{
			get { return mTransform != null ? mTransform : collider != null ? collider.transform : null; }
			set { mTransform = value; }
		}
	}
}
