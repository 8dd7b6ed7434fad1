/*
 * Scrolls a list downward on its own at a settable speed and repeats the real items so it seems
 * endless. ReloadData sizes the virtual list from the camera window, and _ConfigureInstance maps
 * each row to a real item by modulo. Update moves the list each frame. When the list scrolls past
 * the end, it shifts back one full set of items, first resetting to one row above the top if it
 * has drifted past wrapThreshold from there. Start must run for restartPos and wrapThreshold to be
 * set.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class InfiniteCarouselScrollingList: ScrollableList
{
    private float restartPos;
    private float wrapThreshold;
    public bool hasInitialized = false;
    private int realListLength;
    private Action<Transform, int> _configure;
    private float windowWidth;
    private float lastUpdatePos;
    public int layer = 2;
    public float startPos = 200;
    private float speed = 0.2f;

    public void SetSpeed(float spd)
    {
        Debug.Log ("Setting speed to "+spd);
        speed = spd;
    }

    protected override void Start() {
        base.Start();
        // Both values use listLength as it stands at Start, so a later ReloadData does not change
        // them.
        restartPos = -1f*this.rowSize;
        wrapThreshold = (listLength-2) * rowSize;
    }

    public override void ReloadData(int length)
    {
        if (length == 0) {
            base.ReloadData(0);
            return;
        }
        Vector3 scale = this.transform.lossyScale;
        float cameraExtent = this.camera.orthographicSize;
        if (this.orientation == Orientation.Horizontal) {
            cameraExtent *= this.camera.aspect;
        }

        scale = new Vector3(1f / scale.x, 1f / scale.y, 1f / scale.z) * cameraExtent;

        Vector3 min = this.transform.localPosition - scale;
        Vector3 max = this.transform.localPosition + scale;
        realListLength = length;
        windowWidth = max.x - min.x;
        // With rowSize 50 and windowWidth 200, 10 items give 30 rows and 2 items give ceil(600 /
        // 50) = 12 rows.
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

        if (newPos<-realListLength*rowSize - windowWidth) 
        {
            // go back to the top!!!
            if (Mathf.Abs (newPos-restartPos )>=wrapThreshold)
                newPos = restartPos;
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
