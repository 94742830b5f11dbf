/*
 * A trigger that detaches any entering collider's object from its parent, moves it to the fixed
 * world point teleportTo, and resets the fog colour and its range to 60–400.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class WorldBase : MonoBehaviour
{
	public Vector3 teleportTo = new Vector3(-18.5f , -10.5f , -79);
	public virtual void OnTriggerEnter(Collider collision){
		collision.gameObject.transform.parent = null;
		collision.gameObject.transform.position = teleportTo;
		
		RenderSettings.fogColor = new Color(0.695f, 0.843f, 1f, 1.0f);
		RenderSettings.fogStartDistance = 60;
		RenderSettings.fogEndDistance = 400;
	}
	
	public virtual void Main (){
	}
}
