/*
 * Provides a base MonoBehaviour that exposes its transform, GameObject, active state and world
 * position through methods. OnDestroy is an empty virtual hook for subclasses.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviourの基底.
/// </summary>
public class aeMonoBehaviourBase : MonoBehaviour
{
	/// <summary>
	/// 破棄.
	/// </summary>
	public virtual void OnDestroy()
	{
	}

	public Transform GetTransform()
	{
		return transform;
	}

	public GameObject GetGameObject()
	{
		return gameObject;
	}

	public void SetActive( bool flag )
	{
		gameObject.SetActive( flag );
	}

	public Vector3 GetWorldPosition()
	{
		return transform.position;
	}

	public void SetWorldPosition( Vector3 position )
	{
		transform.position = position;
	}
}
