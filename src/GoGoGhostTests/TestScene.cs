using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace GoGoGhostTests
{
	/// <summary>
	/// Starts each test from an empty engine: no objects, time 0, fresh singletons and a fresh
	/// persistent data folder.
	/// </summary>
	public static class TestScene
	{
		public static void Reset()
		{
			EngineLoop.Reset();
			foreach (Type type in typeof(Singleton<>).Assembly.GetTypes())
			{
				for (Type t = type.BaseType; t != null; t = t.BaseType)
				{
					if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Singleton<>) && !t.ContainsGenericParameters)
					{
						t.GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
					}
				}
			}
			string dir = Path.Combine(Path.GetTempPath(), "gogoghost-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.persistentDataPath = dir;
		}
	}
}
