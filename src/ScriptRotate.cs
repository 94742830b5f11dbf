using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ScriptRotate : MonoBehaviour
{
	/// <summary>
	/// Turns this object from the Euler angles from to to, with SmoothStep easing.
	/// </summary>
	public virtual IEnumerator SmoothRotate (Vector3 from, Vector3 to, float seconds){
		float t = 0;
		while (t <= 1.0)
		{
			t += Time.deltaTime / seconds;
			transform.eulerAngles = Vector3.Lerp(from, to, Mathf.SmoothStep (0.0f, 1.0f, t));
			yield return null;
		}
	}

	public virtual void Main (){
	}
}
