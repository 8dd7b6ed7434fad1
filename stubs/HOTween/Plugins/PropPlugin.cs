// Stand-in for HOTween (Holoville.HOTween.Plugins): reads and writes one named field or property of a target and interpolates its value.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	internal class PropPlugin
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private object target;
		private FieldInfo field;
		private PropertyInfo property;
		private MethodInfo setter;
		private object startValue;
		private object endValue;

		/// <summary>Finds the member by exact name, then ignoring case, on the target's type and its bases; null (with a warning) if none.</summary>
		internal static PropPlugin Find(object target, string name, object endValue)
		{
			PropPlugin p = new PropPlugin();
			p.target = target;
			if (target == null || !p.Resolve(name))
			{
				Debug.LogWarning("HOTween: " + (target == null ? "null target" : target.GetType().Name) + " has no field or property " + name);
				return null;
			}
			Type type = p.field != null ? p.field.FieldType : p.property != null ? p.property.PropertyType : p.setter.GetParameters()[0].ParameterType;
			if (endValue != null && endValue.GetType() != type && endValue is IConvertible && type.IsPrimitive)
			{
				endValue = Convert.ChangeType(endValue, type, CultureInfo.InvariantCulture);
			}
			p.endValue = endValue;
			return p;
		}

		private bool Resolve(string name)
		{
			for (int pass = 0; pass < 2 && field == null && property == null && setter == null; pass++)
			{
				BindingFlags flags = pass == 0 ? Flags : Flags | BindingFlags.IgnoreCase;
				for (Type t = target.GetType(); t != null && field == null && property == null && setter == null; t = t.BaseType)
				{
					field = t.GetField(name, flags);
					property = field == null ? t.GetProperty(name, flags) : null;
					if (field == null && property == null)
					{
						foreach (MethodInfo m in t.GetMethods(flags))
						{
							if (string.Equals(m.Name, name, pass == 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == 1)
							{
								setter = m;
							}
						}
					}
				}
			}
			return field != null || (property != null && property.CanWrite) || setter != null;
		}

		/// <summary>A setter-only method has no readable value, so it runs from the end value.</summary>
		internal void Startup()
		{
			startValue = field != null ? field.GetValue(target) : property != null && property.CanRead ? property.GetValue(target, null) : endValue;
		}

		internal void Apply(float t)
		{
			object v = Lerp(startValue, endValue, t);
			if (field != null)
			{
				field.SetValue(target, v);
			}
			else if (property != null)
			{
				property.SetValue(target, v, null);
			}
			else
			{
				setter.Invoke(target, new object[] { v });
			}
		}

		private static object Lerp(object a, object b, float t)
		{
			if (a is float)
			{
				return (float)a + ((float)b - (float)a) * t;
			}
			if (a is int)
			{
				return (int)Math.Round((int)a + ((int)b - (int)a) * (double)t);
			}
			if (a is Vector2)
			{
				return (Vector2)a + ((Vector2)b - (Vector2)a) * t;
			}
			if (a is Vector3)
			{
				return (Vector3)a + ((Vector3)b - (Vector3)a) * t;
			}
			if (a is Vector4)
			{
				return (Vector4)a + ((Vector4)b - (Vector4)a) * t;
			}
			if (a is Color)
			{
				return (Color)a + ((Color)b - (Color)a) * t;
			}
			return t >= 1f ? b : a;
		}
	}
}
