// Stand-in for the Spine 1.x runtime (Spine): skeleton, its data, bones and animations keep state only; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string name;
		public float Duration;

		public Animation(string name, float duration)
		{
			this.name = name;
			Duration = duration;
		}
	}

	/// <summary>
	/// The animation list of a skeleton. With no exported data, an animation played by name is
	/// added on first use with DefaultDuration seconds; hosts or tests may add their own first.
	/// </summary>
	public class SkeletonData
	{
		public static float DefaultDuration = 1f;

		public List<Animation> Animations = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			if (string.IsNullOrEmpty(animationName))
			{
				return null;
			}
			foreach (Animation a in Animations)
			{
				if (a.name == animationName)
				{
					return a;
				}
			}
			Animation added = new Animation(animationName, DefaultDuration);
			Animations.Add(added);
			return added;
		}
	}

	public class Bone
	{
		public string Name;
		public float WorldX;
		public float WorldY;

		public Bone(string name)
		{
			Name = name;
		}
	}

	public class Skeleton
	{
		public float R = 1f;
		public float G = 1f;
		public float B = 1f;
		public float A = 1f;
		internal object owner;
		private SkeletonData data;
		private List<Bone> bones = new List<Bone>();

		public Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		public SkeletonData Data { get { return data; } }

		/// <summary>Bones come from no data file: an unknown name gets a bone at the skeleton origin.</summary>
		public Bone FindBone(string boneName)
		{
			if (boneName == null)
			{
				return null;
			}
			foreach (Bone b in bones)
			{
				if (b.Name == boneName)
				{
					return b;
				}
			}
			Bone added = new Bone(boneName);
			bones.Add(added);
			return added;
		}
	}
}
