/*
 * Rows are copies of rowPrefab laid out along Axis by SetListLength and filled by ReloadData
 * through the callback set with SetconfigureInstance, which must come first or the rows stay
 * unfilled. GotoRow and GotoPosition move the content along that axis, and ConstrainToBounds keeps
 * it between the first and last row's centring positions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A draggable list of listLength rows along its orientation, each a copy of rowPrefab filled by
/// configureInstance with its index; row i sits at (i + 0.5) * rowSize, so the content at
/// -(i + 0.5) * rowSize centres it.
/// </summary>
public class ScrollableList : UIDraggablePanel
{
	public enum Orientation { Horizontal, Vertical }

	public Orientation orientation = Orientation.Vertical;
	public float rowSize = 100;
	public int listLength;
	public Transform rowPrefab;
	protected Action<Transform, int> configureInstance;
	protected UIRoot mRoot;
	private List<Transform> rows = new List<Transform>();

	private Vector3 Axis
	{
		get { return orientation == Orientation.Horizontal ? Vector3.right : Vector3.up; }
	}

	protected virtual void Start()
	{
		mRoot = GetComponentInParent<UIRoot>();
	}

	// Subclasses move the content themselves.
	protected virtual void Update()
	{
	}

	public virtual void SetconfigureInstance(Action<Transform, int> configure)
	{
		configureInstance = configure;
	}

	public virtual void SetListLength(int length)
	{
		listLength = length;
		// With no rowPrefab nothing is added, so rows can stay fewer than listLength; with rowSize
		// 100 the third row goes to 250.
		while(rowPrefab != null && rows.Count < length)
		{
			Transform row = Instantiate(rowPrefab) as Transform;
			row.parent = transform;
			row.localPosition = Axis * ((rows.Count + 0.5f) * rowSize);
			rows.Add(row);
		}
		// Shrinking removes rows from the end, so the remaining rows keep their places.
		while(rows.Count > length)
		{
			Destroy(rows[rows.Count - 1].gameObject);
			rows.RemoveAt(rows.Count - 1);
		}
	}

	public virtual void ReloadData(int length)
	{
		SetListLength(length);
		for(int i = 0; i < rows.Count && configureInstance != null; i++)
		{
			configureInstance(rows[i], i);
		}
	}

	public virtual void GotoRow(int row)
	{
		GotoPosition(-(row + 0.5f) * rowSize);
	}

	public void GotoPosition(float position)
	{
		mMomentum = Vector3.zero;
		Vector3 pos = transform.localPosition;
		// Only the axis component changes; zeroing momentum first stops an ongoing drag from
		// carrying the content on.
		transform.localPosition = pos + Axis * (position - Vector3.Dot(pos, Axis));
	}

	public override bool ConstrainToBounds(bool immediate)
	{
		Vector3 pos = transform.localPosition;
		float at = Vector3.Dot(pos, Axis);
		// For 3 rows of 100 the allowed range is -250 to -50.
		float within = Mathf.Clamp(at, -(listLength - 0.5f) * rowSize, -0.5f * rowSize);
		// With no rows the range is meaningless, so nothing moves.
		if(listLength <= 0 || within == at)
		{
			return false;
		}
		
		pos += Axis * (within - at);
		if(immediate)
		{
			transform.localPosition = pos;
		}
		else
		{
			SpringPosition.Begin(gameObject, pos, 13f);
		}
		return true;
	}
}
