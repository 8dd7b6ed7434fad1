/*
 * The static constructor runs NDKPlugin.EnsureInstantiated before the class is first used.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace Ixdalor 
{
	public class Textdata
    {
        static Textdata()
        {
            NDKPlugin.EnsureInstantiated();
        }
    }
}
