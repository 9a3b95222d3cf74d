/*
 * Declares a sealed CameraBase subclass that adds no members of its own.
 */
using LocalUtils;
using UnityEngine;

public sealed class UI3DCamera : CameraBase<UI3DCamera> {}
