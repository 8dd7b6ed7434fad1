/*
 * Stores one level section's platforms, items, coin groups and per-prefab counts, and hands them
 * out piece by piece through three cursors that each remember where the last read stopped. Each
 * getter resumes from its cursor, reads forward until a column or x-position limit is passed, and
 * leaves the cursor on the first unreturned element. GetItemsUntilPosition stops at the first item
 * beyond the limit, so OrderItems should run after items are added. ResetSection rewinds all three
 * cursors so the section can be replayed.
 */
namespace GR.Level
{
    using System.Collections.Generic;
    using UnityEngine;

    [System.Serializable]
    public class GRSection
    {
        public string id;
        public string theme;
        /// <summary>
        /// Index of the next platform GetPlatforms will return; equal to the platform count once
        /// all have been handed out.
        /// </summary>
        public int pointerToPlatform;
        public int pointerToGroup;
        public int pointerToItem;
        public float width;
        public float halfWidth;

        [SerializeField] private List<PrefabStatInfo> _prefabStats;
        [SerializeField] private List<GRObject> _platforms;
        [SerializeField] private List<GRObject> _items;
        [SerializeField] private List<GRGroup> _coinGroups;

        #region Constructor
        public GRSection(string id, string theme)
        {
            this.id = id;
            this.theme = theme;

            _prefabStats = new List<PrefabStatInfo>();
            _platforms = new List<GRObject>();
            _items = new List<GRObject>();
            _coinGroups = new List<GRGroup>();

            pointerToPlatform = 0;
            pointerToGroup = 0;
            pointerToItem = 0;
            width = 0;
            halfWidth = 0;
        }
        #endregion

        #region Get/Set
        public List<PrefabStatInfo> GetPrefabStats()
        {
            return _prefabStats;
        }
        #endregion

        #region Add
        /// <summary>
        /// Linear search by name that bumps every matching entry, or adds a new entry with count 1
        /// if none matched.
        /// </summary>
        public void CountPrefab(string prefabName)
        {
            bool hasDone = false;

            for (int i = 0; i < _prefabStats.Count; i++)
            {
                if (_prefabStats[i].prefabName == prefabName)
                {
                    _prefabStats[i].count++;
                    hasDone = true;
                }
            }
            if (hasDone == false)
            {
                PrefabStatInfo info = new PrefabStatInfo();
                info.prefabName = prefabName;
                info.count = 1;
                _prefabStats.Add(info);
            }
        }
        public void AddPlatform(GRObject platform)
        {
            _platforms.Add(platform);
        }

        /// <summary>
        /// Returns platforms from the cursor until size distinct-x columns are taken, treating
        /// consecutive platforms with equal x as one column. With size 2 and x values 0,0,3,3,6, it
        /// returns four platforms and leaves the cursor on the one at 6. With size 0 it returns
        /// nothing.
        /// </summary>
        public GRObject[] GetPlatforms(int size)
        {
            List<GRObject> platforms = new List<GRObject>();
            int columnCount = 1;
            float lastPlatformXPosition = 0;

            int index;
            for (index = pointerToPlatform; index < _platforms.Count; index++)
            {
                // The first platform read is always column 1, so only a change of x from the
                // previous platform opens a new column.
                if (index > pointerToPlatform && _platforms[index].x != lastPlatformXPosition)
                {
                    columnCount++;
                }
                if (columnCount > size)
                {
                    break;
                }

                platforms.Add(_platforms[index]);
                lastPlatformXPosition = _platforms[index].x;
            }
            pointerToPlatform = index;

            return (platforms.ToArray());
        }

        public void AddItem(GRObject item)
        {
            _items.Add(item);
        }

        public void OrderItems()
        {
            _items.Sort((GRObject objA, GRObject objB) => { return objA.x.CompareTo(objB.x); });
        }

        /// <summary>
        /// Inclusive limit: items with x equal to lastPosition are returned. The cursor stops on
        /// the first item past the limit.
        /// </summary>
        public List<GRObject> GetItemsUntilPosition(float lastPosition)
        {
            List<GRObject> items = new List<GRObject>();

            int index = 0;
            for (index = pointerToItem; index < _items.Count; index++)
            {
                if (_items[index].x > lastPosition)
                {
                    break;
                }
                items.Add(_items[index]);
            }
            pointerToItem = index;

            return items;
        }

        public void SetCoinGroups(List<GRGroup> coinGroups)
        {
            // Keeps the caller's list reference, so later changes to that list show up here.
            _coinGroups = coinGroups;
        }

        public List<GRGroup> GetAllCoinGroupsBeforePosition(float startLimitPosition)
        {
            List<GRGroup> coinGroups = new List<GRGroup>();

            int index = 0;
            for (index = pointerToGroup; index < _coinGroups.Count; index++)
            {
                if (_coinGroups[index].x > startLimitPosition)
                {
                    break;
                }
                coinGroups.Add(_coinGroups[index]);
            }

            // When nothing matched, index already equals the cursor, so skipping the update leaves
            // it unchanged.
            if (coinGroups.Count > 0)
            {
                pointerToGroup = index;
            }

            return coinGroups;
        }
        #endregion

        public void CalculateSize()
        {
            width = 0;
            if (_platforms.Count > 1)
            {
                GRObject firstPlatform = _platforms[0];
                GRObject lastPlatform = _platforms[_platforms.Count - 1];

                float distance = lastPlatform.x - firstPlatform.x;
                // Span from the first to the last platform in list order, plus one platform width;
                // for x values 0 and 20 the width is 20 plus PLATFORM_WIDTH. With no platforms,
                // width stays 0.
                width = distance + LevelGenerator.PLATFORM_WIDTH;
            }
            else if (_platforms.Count == 1)
            {
                width = LevelGenerator.PLATFORM_WIDTH;
            }
            halfWidth = width / 2.0f;
        }
        
        public void SetPointer(int previousPointer, int size)
        {
            // Moves the platform cursor back by previousPointer times size; a cursor of 10 with 2
            // and 3 becomes 4.
            pointerToPlatform -= (previousPointer * size);
        }

        public bool HasMorePlatforms()
        {
            return (pointerToPlatform < _platforms.Count);
        }

        /// <summary>
        /// Only the cursors are cleared; the stored lists, prefab counts and computed width stay as
        /// they are.
        /// </summary>
        public void ResetSection()
        {
            pointerToPlatform = 0;
            pointerToGroup = 0;
            pointerToItem = 0;
        }
    }
}
