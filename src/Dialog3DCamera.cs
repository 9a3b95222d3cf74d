/*
 * Adds nothing of its own; it only gives CameraBase a separate concrete type.
 */
using UnityEngine;
using LocalUtils;

public sealed class Dialog3DCamera : CameraBase<Dialog3DCamera>
{
}
