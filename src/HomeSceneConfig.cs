using UnityEngine;

/// <summary>
/// This is a data holder for my default configuration settings.
/// </summary>
public class HomeSceneConfig : MonoBehaviour
{
    /// <summary>
    /// Values are set in the Inspector; this class neither reads nor checks them.
    /// </summary>
    public float islandFloatTime;
    public float islandFloatDist;
    public Vector3 balloonButtonsShift;
    public string tapAnimName;
    public float creatureMoveVelocity;
    public float dragVerticalOffset;
    public float clearButtonsDistance;
    public float starAnimationDuration;
    public float starPauseMaximum;
    public float starPauseMinimum;
}
