/*
 * Serializable pairing of a prefab name with an integer count.
 */
using System;
using UnityEngine;

namespace GR.Level
{
    [Serializable]
    public class PrefabStatInfo
    {
        public string prefabName;
        public int count;
    }
}
