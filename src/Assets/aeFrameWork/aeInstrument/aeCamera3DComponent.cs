/*
 * Adds nothing to aeCameraComponentBase, whose Awake sets up the camera.
 */
using UnityEngine;

public class aeCamera3DComponent : aeCameraComponentBase
{

}
