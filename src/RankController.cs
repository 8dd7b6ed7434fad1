/*
 * Writes a ranking into child tk2dTextMesh objects named Rank1Text, Rank2Text, and so on, using
 * one entry per mesh in ascending rank order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixdalor;

using UnityEngine;


public class RankController : MonoBehaviour 
{
    void Start()
    {
           
    }

    /// <summary>
    /// The body only runs when the returned enumerator is iterated, for example through
    /// StartCoroutine. A null or empty list changes nothing.
    /// </summary>
    public IEnumerator Configure(List<RankObject> userList)
    {
        if(null != userList && userList.Count > 0)
        {
            userList = userList.OrderBy(x => x.Rank).ToList();

            tk2dTextMesh[] textItems = GetComponentsInChildren<tk2dTextMesh>();

            int i = 1;
            foreach(var rank in userList)
            {
                // Entries fill consecutive names, so the lowest rank goes to Rank1Text. The loop
                // stops at the first missing name, and any remaining entries are dropped.
                var text = GetTextMeshByName(textItems, ("Rank" + i + "Text"));
                if(text != null)
                {
                    text.text = rank.ToString();
                    ++i;
                }
                else
                {
                    break;
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Returns the first item whose name matches exactly, or null if none does.
    /// </summary>
    public tk2dTextMesh GetTextMeshByName(tk2dTextMesh[] items, string name)
    {
        tk2dTextMesh res = null;
        foreach(var item in items)
        {
            if(item.name.Equals(name))
            {
                res = item;
                break;
            }
        }
        return res;
    }


    public class RankObject
    {
        public int Rank { get; set; }
        public string Username { get; set; }
        public int Score { get; set; }

        public override string ToString()
        {
            // For example, Rank 2, Username "player" and Score 150 give "#2 - player - 150".
            return "#" + Rank + " - " + Username + " - " + Score;
        }

    }
}
