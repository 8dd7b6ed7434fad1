/*
 * Declares ToolManager as a singleton reached through Singleton<ToolManager>.instance.
 */
using UnityEngine;

public class ToolManager : Singleton<ToolManager>
{
}
