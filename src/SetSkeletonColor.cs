using UnityEngine;

// Color setting tool for skeletons - tints all skeletons below the given object once
public class SetSkeletonColor : MonoBehaviour 
{
    [SerializeField] private GameObject skeleton;
    [SerializeField] private Color skelColor = Color.white;
    [SerializeField] private bool debug;

    private bool animStateChanged;
	
	void OnEnable()
    {
        animStateChanged = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (!animStateChanged)
        {
            // The target is activated first so GetComponentsInChildren also finds skeletons under
            // it.
            skeleton.SetActive(true);
            SkeletonComponent[] subSkels = skeleton.GetComponentsInChildren<SkeletonComponent>();

            for (int index = 0; index < subSkels.Length; ++index)
            {
                //Actual color set
                subSkels[index].skeleton.R = skelColor.r;
                // Each channel takes the color's 0 to 1 value, and alpha is copied as well.
                subSkels[index].skeleton.G = skelColor.g;
                subSkels[index].skeleton.B = skelColor.b;
                subSkels[index].skeleton.A = skelColor.a;

                //Re-enable to refresh
                skeleton.SetActive(false);
                skeleton.SetActive(true);
                animStateChanged = true;
            }
        }
    }
}
