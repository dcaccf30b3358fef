/*
 * Minimal contract for UI components that can be paused and resumed.
 */
using UnityEngine;

public interface aeUIComponent
{
	void SetPauseStatus (bool pause);
}
