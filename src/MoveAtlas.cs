/*
 * Empty MonoBehaviour: it adds no fields or behaviour to the GameObject it is attached to.
 */
using UnityEngine;

public sealed class MoveAtlas : MonoBehaviour
{
}
