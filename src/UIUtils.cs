/*
 * True only on the frame Escape or Backspace is released.
 */
using UnityEngine;

public class UIUtils {
	public static bool IsBackKey() {
		if(Input.GetKeyUp(KeyCode.Escape)
			|| Input.GetKeyUp(KeyCode.Backspace)) {
			return true;
		}
		return false;
	}
}
