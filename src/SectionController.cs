using UnityEngine;

/// <summary>
/// Measures a level section from its tagged child renderers so sections can be placed edge to edge.
/// </summary>
public class SectionController : MonoBehaviour
{
    public float width;                 // width of section - don't forget to use CalculateSize() after instantiate
    public float halfWidth;             // For ease of use
    float rightPoint;                   // Max object in the section
    float leftPoint;                    // min object in the section

    /// <summary>
    /// Runs before Start, so a section placed by another script already has a width unless it was
    /// set in the inspector.
    /// </summary>
    void Awake()
    {
        if (width <= 0)
        {
            CalculateSize();
        }
    }

    void Start()
    {
        findRightMostObject();          // Finds right most object in the section
        findLeftMostObject();           // Finds the left most object in the section
        if (width <= 0)
        {
            CalculateSize();
        }
    }

    public void CalculateSize()
    {
        // The bounds start at the section's own position with zero size, so the pivot is always
        // inside the measured width even if no tagged child reaches it.
        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        Renderer[] childRenderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer childRend in childRenderers)
        {
            // Only children tagged Platform, BasePlatform or Air count toward the width; props and
            // background art are ignored.
            if (IsBase(childRend))
                bounds.Encapsulate(childRend.bounds);
        }
        width = bounds.size.x;
        halfWidth = bounds.extents.x;
    }

    private void findLeftMostObject()
    {
        // If no child is tagged, the minimum stays at float.MaxValue.
        float localMin = float.MaxValue;

        foreach (Transform child in transform)
        {
            if (!IsBase(child))
                continue;

            if (child.position.x < localMin)
                localMin = child.position.x;
        }
    }

    private void findRightMostObject()
    {
        float localMax = float.MinValue;

        foreach (Transform child in transform)
        {
            if (!IsBase(child))
                continue;

            //check to make sure the object is rendered
            if (child.renderer)
            {
                // Adds the full renderer width to the child's pivot, so the edge is exact only
                // when the pivot sits on the left edge.
                float distFromCenterRenderer = child.renderer.bounds.size.x + child.position.x;
                if (distFromCenterRenderer > localMax)
                {
                    localMax = distFromCenterRenderer;
                }
            }
            else
                continue;
        }
    }

    public float GetWidth() {
        return this.width;
    }

    public float GetHalfWidth()
    {
        return this.halfWidth;
    }

    private bool IsBase(Component child)
    {
        return child.CompareTag("Platform")
            || child.CompareTag("BasePlatform")
            || child.CompareTag("Air");
    }

    /// <summary>
    /// Encapsulates every child renderer, not just tagged ones, so this left edge and the width it
    /// stores can differ from CalculateSize.
    /// </summary>
    public float GetLeftMostPoint(){
        //Grab section bounds
        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        Renderer[] childRenderers = GetComponentsInChildren<Renderer>();
        foreach(Renderer child in childRenderers)
        {
            bounds.Encapsulate(child.bounds);
        }
        width = bounds.size.x;
        halfWidth = bounds.extents.x;
        // Example: a center of 10 and extents of 4 give a left edge of 6.
        leftPoint = bounds.center.x - bounds.extents.x;
        return leftPoint;
    }

    public float GetRightMostPoint()
    {
        Bounds bounds = new Bounds(transform.position, Vector3.zero);

        // Check position of all objects in section to encapsulate it and calculate the width of the section
        Renderer[] childRenderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer child in childRenderers)
        {
            if (IsBase(child))
            {
                bounds.Encapsulate(child.bounds);
            }
        }
        // Overwrites width and halfWidth with the tagged-only measure, the same as CalculateSize
        // gives.
        width = bounds.size.x;
        halfWidth = bounds.extents.x;

        // Get the point dependent on the section
        rightPoint = bounds.center.x + halfWidth;

        return rightPoint;
    }
}
