/*
 * Lays out the added cells in a single row or column under this transform at fixed spacing, and
 * sizes the scrollable area to fit them. AddCell and SetNeedsUpdateLayout only raise a flag, and
 * the layout runs in the next Update, so several additions in one frame cost a single pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScrollableTable : MonoBehaviour 
{
	public enum Orientation {Horizontal, Vertical};
	
	public tk2dUIScrollableArea scrollableArea;
	public Orientation orientation;
	/// <summary>
	/// Distance between cell origins; only the component along the chosen orientation is used.
	/// </summary>
	public Vector2 cellSize = new Vector2(100, 100);
	public Vector2 cellOrigin = new Vector2(0, 0);
	private List<GameObject> cells = new List<GameObject>();
	private bool needsUpdateLayout = true;

	void Update() {
		if (needsUpdateLayout) {
			UpdateLayout();
			needsUpdateLayout = false;
		}
	}	
	
	public void SetNeedsUpdateLayout() {
		needsUpdateLayout = true;
	}
	
	void UpdateLayout() {
		// Each cell sits one cell size further along, e.g. origin (0,0) and size 100 put the third
		// cell at 200.
		Vector3 cellPosition = (Vector3) cellOrigin;
		
		if (orientation == Orientation.Horizontal) {
			for (int i = 0; i < cells.Count; ++i) {
				Transform cell = cells[i].transform;
				
				cell.parent = transform;
				cell.localPosition = cellPosition;
				
				cellPosition.x += cellSize.x;
			}
			
			if (scrollableArea) {
				// sets the content length to all the cells added in a horizontal fashion
				scrollableArea.ContentLength = cellSize.x * cells.Count;
			}
		}
		else {
			for (int i = 0; i < cells.Count; ++i) {
				Transform cell = cells[i].transform;
				
				cell.parent = transform;
				cell.localPosition = cellPosition;
				
				// Vertical cells stack toward positive local y.
				cellPosition.y += cellSize.y;
			}
			
			if (scrollableArea) {
				// sets the content length to all the cells added in a Vertical fashion
				scrollableArea.ContentLength = cellSize.y * cells.Count;
			}
		}
	}
	
	public void AddCell(GameObject cell) {
		// Parented at once so the cell follows the table before the deferred layout gives it a
		// position.
		cell.transform.parent = transform;
		cells.Add(cell);
		needsUpdateLayout = true;
	}
}
