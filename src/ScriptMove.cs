using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ScriptMove : MonoBehaviour
{
	/// <summary>
	/// Moves this object from where it starts now by offset, with SmoothStep easing.
	/// </summary>
	public virtual IEnumerator SmoothMove (Vector3 offset, float seconds){
		Vector3 currentLocation = transform.position;
		float t = 0;
		while (t <= 1.0)
		{
			t += Time.deltaTime / seconds;
			transform.position = Vector3.Lerp(currentLocation, currentLocation + offset, Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return null;
		}
	}

	public virtual void Main (){
	}
}
