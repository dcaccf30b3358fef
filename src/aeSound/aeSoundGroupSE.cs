/*
 * Plays named sounds through a six-channel group derived from aeSoundGroupBase. Create passes the
 * channel count and group object name to the base Generate. Every Play, FadeIn, FadeOut and Fader
 * overload runs down the same chain: an enum name becomes a string through ToString, a missing
 * position becomes Vector3.zero and a missing callback becomes null. The final string overload
 * packs the name, the group's current master and group volume rates, the position or follow
 * transform and the callback through GetSoundDataSet. It then hands that data set to the matching
 * base method and returns the base method's long result unchanged.
 */
using UnityEngine;

namespace aeSound
{
//#####################################
// ŃéĄ
// SEŃéíü
//#####################################
	//#####################################
	// SEŃéí?
	//#####################################
	public class aeSoundGroupSE : aeSoundGroupBase
	{
	//#####################################
	// Čń?Šú?
	//#####################################
		private const int		CHANNEL_MAX					= 6;				// Ńéí `ŠŰ īĢ°

		/// <summary>
		/// Passed to Generate in Create as the group's object name; the voice group passes its own,
		/// different name.
		/// </summary>
		private const string	GROUP_OBJECT_NAME			= "__aeSE";
		/// <summary>
		/// The playback methods do not read this constant; they pass the m_master_volume_rate field
		/// to GetSoundDataSet instead.
		/// </summary>
		private const float		MASTER_VOLUME_RATE			= 1.0f;				// }X^[{?[NŚ

	//#####################################
	// Š?
	//#####################################
		public aeSoundGroupSE()
		{
		}

	//#####################################
	// đł?
	//#####################################
		public override void Dispose()
		{
			// This group has no cleanup of its own, so all release work is left to the base
			// Dispose.
			base.Dispose();
		}

	//#####################################
	// őź
	//#####################################
		public override void Create(GameObject master_object)
		{
			// Generate receives the master object, the channel count of six and the group object
			// name. Every other method in this class only forwards to base methods.
			Generate(master_object, CHANNEL_MAX, GROUP_OBJECT_NAME);
		}

	//#####################################
	// ōÖ The
	//#####################################
		//-------------------------------------
		// æŕ­Ē
		//-------------------------------------
		public long Play(aeSoundFileName.eList name)
		{
			// This is the shortest form. By the time it reaches GetSoundDataSet, the request has
			// position Vector3.zero, no follow transform and a null callback.
			return Play(name, Vector3.zero);
		}

		public long Play(string name)
		{
			return Play(name, Vector3.zero);
		}

		//-------------------------------------
		// ĢtęÄL?AÉÄŚ
		//-------------------------------------
		public long Play(aeSoundFileName.eList name, Vector3 position)
		{
			// The explicit Vector3 argument makes this resolve to the position overload, not to
			// the GameObject or Transform ones, while the callback is filled in as null.
			return Play(name, position, null);
		}

		public long Play(string name, Vector3 position)
		{
			return Play(name, position, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long Play(aeSoundFileName.eList name, Vector3 position, stSoundData.CallBack call_back)
		{
			// ToString yields the enum member's name, so that text is what the string overload
			// receives. Renaming an eList member therefore changes the sound name that is
			// requested.
			return Play(name.ToString(), position, call_back);
		}
		
		public long Play(string name, Vector3 position, stSoundData.CallBack call_back)
		{
			// On the position path the transform argument is null. The two volume rates are floats
			// passed by value, so GetSoundDataSet gets them as they stand at the moment of this
			// call.
			return Play(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, position, null, call_back));
		}

		//-------------------------------------
		// Ę?Ä L?ÉĢęł© ŹśÉÄĻ·
		//-------------------------------------
		public long Play(aeSoundFileName.eList name, GameObject obj)
		{
			// This is the entry point for following a GameObject. It defaults the callback to null
			// and keeps the GameObject argument, so the GameObject overload below is chosen.
			return Play(name, obj, null);
		}

		public long Play(string name, GameObject obj)
		{
			return Play(name, obj, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long Play(aeSoundFileName.eList name, GameObject obj, stSoundData.CallBack call_back)
		{
			return Play(name.ToString(), obj, call_back);
		}
		
		public long Play(string name, GameObject obj, stSoundData.CallBack call_back)
		{
			// On the follow path the position is fixed at Vector3.zero and obj.transform is passed
			// in its place. obj must be non-null here because its transform is read directly.
			return Play(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, obj.transform, call_back));
		}

		//-------------------------------------
		// ķƶW Ä L?ÉĢęł© ŹśÉÄĻ·
		//-------------------------------------
		public long Play(aeSoundFileName.eList name, Transform transform)
		{
			// This Transform form skips the GameObject step; the caller supplies the transform to
			// follow.
			return Play(name, transform, null);
		}

		public long Play(string name, Transform transform)
		{
			return Play(name, transform, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long Play(aeSoundFileName.eList name, Transform transform, stSoundData.CallBack call_back)
		{
			return Play(name.ToString(), transform, call_back);
		}
		
		public long Play(string name, Transform transform, stSoundData.CallBack call_back)
		{
			// The transform is forwarded as given, even if null, with position Vector3.zero. No
			// member of it is read in this method.
			return Play(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, transform, call_back));
		}

		//-------------------------------------
		// ŤŲ ·Å
		//-------------------------------------
		public long FadeIn(aeSoundFileName.eList name, float time)
		{
			// The FadeIn chain applies the same defaults as Play and also carries time. time is
			// forwarded untouched, so its unit and the meaning of zero or negative values are
			// decided by the base FadeIn.
			return FadeIn(name, time, Vector3.zero);
		}

		public long FadeIn(string name, float time)
		{
			return FadeIn(name, time, Vector3.zero);
		}

		//-------------------------------------
		// Ąµö_śÉćmķ
		//-------------------------------------
		public long FadeIn(aeSoundFileName.eList name, float time, Vector3 position)
		{
			return FadeIn(name, time, position, null);
		}

		public long FadeIn(string name, float time, Vector3 position)
		{
			return FadeIn(name, time, position, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long FadeIn(aeSoundFileName.eList name, float time, Vector3 position, stSoundData.CallBack call_back)
		{
			return FadeIn(name.ToString(), time, position, call_back);
		}
		
		public long FadeIn(string name, float time, Vector3 position, stSoundData.CallBack call_back)
		{
			// The base FadeIn receives the data set and the fade time as separate arguments; here
			// the transform is null because a position was given.
			return FadeIn(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, position, null, call_back), time);
		}

		//-------------------------------------
		// ĢęłÉŹśÉÄĻ·
		//-------------------------------------
		public long FadeIn(aeSoundFileName.eList name, float time, GameObject obj)
		{
			return FadeIn(name, time, obj, null);
		}

		public long FadeIn(string name, float time, GameObject obj)
		{
			return FadeIn(name, time, obj, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long FadeIn(aeSoundFileName.eList name, float time, GameObject obj, stSoundData.CallBack call_back)
		{
			return FadeIn(name.ToString(), time, obj, call_back);
		}
		
		public long FadeIn(string name, float time, GameObject obj, stSoundData.CallBack call_back)
		{
			// A null obj becomes a null transform, so this call falls back to the Vector3.zero
			// position instead of reading obj.transform.
			return FadeIn(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, (obj != null) ? obj.transform : null, call_back), time);
		}

		//-------------------------------------
		// ķƶWŹśÉÄĻ·
		//-------------------------------------
		public long FadeIn(aeSoundFileName.eList name, float time, Transform transform)
		{
			return FadeIn(name, time, transform, null);
		}

		public long FadeIn(string name, float time, Transform transform)
		{
			return FadeIn(name, time, transform, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long FadeIn(aeSoundFileName.eList name, float time, Transform transform, stSoundData.CallBack call_back)
		{
			return FadeIn(name.ToString(), time, transform, call_back);
		}
		
		public long FadeIn(string name, float time, Transform transform, stSoundData.CallBack call_back)
		{
			// On the Transform path the position is Vector3.zero and the transform is forwarded
			// unchanged, along with time.
			return FadeIn(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, transform, call_back), time);
		}

		//-------------------------------------
		// ŪČ ·Åø
		//-------------------------------------
		public long FadeOut(aeSoundFileName.eList name, float time)
		{
			// The FadeOut chain mirrors FadeIn argument for argument; only the base method it ends
			// in differs.
			return FadeOut(name, time, Vector3.zero);
		}

		public long FadeOut(string name, float time)
		{
			return FadeOut(name, time, Vector3.zero);
		}

		//-------------------------------------
		// Ąµö_śÉćmķ
		//-------------------------------------
		public long FadeOut(aeSoundFileName.eList name, float time, Vector3 position)
		{
			return FadeOut(name, time, position, null);
		}

		public long FadeOut(string name, float time, Vector3 position)
		{
			return FadeOut(name, time, position, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long FadeOut(aeSoundFileName.eList name, float time, Vector3 position, stSoundData.CallBack call_back)
		{
			return FadeOut(name.ToString(), time, position, call_back);
		}
		
		public long FadeOut(string name, float time, Vector3 position, stSoundData.CallBack call_back)
		{
			// Position variant: the transform is null, and the data set and time go to the base
			// FadeOut.
			return FadeOut(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, position, null, call_back), time);
		}

		//-------------------------------------
		// ĢęłÉŹśÉÄĻ·
		//-------------------------------------
		public long FadeOut(aeSoundFileName.eList name, float time, GameObject obj)
		{
			return FadeOut(name, time, obj, null);
		}

		public long FadeOut(string name, float time, GameObject obj)
		{
			return FadeOut(name, time, obj, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long FadeOut(aeSoundFileName.eList name, float time, GameObject obj, stSoundData.CallBack call_back)
		{
			return FadeOut(name.ToString(), time, obj, call_back);
		}
		
		public long FadeOut(string name, float time, GameObject obj, stSoundData.CallBack call_back)
		{
			// As with FadeIn, a null obj yields a null transform rather than a dereference.
			return FadeOut(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, (obj != null) ? obj.transform : null, call_back), time);
		}

		//-------------------------------------
		// ķƶW ŹśÉÄĻ·
		//-------------------------------------
		public long FadeOut(aeSoundFileName.eList name, float time, Transform transform)
		{
			return FadeOut(name, time, transform, null);
		}

		public long FadeOut(string name, float time, Transform transform)
		{
			return FadeOut(name, time, transform, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long FadeOut(aeSoundFileName.eList name, float time, Transform transform, stSoundData.CallBack call_back)
		{
			return FadeOut(name.ToString(), time, transform, call_back);
		}
		
		public long FadeOut(string name, float time, Transform transform, stSoundData.CallBack call_back)
		{
			// Final Transform step of FadeOut. The data set carries the transform, and position
			// stays at Vector3.zero.
			return FadeOut(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, transform, call_back), time);
		}

		//------------------------------------------------
		// ķüŪW
		//------------------------------------------------
		public long Fader(aeSoundFileName.eList name, float in_time, float out_time)
		{
			// Fader takes both an in time and an out time. They travel through every overload
			// unchanged and in that order, and end up as the second and third arguments of the
			// base Fader.
			return Fader(name, in_time, out_time, Vector3.zero);
		}

		public long Fader(string name, float in_time, float out_time)
		{
			return Fader(name, in_time, out_time, Vector3.zero);
		}

		//-------------------------------------
		// ķƚ
		//-------------------------------------
		public long Fader(aeSoundFileName.eList name, float in_time, float out_time, Vector3 position)
		{
			return Fader(name, in_time, out_time, position, null);
		}

		public long Fader(string name, float in_time, float out_time, Vector3 position)
		{
			return Fader(name, in_time, out_time, position, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long Fader(aeSoundFileName.eList name, float in_time, float out_time, Vector3 position, stSoundData.CallBack call_back)
		{
			return Fader(name.ToString(), in_time, out_time, position, call_back);
		}
		
		public long Fader(string name, float in_time, float out_time, Vector3 position, stSoundData.CallBack call_back)
		{
			// Position variant of Fader: the transform is null, and in_time and out_time follow
			// the data set.
			return Fader(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, position, null, call_back), in_time, out_time);
		}

		//-------------------------------------
		// ķƚ
		//-------------------------------------
		public long Fader(aeSoundFileName.eList name, float in_time, float out_time, GameObject obj)
		{
			return Fader(name, in_time, out_time, obj, null);
		}

		public long Fader(string name, float in_time, float out_time, GameObject obj)
		{
			return Fader(name, in_time, out_time, obj, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long Fader(aeSoundFileName.eList name, float in_time, float out_time, GameObject obj, stSoundData.CallBack call_back)
		{
			return Fader(name.ToString(), in_time, out_time, obj, call_back);
		}
		
		public long Fader(string name, float in_time, float out_time, GameObject obj, stSoundData.CallBack call_back)
		{
			// Like the fade overloads, this one turns a null obj into a null transform before
			// building the data set.
			return Fader(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, (obj != null) ? obj.transform : null, call_back), in_time, out_time);
		}

		//-------------------------------------
		// ķƶWŹśÉÄĻ·
		//-------------------------------------
		public long Fader(aeSoundFileName.eList name, float in_time, float out_time, Transform transform)
		{
			return Fader(name, in_time, out_time, transform, null);
		}

		public long Fader(string name, float in_time, float out_time, Transform transform)
		{
			return Fader(name, in_time, out_time, transform, null);
		}

		//--------------------------------------
		// Ąµö_śÉćmķ
		//--------------------------------------
		public long Fader(aeSoundFileName.eList name, float in_time, float out_time, Transform transform, stSoundData.CallBack call_back)
		{
			return Fader(name.ToString(), in_time, out_time, transform, call_back);
		}
		
		public long Fader(string name, float in_time, float out_time, Transform transform, stSoundData.CallBack call_back)
		{
			// Last Fader overload. The transform is forwarded as given with position Vector3.zero,
			// and the base Fader's long result is returned unchanged.
			return Fader(GetSoundDataSet(name, m_master_volume_rate, m_group_volume_rate, Vector3.zero, transform, call_back), in_time, out_time);
		}
	}
}
