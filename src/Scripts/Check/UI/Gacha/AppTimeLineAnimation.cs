/*
 * Plays a named sequence on this object's children. Play builds a controller for the first
 * non-null entry with that name, and a name with no match keeps the current controller. Update
 * advances the controller every frame.
 */
using UnityEngine;

// シーケンスデータを名前で再生するタイムラインアニメーション
public class AppTimeLineAnimation : MonoBehaviour
{
	public AppEntityAnimationSequence[] SEQUENCE_LIST = new AppEntityAnimationSequence[0];	// 再生できるシーケンス

	private AppTimeLineAnimationController m_controller;

	// 再生.
	public void Play(string sequence_name)
	{
		foreach(AppEntityAnimationSequence sequence in SEQUENCE_LIST)
		{
			if(sequence != null && sequence.name == sequence_name)
			{
				// 自身の子のオブジェクトをシーケンス通りに動かす.
				m_controller = new AppTimeLineAnimationController(sequence, gameObject);
				m_controller.Play();
				return;
			}
		}
	}

	void Update()
	{
		if(m_controller != null)
		{ m_controller.Execution(); }
	}
}
