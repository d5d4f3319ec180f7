/*
 * A canvas raycast filter whose hit test always returns the valid flag, false by default, so the
 * graphic receives no raycast hits.
 */
using UnityEngine;

public class SetRaycastLocationValidFalse : MonoBehaviour,ICanvasRaycastFilter
{
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
       return valid;
    }

    public bool valid = false;
}
