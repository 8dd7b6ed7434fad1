/*
 * Unity component that holds a reference to a level data asset.
 */
using UnityEngine;

public class LevelAttributes : MonoBehaviour
{
    [SerializeField]
    public LevelDataAsset levelData;
}
