// Stand-in for Unity: UnityEngine.ScriptableObject, a data asset. Resources and asset bundles
// fill one from its .json data.
using System;

namespace UnityEngine
{
	public partial class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			return (ScriptableObject)Activator.CreateInstance(type, true);
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		internal override Object CloneAsset()
		{
			ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(GetType(), true);
			Cloner.CopySerializedFields(this, copy, null);
			copy.name = name;
			return copy;
		}
	}
}
