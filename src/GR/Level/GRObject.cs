/*
 * Serializable record of one level object: position, type, width, id and a ghost coin type string.
 */
using System;
using UnityEngine;

namespace GR.Level
{
    [Serializable]
    public class GRObject
    {
	    public float x;
	    public float y;
        public string type;
        public float width;
		public string id;
		public string ghostCoinType;

        public GRObject()
        {
            
        }
    }
}
