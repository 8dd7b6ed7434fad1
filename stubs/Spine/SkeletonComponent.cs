// Stand-in for the Spine 1.x runtime for Unity: the component that owns a skeleton (global namespace, as callers use it).
using UnityEngine;
using Spine;

public class SkeletonComponent : MonoBehaviour
{
	private Skeleton skel;

	/// <summary>Created on first use; a copied component gets its own skeleton over the same data.</summary>
	public Skeleton skeleton
	{
		get
		{
			Initialize();
			return skel;
		}
	}

	public virtual void Initialize()
	{
		if (skel == null || !ReferenceEquals(skel.owner, this))
		{
			NewSkeleton();
		}
	}

	/// <summary>A fresh skeleton (setup colours, bones) over the same data.</summary>
	protected void NewSkeleton()
	{
		skel = new Skeleton(skel != null ? skel.Data : new SkeletonData());
		skel.owner = this;
	}
}
