/*
 * Lays out the object's children in a row or column so that their MeshRenderer bounds sit
 * `spacing` world units apart. Update runs UpdateLayout on the first frame and after each
 * SetNeedsUpdateLayout call, or on every frame when continuous is set. UpdateLayout measures each
 * rendered child, sorts the children by their current bounds centre, then places them one after
 * another from a start offset set by AlignFactor. It changes only x for a row or only y for a
 * column.
 */
using UnityEngine;

public class AlignChildren : MonoBehaviour
{
	public enum Orientation
	{
		Horizontal,
		Vertical,
	}
	public enum Alignment
	{
		Center,
		Left,
		Right,
	}
	public Orientation orientation = Orientation.Horizontal;
	public Alignment alignment = Alignment.Center;
	public float spacing = 16f;	// world units
	public bool continuous = false;
	
	/// <summary>
	/// Pairs a child with the world-space bounds measured at the start of the pass; positions are
	/// computed from these stored bounds.
	/// </summary>
	private class Child
	{
		public Transform transform = null;
		public Bounds bounds = new Bounds();
		
		public Child(Transform _transform, Bounds _bounds)
		{
			transform = _transform;
			bounds = _bounds;
		}
	}
	
	/// <summary>
	/// Starts true so the first Update lays out once without a SetNeedsUpdateLayout call.
	/// </summary>
	private bool needsUpdateLayout = true;
	
	/// <summary>
	/// Share of the total size to shift the start by: Center starts at minus half the size, Left
	/// starts at the parent and grows toward positive x or y, and Right ends at the parent.
	/// </summary>
	private float AlignFactor {
		get {
			if(alignment == Alignment.Center)
			{
				return -0.5f;
			}
			else if (alignment == Alignment.Left)
			{
				return 0f;
			}
			else
			{
				return -1f;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (this.needsUpdateLayout || this.continuous)
		{
			UpdateLayout();
			this.needsUpdateLayout = false;
		}
	}
	
	public void SetNeedsUpdateLayout()
	{
		needsUpdateLayout = true;
	}
	
	void UpdateLayout()
	{
		Transform cachedTransform = this.transform;
		Vector3 center = cachedTransform.position;
		int childCount = cachedTransform.childCount;
		 
		if (childCount <= 0)
		{
			return;
		}
				
		Child[] children = new Child[childCount];
		// Starts as the gaps between the children, e.g. 3 children with spacing 16 give 32; each
		// rendered child then adds its size.
		float sizeX = spacing * (childCount - 1);
		float sizeY = spacing * (childCount - 1);
			
		for( int i=0; i<childCount; i++ )
		{
			Transform child = cachedTransform.GetChild(i);
			GameObject childGO = child.gameObject;
			MeshRenderer childRenderer = childGO.renderer as MeshRenderer;
			
			if (childRenderer)
			{
				Bounds childBounds = childRenderer.bounds;
				children[i] = new Child( child, childBounds );
				sizeX += childBounds.size.x;
				sizeY += childBounds.size.y;
			}
			else
			{
				// A child without a MeshRenderer takes no place, and no gap, in the layout.
				sizeX -= spacing;
				sizeY -= spacing;
			}
		}
		// Drops the null slots left by unrendered children.
		children = System.Array.FindAll(children, delegate(Child c) { return c != null; });
		
		if (orientation == Orientation.Horizontal)
		{
			// The float difference is truncated to int, so centres less than one unit apart
			// compare as equal.
			System.Array.Sort(children, 
				delegate(Child a, Child b) {
					return (int)(a.bounds.center.x - b.bounds.center.x);
				}
			);
			
			// Center example, spacing 16, widths 10 and 20: sizeX is 46 and start is -23; the
			// first centre goes to -18, start moves to 3, and the second centre goes to 13, so the
			// row spans -23 to 23.
			float start = sizeX * AlignFactor;
		
			for( int i=0; i<children.Length; i++ )
			{
				Child child				= children[i];
				Vector3 localPosition	= child.transform.localPosition;
				Vector3 localDisplace	= child.bounds.center - center;
				Vector3 extents			= child.bounds.extents;
				
				// The bracket removes the offset between the child's pivot and its bounds centre,
				// so the bounds centre lands at start plus the half-width.
				localPosition.x		= start + extents.x + (localPosition.x - localDisplace.x);
				child.transform.localPosition = localPosition;
				
				start += 2f * extents.x + spacing;
			}
		}
		else
		{
			System.Array.Sort(children, 
				delegate(Child a, Child b) {
					return (int)(a.bounds.center.y - b.bounds.center.y);
				}
			);
			
			float start = sizeY * AlignFactor;
			
			for( int i=0; i<children.Length; i++ )
			{
				Child child				= children[i];
				Vector3 localPosition	= child.transform.localPosition;
				Vector3 localDisplace	= child.bounds.center - center;
				Vector3 extents			= child.bounds.extents;
				
				localPosition.y		= start + extents.y + (localPosition.y - localDisplace.y);
				child.transform.localPosition = localPosition;
				
				start += 2f * extents.y + spacing;
			}
		}
	}
}
