/*
 * Sets a mission icon's sprite from an inspector list. The first entry whose stat enum name equals
 * the given text supplies the sprite name, and no match leaves the sprite as it is. Awake falls
 * back to this object's own sprite if none is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionIconSelector : MonoBehaviour
{
    [SerializeField]
    private tk2dSprite sprite;

    [System.Serializable]
    public class MissionImages
    {
        public RunnerStats.RunnerStatType stat;

        public string spriteName;
    }

    public List<MissionImages> imageDictionary = new List<MissionImages>();

    void Awake()
    {
        if (sprite == null)
        {
            sprite = GetComponent<tk2dSprite>();
        }
    }

    public void SetIconImage(string statName)
    {
        for (int i = 0; i < imageDictionary.Count; i++)
        {
            if (imageDictionary[i].stat.ToString() == statName)
            {
                sprite.SetSprite(imageDictionary[i].spriteName);
                break;
            }
        }
    }
}
