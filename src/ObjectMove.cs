/*
 * Moves this object in a straight line from a begin position to a target position at constant
 * speed, driven each frame by Update. On arrival it sends a named message to another GameObject.
 * BeginMove starts a move; Pause, Resume and Stop act only on the move flags and timing, and
 * Resume restarts from wherever the object currently is.
 */
using UnityEngine;
using System.Collections;

public class ObjectMove : MonoBehaviour {

	public bool initialSwitch;
	public bool moveSwitch;
	public Vector3 beginPosition;
	public Vector3 targetPosition;
	public float moveSpeed = 100;

	GameObject messageObject;
	string callMethod;

	float startTime;
	float journeyLength;

	Vector3 checkValue;
	/// <summary>
	/// Arrival tolerance per axis: the move ends once every axis is within 1 unit of the target.
	/// </summary>
	Vector3 errorValue = Vector3.one;

	public void BeginMove (Vector3 tBeginPosition, Vector3 tTargetPosition, float tMoveSpeed, GameObject tMessageObject, string tCallMethod) {
		this.beginPosition = tBeginPosition;
		this.targetPosition = tTargetPosition;
		this.messageObject = tMessageObject;
		this.callMethod = tCallMethod;
		this.moveSpeed = tMoveSpeed;
		startTime = Time.time;
		journeyLength = Vector3.Distance (beginPosition, targetPosition);
		initialSwitch = true;
		moveSwitch = true;
		checkValue = targetPosition - beginPosition;
	}

    /// <summary>
    /// Keys missing from the table keep their previous values. moveSpeed must be a boxed float,
    /// because unboxing an int or a double to float throws InvalidCastException.
    /// </summary>
    public void BeginMove(Hashtable tHashtable) {
        if (tHashtable.Contains("beginPosition")) {
            beginPosition = (Vector3)tHashtable["beginPosition"];
        }
        if (tHashtable.Contains("targetPosition")) {
            targetPosition = (Vector3)tHashtable["targetPosition"];
        }
        if (tHashtable.Contains("messageObject")) {
            messageObject = (GameObject)tHashtable["messageObject"];
        }
        if (tHashtable.Contains("callMethod")) {
            callMethod = (string)tHashtable["callMethod"];
        }
        if (tHashtable.Contains("moveSpeed")) {
            moveSpeed = (float)tHashtable["moveSpeed"];
        }
        startTime = Time.time;
        journeyLength = Vector3.Distance(beginPosition, targetPosition);
        initialSwitch = true;
        moveSwitch = true;
        checkValue = targetPosition - beginPosition;
    }
	
	private void Update () {
		if(moveSwitch){
			targetPosition = new Vector3(this.targetPosition.x,this.targetPosition.y,this.targetPosition.z);
			if(!CheckPosition()){
				// Progress comes from elapsed time, not frame steps. For example, moving from
				// (0,0,0) to (200,0,0) at speed 100, after 1 s the fraction is 0.5 and the object
				// sits at x 100. Lerp clamps fractions above 1 to the target.
				float distCovered = (Time.time - startTime) * moveSpeed;
				float fracJourney = distCovered / journeyLength;
				transform.position = Vector3.Lerp (this.beginPosition, this.targetPosition, fracJourney);
			}else{
				initialSwitch = false;
				moveSwitch = false;
				// The message is skipped when callMethod is null, empty or the literal text
				// "null".
				if(this.messageObject != null && this.callMethod != null && !this.callMethod.Equals(string.Empty) && !this.callMethod.Equals("null")){
					this.messageObject.SendMessage(this.callMethod);
				}
			}
		}
	}
	
	private bool CheckPosition(){
		checkValue = transform.position - targetPosition;
		if(Mathf.Abs(checkValue.x) > errorValue.x || Mathf.Abs(checkValue.y) > errorValue.y || Mathf.Abs(checkValue.z) > errorValue.z){
            return false;
        }
        return true;
	}
	
	public void Pause () {
		if (initialSwitch) {
			moveSwitch = false;
		}
	}
	
	/// <summary>
	/// Rebasing beginPosition and startTime on resume keeps the same speed over the remaining
	/// distance.
	/// </summary>
	public void Resume () {
		if (initialSwitch) {
			moveSwitch = true;
			startTime = Time.time;
			beginPosition = transform.position;
			startTime = Time.time;
			journeyLength = Vector3.Distance (beginPosition, targetPosition);
		}
	}
	
	public void Stop () {
		initialSwitch = false;
		moveSwitch = false;
		startTime = Time.time;
		beginPosition = transform.position;
		startTime = Time.time;
		journeyLength = Vector3.Distance (beginPosition, targetPosition);
	}

}
