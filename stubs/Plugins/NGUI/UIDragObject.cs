// Replacement for NGUI: UIDragObject, which moves a target while the object is dragged. It keeps
// its target and the axes it may move along; the Player does not drag.
using UnityEngine;

public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 dragMovement = Vector3.one;
}
