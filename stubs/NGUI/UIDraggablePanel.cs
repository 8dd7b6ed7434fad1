// Stand-in for NGUI (UIDraggablePanel): content that follows drags along its scale axes and glides on after release.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	// Which axes a drag moves, e.g. (0, 1, 0) for a vertical list.
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public float momentumAmount = 35f;
	public bool restrictWithinPanel = true;

	protected Transform mTrans;
	// Offset per frame carried on after release.
	protected Vector3 mMomentum = Vector3.zero;
	protected bool mPressed = false;

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set { mMomentum = value; }
	}

	protected virtual void Awake()
	{
		mTrans = transform;
	}

	public virtual void Press(bool pressed)
	{
		mPressed = pressed;
		if (pressed)
		{
			mMomentum = Vector3.zero;
		}
		else if (restrictWithinPanel)
		{
			ConstrainToBounds(false);
		}
	}

	public virtual void Drag(Vector2 delta)
	{
		Vector3 offset = Vector3.Scale(delta, scale);
		MoveRelative(offset);
		mMomentum = Vector3.Lerp(mMomentum, offset * (momentumAmount * 0.01f), 0.67f);
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		if (mTrans == null)
		{
			mTrans = transform;
		}
		mTrans.localPosition += relative;
	}

	// The stand-in has no clipping panel, so the content is never outside one: nothing moves.
	public virtual bool ConstrainToBounds(bool immediate)
	{
		return false;
	}

	// After release the momentum moves the content and fades, by half about every 0.08 s.
	protected virtual void LateUpdate()
	{
		if (mPressed || mMomentum.sqrMagnitude < 0.0001f)
		{
			return;
		}
		MoveRelative(mMomentum);
		mMomentum *= (float)System.Math.Exp(-9f * Time.deltaTime);
		if (mMomentum.sqrMagnitude < 0.0001f)
		{
			mMomentum = Vector3.zero;
			if (restrictWithinPanel)
			{
				ConstrainToBounds(false);
			}
		}
	}
}
