// Stand-in for UnityEngine's enums and attributes (engine not rebuilt): KeyCode, SystemLanguage, SendMessageOptions, RangeAttribute, SerializeField.
using System;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public enum SystemLanguage
	{
		Belarusian, English, Russian, Ukrainian
	}

	public enum KeyCode
	{
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, D = 100, E, F, G, Q = 113, R, S, W = 119, X, Z = 122,
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }
}
