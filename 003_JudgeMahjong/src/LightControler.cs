/*
 * Sets startRot, then has iTween swing the object linearly to endRot and back forever, taking
 * rotTime seconds per leg.
 */
using UnityEngine;

public class LightControler : MonoBehaviour {
	
	public Vector3 startRot;
	public Vector3 endRot;
	public float rotTime;
	// Use this for initialization
	void Start () {
		transform.rotation = Quaternion.Euler(startRot);
		iTween.RotateTo(gameObject, iTween.Hash("rotation", endRot, "time", rotTime, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.linear));
	}
}
