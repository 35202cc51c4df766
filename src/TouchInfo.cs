/*
 * Touch-state holder: priority, touch count, ten finger id slots and a swallow flag, starting
 * zeroed.
 */
using UnityEngine;
using LeopotamGroup.Common;

public class TouchInfo {
  public int touchPriority;

  public int curTouchNumber;
  public int[] fingerId;
  public bool swallowsTouches;
	
  public TouchInfo() {
    touchPriority = 0;
    curTouchNumber = 0;
    fingerId = new int [10];
    swallowsTouches = false;
  }
}
