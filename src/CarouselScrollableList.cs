/*
 * Scrolls a list downward on its own and repeats the real items so it never visibly ends.
 * ReloadData measures the visible window from the camera and the object's scale. It then asks the
 * base list for three copies of the items, or enough rows to cover three windows, and
 * _ConfigureInstance maps each virtual row back to a real item by modulo. Update moves the list by
 * speed each frame and jumps back one full set of items once it scrolls past the end.
 */
using System;
using UnityEngine;

public class CarouselScrollableList: ScrollableList
{
    public bool hasInitialized = false;
    private int realListLength;
    private Action<Transform, int> _configure;
    private float windowWidth;
    private float lastUpdatePos;
    public float speed = 1;

    public override void ReloadData(int length)
    {
        // Zero length skips measuring and leaves hasInitialized as it is, so a list that was never
        // loaded stays still in Update.
        if (length == 0) {
            base.ReloadData(0);
            return;
        }
        Vector3 scale = this.transform.lossyScale;
        float cameraExtent = this.camera.orthographicSize;
        if (this.orientation == Orientation.Horizontal) {
            cameraExtent *= this.camera.aspect;
        }

        // Half the camera extent expressed in local units; for example, orthographicSize 1 and
        // lossyScale 0.01 give 100 units each side, so windowWidth is 200.
        scale = new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z) * cameraExtent;

        Vector3 min = this.transform.localPosition - scale;
        Vector3 max = this.transform.localPosition + scale;
        realListLength = length;
        windowWidth = max.x - min.x;
        // With rowSize 50 and windowWidth 200, 10 items (500 > 200) give 30 rows, while 2 items
        // (100 ≤ 200) give ceil(600 / 50) = 12 rows.
        if (length*this.rowSize > windowWidth) {
            listLength = 3*length;
        } else {
            listLength = (int)Mathf.Ceil(3f*windowWidth/this.rowSize);
        }

        base.ReloadData(listLength);

        hasInitialized = true;
    }
    public override void SetconfigureInstance(Action<Transform, int> configure)
    {
        _configure = configure;
        configureInstance = _ConfigureInstance;
    }
    private void _ConfigureInstance(Transform listItem, int index)
    {
        // For example, with 4 real items, row 9 shows item 1.
        int realIndex = index % realListLength;
        _configure(listItem, realIndex);
    }
    protected override void Update() {
        if (!hasInitialized)
            return;
        
        float pos = this.transform.localPosition.y;
        float newPos = pos-Time.deltaTime * speed;

        // Shifting forward by one full set of items shows the same content, because rows repeat
        // every realListLength.
        if (newPos<-realListLength*rowSize - windowWidth) 
        {
            newPos += realListLength*rowSize;
            GotoPosition (newPos);
            lastUpdatePos = newPos;
        } 
            else if (Mathf.Abs (lastUpdatePos - newPos) > rowSize)
        {
            // After moving more than one row since the last jump, the list is repositioned through
            // the base class. Smaller steps only nudge the transform.
            GotoPosition (newPos);
            lastUpdatePos = newPos;
        }
        else 
        {
            // Under a UIRoot with a manual height, the step is rescaled from screen pixels into
            // root units.
            float delta = Time.deltaTime * speed;

            if (this.mRoot != null && !this.mRoot.automatic) {
                delta *= (float)this.mRoot.manualHeight / (float)Screen.height;
            }
            Vector2 offset = Vector2.Scale(new Vector2(0.0f, delta), -scale);
            this.mTrans.localPosition += new Vector3(offset.x,offset.y,0);
        }
    }
}
