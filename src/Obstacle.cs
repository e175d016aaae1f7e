/*
 * Ties a hit part to its ChallengeMan and, in Awake, finds the ChallengeItem on that man's parent.
 */
using UnityEngine;

public class Obstacle : MonoBehaviour {

	public Part part;
	public ChallengeMan challengeMan;
	public ChallengeItem challengeItem;

	// Use this for initialization
	void Awake () {

		challengeItem = challengeMan.transform.parent.GetComponent<ChallengeItem> ();

	}
	
}
