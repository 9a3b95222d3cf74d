/*
 * Spins its object about its own up axis at RotateSpeed degrees per second, 30 by default, while
 * Rotate is set.
 */
using UnityEngine;


public sealed class ExclusiveWeaponRotate : MonoBehaviour {
    public bool Rotate = true ;

    public int RotateSpeed = 30;

    void Update() {
        if (Rotate) {
            transform.Rotate( Vector3.up * Time.deltaTime * RotateSpeed );
        }
    }
}
