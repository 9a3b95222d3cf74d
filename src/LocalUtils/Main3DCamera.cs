/*
 * An empty sealed camera type whose behaviour comes entirely from CameraBase<Main3DCamera>.
 */
using UnityEngine;

namespace LocalUtils
{
    public sealed class Main3DCamera : CameraBase<Main3DCamera>
    {

    }
}
