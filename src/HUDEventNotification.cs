/*
 * Shows queued event banners one at a time. ShowNotification activates the object, appends an
 * entry and starts StartNotification if no run is marked as showing. For each entry the coroutine
 * sets the texts, zeroes their alpha and sets the scale to 2. iTween then fades the banner in and
 * scales it to one over transitionInTime, and the banner holds for eventDisplayTime. Once the
 * queue is empty, the banner fades out over transitionOutTime and the object is deactivated.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

public class HUDEventNotification : MonoBehaviour {
	
	public float eventDisplayTime 	= 3.0f;
	public float transitionInTime 	= 0.5f;
	public float transitionOutTime 	= 0.5f;
	
	/// <summary>
	/// Pending events. Index 0 is the one on screen and is removed only after its display time.
	/// </summary>
	public List<EventNotificationData> queue = new List<EventNotificationData>();
	
	public SpriteText nameText;
	public SpriteText numberText;
	
	public float numberUpdateSpeed = 1.4f;
	
	public Vector3 initialScale;
	protected int currentNumberValue = 0;
	
	protected bool updatingValue = false;
	
	protected Hashtable scaleInProps;
	protected Hashtable fadeInProps;
	
	protected Hashtable fadeOutProps; 

	// Use this for initialization
	void Start () {
		initialScale = transform.localScale;
		
		// Starts hidden; ShowNotification activates it again.
		gameObject.SetActiveRecursively(false);
		
		scaleInProps = new Hashtable();
		scaleInProps.Add("scale", Vector3.one);
		scaleInProps.Add("easetype", iTween.EaseType.easeOutExpo);
		scaleInProps.Add("time", transitionInTime);
		
		fadeInProps = new Hashtable();
		fadeInProps.Add("alpha", 1.0f);
		fadeInProps.Add("easetype", iTween.EaseType.easeOutExpo);
		fadeInProps.Add("time", transitionInTime);
		
		fadeOutProps = new Hashtable();
		fadeOutProps.Add("alpha", 0.0f);
		fadeOutProps.Add("time", transitionOutTime);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShowNotification(string eventName, int eventNumber){
		gameObject.SetActiveRecursively(true);
		
		EventNotificationData d = new EventNotificationData();
		d.eventName		= eventName;
		d.eventNumber	= eventNumber;
		queue.Add(d);
		
		// While a run is looping, the new entry is picked up by that run. During fade-out the flag
		// is already false, so the coroutine restarts and the old run's HideNotification never
		// happens.
		if(!showingNotification){
			StopCoroutine("StartNotification");
			StartCoroutine("StartNotification");
		}
	}
	
	
	
	protected bool showingNotification = false;
	
	public IEnumerator StartNotification(){
		while(queue.Count > 0){
			showingNotification = true;
			
			transform.localScale = initialScale;
			nameText.Text = queue[0].eventName.ToUpper();
			// An event number of zero is shown as an empty count.
			numberText.Text = ((queue[0].eventNumber == 0) ? "" : queue[0].eventNumber.ToString().ToUpper());

			iTween.Stop(gameObject);
			
			// Alpha is zeroed on both text materials so the fade-in starts from invisible.
			Color nameStartColor = nameText.renderer.material.GetColor("_Color");
			nameStartColor.a = 0;
			
			Color numberStartColor = numberText.renderer.material.GetColor("_Color");
			numberStartColor.a = 0;
			
			nameText.renderer.material.SetColor("_Color", nameStartColor);
			numberText.renderer.material.SetColor("_Color", numberStartColor);
			
			transform.localScale = new Vector3(2.0f, 2.0f, 2.0f);

			// Yields once so the reset scale and alpha are applied before the tweens start.
			yield return new WaitForSeconds(0);
			
			iTween.FadeTo(gameObject, fadeInProps);
			iTween.ScaleTo(gameObject, scaleInProps);
			
			yield return new WaitForSeconds(eventDisplayTime);
			
			queue.RemoveAt(0);
		}
		
		iTween.FadeTo(gameObject, fadeOutProps);
		showingNotification = false;
		yield return new WaitForSeconds(transitionOutTime);
		HideNotification();
	}
	
	
	public void HideNotification(){
		gameObject.SetActiveRecursively(false);
		showingNotification = false;
	}
}
