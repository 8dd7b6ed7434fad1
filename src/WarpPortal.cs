/*
 * Plays the portal's opening Spine animation once when activated, waits each frame until it
 * completes, then switches to the looping animation. The SkeletonAnimation is fetched in Start.
 */
using UnityEngine;
using System.Collections;

public class WarpPortal : MonoBehaviour
{

    private SkeletonAnimation spineAnim;

    void Start()
    {
        spineAnim = GetComponent<SkeletonAnimation>();
    }

    public void ActivateThePortal()
    {
        StartCoroutine(ActivatePortal());
    }

    private IEnumerator ActivatePortal ()
    {
        spineAnim.PlayAnimation("2PortalStart", false, true);

        while (!spineAnim.state.IsComplete())
        {
            yield return null;
        }

        spineAnim.PlayAnimation("2PortalLoop", true, true);

        yield return null;
    }

}
