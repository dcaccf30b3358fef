/*
 * Plays a timed sequence against the children of a root object. The constructor maps each name in
 * the sequence's object list to the first matching child. Play picks the entries whose key is in a
 * key list and records the start time. Execution, called from outside each frame, fires each
 * picked entry once its time has passed: toggling active, playing a clip or playing a sound. Once
 * the elapsed time reaches the largest SequenceTimeList value, it stops and calls the end callback
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

public class AppTimeLineAnimationController : aeBase
{
	public delegate void Callback();

	/// <summary>
	/// Called by Stop, then cleared so it fires only once.
	/// </summary>
	private Callback m_play_end;

	private AppEntityAnimationSequence m_sequence_data;
	/// <summary>
	/// Entries whose object was not found under the root are skipped in Execution.
	/// </summary>
	private Dictionary<string, GameObject> m_object_list;

	private float m_play_start_time;

	/// <summary>
	/// A non-empty key list means playing. The id list holds the entry indices picked by Play, and
	/// the end list holds the indices already fired.
	/// </summary>
	private List<string> m_play_key_list;
	private List<int> m_play_id_list;
	private List<int> m_play_end_list;

	/// <summary>
	/// Per-key callback. It runs when the first entry with that key fires, then is removed.
	/// </summary>
	private Dictionary<string, Callback> m_callback_list;

	public AppTimeLineAnimationController(AppEntityAnimationSequence sequence_data, GameObject root_object)
	{
		m_sequence_data = sequence_data;

		// 変数の初期化.
		m_object_list = new Dictionary<string, GameObject>();
		GameObject[] data_object_list = aeGameObject.GetAllChildObjects(root_object).ToArray();

		// アニメーションを持っているオブジェクトのリストを取得する.
		for(int i = 0; i < m_sequence_data.ObjectNameList.Count; i++)
		{
			foreach(GameObject data_object in data_object_list)
			{
				if(data_object.name == m_sequence_data.ObjectNameList[i].Name)
				{
					// When several children share a name, the first one found is kept.
					if(m_object_list.ContainsKey(data_object.name))
					{ continue; }

					// 新規に登録する場合.
					m_object_list.Add(data_object.name, data_object);
				}
			}
		}

		m_callback_list = new Dictionary<string, Callback>();

		// 変数の初期化.
		m_play_end = null;
		m_play_start_time = 0.0f;
		m_play_key_list = new List<string>();
		m_play_id_list = new List<int>();
		m_play_end_list = new List<int>();
	}

	public void Execution()
	{
		if(m_sequence_data == null)
		{ return; }

		// 再生中ではない.
		if(m_play_key_list.Count == 0)
		{ return; }

		// 経過時間を取る.
		float elapsed_time = (Time.time - m_play_start_time);

		// 再生に必要なシーケンスデータ.
		for(int i = 0; i < m_sequence_data.SequenceDataList.Count; i++)
		{
			AppEntityAnimationSequence.SequenceData sequence = m_sequence_data.SequenceDataList[i];

			if(!m_object_list.ContainsKey(sequence.Name.Name))
			{ continue; }

			// 指定したキーでは再生されていない.
			if(!m_play_id_list.Contains(i))
			{ continue; }

			if(m_play_end_list.Contains(i))
			{ continue; }

			// 再生できる.
			if(sequence.Time <= elapsed_time)
			{
				// The key's callback runs before that entry's own action.
				if(m_callback_list.ContainsKey(sequence.Name.Key))
				{
					if(m_callback_list[sequence.Name.Key] != null)
					{ m_callback_list[sequence.Name.Key](); }

					m_callback_list.Remove(sequence.Name.Key);
				}

				switch(sequence.Type)
				{
				// アクティブの切り替え.
				case AppEntityAnimationSequence.eDataType.Active:
					{
						m_object_list[sequence.Name.Name].SetActive(sequence.Active);
					}
					break;
				// アニメーションの再生.
				case AppEntityAnimationSequence.eDataType.Clip:
					{
						this.PlayAnimation(m_object_list[sequence.Name.Name], sequence.Clip);
					}
					break;
				// 音の再生.
				case AppEntityAnimationSequence.eDataType.LocalSE:
					{
						aeSoundManager.GetSE().Play(sequence.LocalSEType);
					}
					break;
				case AppEntityAnimationSequence.eDataType.AssetSE:
					{
						AppAssetSoundManager.GetSE().Play(sequence.AssetSEName);
					}
					break;
				}

				// Recording the index stops the entry from firing again on later frames.
				m_play_end_list.Add(i);
			}
		}

		// 再生が終了したので停止する.
		if(!this.IsPlaying())
		{ this.Stop(); }
	}

	// 再生.
	public void Play()
	{
		// Plays every key listed in the object name list.
		this.Play(this.GetKeyList());
	}

	public void Play(string key, Callback callback)
	{
		List<string> key_list = new List<string>();
		key_list.Add(key);

		// An existing callback for the key is kept, not replaced.
		if(!m_callback_list.ContainsKey(key))
		{ m_callback_list.Add(key, callback); }

		this.Play(key_list);
	}

	public void Play(List<string> key_list)
	{
		if(m_sequence_data == null)
		{ return; }

		// 再生の初期化.
		m_play_end_list.Clear();

		m_play_id_list.Clear();

		for(int i = 0; i < m_sequence_data.SequenceDataList.Count; i++)
		{
			AppEntityAnimationSequence.SequenceData sequence = m_sequence_data.SequenceDataList[i];

			if(key_list.Contains(sequence.Name.Key))
			{
				m_play_id_list.Add(i);
			}
		}
		
		// The caller's list object is stored as-is, and Stop clears it, so a list passed in is
		// emptied when playback ends.
		m_play_key_list = key_list;

		// 再生開始時間.
		m_play_start_time = Time.time;
	}

	public void SetPlayEndCallback(Callback callback)
	{
		m_play_end = callback;
	}

	public List<string> GetKeyList()
	{
		List<string> key_list = new List<string>();

		if(m_sequence_data == null)
		{ return key_list; }

		for(int i = 0; i < m_sequence_data.ObjectNameList.Count; i++)
		{
			key_list.Add(m_sequence_data.ObjectNameList[i].Key);
		}

		return key_list;
	}

	// 再生中.
	public bool IsPlaying()
	{
		if(m_play_key_list.Count == 0)
		{ return false; }

		float max_time = 0.0f;

		// An empty time list leaves the max at 0, so playback counts as already finished.
		for(int i = 0; i < m_sequence_data.SequenceTimeList.Count; i++)
		{
			if(max_time < m_sequence_data.SequenceTimeList[i])
			{ max_time = m_sequence_data.SequenceTimeList[i]; }
		}

		float play_time = (Time.time - m_play_start_time);

		return (play_time < max_time);
	}

	// 再生停止.
	public void Stop()
	{
		// 再生停止.
		m_play_key_list.Clear();
		m_play_id_list.Clear();
		m_play_end_list.Clear();

		// コールバックが登録されている場合は、呼び出す.
		if(m_play_end != null)
		{
			m_play_end();

			m_play_end = null;
		}
	}

	/********************************************************/
	// PRIVATE METHOD
	/********************************************************/
	private void PlayAnimation(GameObject obj, AnimationClip clip)
	{
		Animation animation = obj.GetComponent<Animation>();

		if(animation == null)
		{ animation = obj.AddComponent<Animation>(); }

		if(animation.GetClip(clip.name) == null)
		{ animation.AddClip(clip, clip.name); }

		// The Animation component and clip are added on demand. PlayNow with StopAll starts the
		// clip at once and stops any other clip on that object.
		animation.PlayQueued(clip.name, QueueMode.PlayNow, PlayMode.StopAll);
	}
}
