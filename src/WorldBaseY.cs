/*
 * A trigger that detaches any entering collider's object and sets only its height to teleportTo,
 * keeping x and z, then resets the fog colour and its range to 60–400.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class WorldBaseY : MonoBehaviour
{
	public float teleportTo;
	public virtual void OnTriggerEnter(Collider collision){
		collision.gameObject.transform.parent = null;
		collision.gameObject.transform.position = new Vector3(collision.gameObject.transform.position.x , teleportTo , collision.gameObject.transform.position.z);
		RenderSettings.fogColor = new Color(0.695f, 0.843f, 1f, 1.0f);
		RenderSettings.fogStartDistance = 60;
		RenderSettings.fogEndDistance = 400;
	}
	
	public virtual void Main (){
	}
}
