/*
 * Declares the callbacks a touch handler implements, one per touch phase, each receiving a
 * position and finger id.
 */
using UnityEngine;

public interface TouchTargetedDelegate
{
    bool TouchBegan(Vector2 position, int fingerId);
    void TouchMoved(Vector2 position, int fingerId);
    void TouchEnded(Vector2 position, int fingerId);
    void TouchCanceled(Vector2 position, int fingerId);
}
