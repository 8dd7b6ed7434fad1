/*
 * Each time this component is enabled, every non-null listed object is set active or inactive
 * according to setActive, which defaults to true.
 */
using UnityEngine;
using System.Collections.Generic;

public class GobsSetActiveOnEnable : MonoBehaviour 
{    
    [SerializeField]
    private List<GameObject> goblist;
    [SerializeField]
    private bool setActive = true;
	
    void OnEnable() 
    {
        for (int i = 0; i < goblist.Count; i++)
        {
            if (goblist[i] != null)
            {
                goblist[i].SetActive(setActive);
            }
        }
    }
}
