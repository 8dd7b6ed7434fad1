/*
 * Asset holding a version string, GR sections, and normal and fever level lists. Each level lists
 * thresholds, and each threshold names section ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelDataAsset : ScriptableObject
{
    public string levelAssetVer;

    public List<GR.Level.GRSection> sectionList;

    public List<LevelInfo> levelList;

    public List<LevelInfo> feverLevelList;

    [Serializable]
    public class LevelInfo
    {
        public int levelId;

        public List<ThresholdInfo> thresholdList;
    }

    [Serializable]
    public class ThresholdInfo
    {
        public int thresholdId;

        public List<string> sectionIdList;
    }
}
