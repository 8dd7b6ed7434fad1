/*
 * Serializable group with a type string, an x/y position and a list of GRObject children that
 * AddChild appends to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GR.Level
{
    [Serializable]
    public class GRGroup
    {
        public string type;
        public float x;
        public float y;
        public List<GRObject> children;

        public GRGroup(string type, float x, float y)
        {
            this.type = type;
            this.x = x;
            this.y = y;

            // The list is created empty here so AddChild works right after construction.
            this.children = new List<GRObject>();
        }

        public void AddChild(GRObject child)
        {
            children.Add(child);
        }
    }
}
