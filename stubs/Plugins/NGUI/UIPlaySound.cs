// Replacement for NGUI: UIPlaySound, which plays a clip on a UI event. It keeps its clip and
// plays nothing.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
}
