/*
 * Converts an asset path containing "Resources/" into a name for Resources.Load, and the result is
 * cast to the requested type.
 */
using UnityEngine;

public class PrefabInflator : MonoBehaviour
{
    private string resourcesStr = "Resources/";

    private T GetObjectFromResources<T>(string path) where T : class 
    {
        Debug.Log("GetObj ----------------------------------------------------");
        // For example, "Assets/Resources/UI/Button.prefab" becomes "UI/Button". A remainder with
        // no '.' makes Substring throw.
        string str = path.Substring(path.LastIndexOf(resourcesStr) + resourcesStr.Length);
        str = str.Substring(0, str.LastIndexOf('.'));
        return Resources.Load(str) as T;       
    }

    public void Inflate(GameObject instance)
    {
    }
}
