/*
 * Keeps one row snapped to a fixed point. targetIndex is clamped to the range from offset to
 * listLength−1−offset, and ConstrainToBounds places the list at −(targetIndex +
 * traslation)·rowSize, either at once or with a SpringPosition. Releasing a press turns the drag
 * position and momentum into a new target row. SmoothGotoRow tweens with HOTween and disables any
 * spring. GetPage reads the row back from the position, and ReadyCenterPosition reports once each
 * time the centered page changes.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class CenteredScrollableList: ScrollableList
{
    private int _targetIndex;
    private int targetIndex {
        get {
            return _targetIndex;
        }
        set {
            // For example, listLength 10 and offset 2 allow rows 2 through 7; offset is capped at
            // listLength / 2.
            _targetIndex = Mathf.Clamp(value, 0 + CalculateOffset(), this.listLength-1 - CalculateOffset());
        }
    }
    private int selectedIndex;
    public float traslation = 0.5f;
    public int momentumMultiplier = 10;
    public int offset;
    private Tweener tweener;

    protected override void Start() {
        // Reassigning the field reapplies the clamp against the current list length before
        // snapping.
        targetIndex = _targetIndex;
        this.ConstrainToBounds(true);
    }

    private int CalculateOffset() {
        return Mathf.Min(offset, listLength/2);
    }

    public override void GotoRow(int row) {
        base.GotoRow(row);
        this.targetIndex = row;
        this.ConstrainToBounds(true);
    }

    public override void ReloadData(int listLength) {
        base.ReloadData(listLength);
        targetIndex = _targetIndex;
        this.ConstrainToBounds(true);
    }

    public override void SetListLength(int length) {
        base.SetListLength(length);
        targetIndex = _targetIndex;
        this.ConstrainToBounds(true);
    }

    public override void Press(bool isPressed)
    {
        base.Press(isPressed);
        // Scrolled distance in list units, less the traslation fraction of a row.
        float startPos = -this.transform.localPosition.y - rowSize*traslation;
        if (!isPressed) {
            // Any momentum above 8 is replaced by ±momentumMultiplier, which limits how many rows
            // a fling can skip.
            if (Mathf.Abs (this.mMomentum.y) > 8) {
                this.mMomentum.y = Mathf.Sign(this.mMomentum.y) * momentumMultiplier;
            }
            // For example, rowSize 100, traslation 0.5 and y −320 give startPos 270; with no
            // momentum that rounds to row 3, and with momentum 10 it gives (270 − 100) / 100 =
            // 1.7, which rounds to row 2.
            this.targetIndex = Mathf.RoundToInt((startPos - mMomentum.y*10)/rowSize); 
            // The setter still applies the offset clamp after this wider 0..listLength−1 clamp.
            this.targetIndex = Mathf.Clamp(targetIndex,0,this.listLength-1);
            this.currentMomentum.Normalize();
        }
    }

    public void SmoothGotoRow(int row) {
        SmoothGotoPosition(-row*rowSize - rowSize/2);
    }

    public void SmoothGotoPosition(float y) {
        if (this.tweener != null) {
            // Any running tween is stopped first so two tweens never drive the position at once;
            // each move lasts one second.
            this.tweener.Kill();
        }
        this.tweener = HOTween.To(this.transform, 1,
            "localPosition", new Vector3(this.transform.localPosition.x, y, this.transform.localPosition.z));
        this.mMomentum = Vector2.zero;

        // kill other movement.
        SpringPosition springPosition = GetComponent<SpringPosition>();
        if (springPosition != null) {
            springPosition.enabled = false;
        }
    }

    public override bool ConstrainToBounds(bool immediate)
    {
        Vector3 pos = this.transform.localPosition;
        // For example, targetIndex 3, traslation 0.5 and rowSize 100 put y at −350. The method
        // reports true in every case.
        pos.y = -1f*(targetIndex + traslation)*rowSize;
        if (immediate) {
            this.transform.localPosition = pos;
        } else {
            // Spring strength 15; ignoreTimeScale lets the snap animate even when the time scale
            // is zero.
            SpringPosition sp = SpringPosition.Begin(this.gameObject, pos, 15f);
            sp.ignoreTimeScale = true;
        }
        return true;
    }

    public void SetPage(int index) {
        targetIndex = index;

        // Uses a fixed half-row and sets the transform directly, without going through
        // ConstrainToBounds.
        float startPos = -1f*(targetIndex + 0.5f)*rowSize;
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, startPos, this.transform.localPosition.z);
    }

    public int GetPage() {
        // Reverses ConstrainToBounds: y −350 with rowSize 100 and traslation 0.5 gives 3.5 − 0.5 =
        // 3.
        return Mathf.RoundToInt(-1f* ( this.transform.localPosition.y/rowSize + traslation));
    }

    public bool ReadyCenterPosition() {
        int page = GetPage();
        // True only on a change to a page inside the list. selectedIndex starts at 0, so landing
        // on page 0 first reports false.
        if (selectedIndex != page && page >= 0 && page <= listLength - 1) {
            selectedIndex = GetPage();
            return true;
        } else {
            return false;
        }
    }
}
