/*
 * Drives the tapped ball in the ChallengeHitHead level. Each tap that is not on the UI gives a
 * short upward push toward the side the Spawner faces. The ball wraps across the left and right
 * screen edges, and its collisions report hits, floor contact and failure to ChallengeHitHead.
 * Awake takes the Spawner and ChallengeHitHead from the parent, so the parent must have both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HitHeadBall : MonoBehaviour {

	public Spawner spawner;

	public TrailRenderer ballTrail;

	private ChallengeHitHead challengeHitHead;

	public GameObject guideObj;

	Rigidbody2D rigid;
	CircleCollider2D ballCollider;

	GameFacade gamefacade;


	bool isPointOnUI = false;
	bool isBallMoving = false;
	bool isBallTowardsUp = false;

	float ballMoveTimer = 0f;

	//小球从哪个方向发出
	public bool InLeft = false;

	Vector3 ballPosition;

	public float z;
	public float x = 3.5f;
	public float y = 10f;

	public GameFacade GameFCD {
		get {
			if (gamefacade == null) {
				gamefacade = GameFacade.Instance;
			}

			return gamefacade;
		}
	}

	// Use this for initialization
	void Awake () {
		rigid = GetComponent<Rigidbody2D> ();
		ballCollider = GetComponent<CircleCollider2D> ();

		spawner = transform.parent.GetComponent<Spawner> ();

		challengeHitHead = transform.parent.GetComponent<ChallengeHitHead> ();
	}

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		bool turnDirection = false;

		Vector2 velocity = rigid.velocity;
		ballPosition = transform.position;

		// The first tap that is not on the UI starts the challenge, frees the rigidbody and hides
		// the guide. Every such tap sets the ball moving upward again.
		if (Input.GetMouseButtonDown(0) && challengeHitHead.isTimeOut == false) {

			IsPointInUI ();
			if (!isPointOnUI) {
				if (GameFCD.chlgPlayPanel.isStarted == false) {

					GameFCD.chlgPlayPanel.isStarted = true;

					if (rigid.isKinematic) {
						rigid.isKinematic = false;
					}
					if (this.guideObj != null) {
						guideObj.SetActive (false);
					}
				}
					
				isBallMoving = true;
				isBallTowardsUp = true;
			}

		}


		if (GameFCD.chlgPlayPanel.isStarted) {

			// For 0.1 s after a tap, the velocity is forced to (±x, y), and the z part is dropped
			// by the Vector2 assignment. With x 3.5 and y 10, facing left gives (-3.5, 10).
			// Afterwards the x speed is set once more, keeping the current vertical speed, and the
			// timer goes back to 0 for the next tap.
			if (ballMoveTimer < 0.1f && isBallTowardsUp) {

				ballMoveTimer += Time.deltaTime;

				velocity = new Vector3 (spawner.InLeft ? -x : x, y,z);

				rigid.velocity = velocity;
			} else {

				if(isBallMoving){
					
					if (isBallTowardsUp) {
						isBallTowardsUp = false;

						velocity.x = spawner.InLeft ? -x : x;

						rigid.velocity = velocity;
					}

					ballMoveTimer = 0f;

				}

			}
				

			// Example: with ScreenSize.x 3 and radius 0.5, halfSize is 3.5. A ball at x -3.6
			// moving left jumps to 3.5, while a ball already moving back inward is left alone.
			float halfSize = this.GameFCD.ScreenSize.x + ballCollider.radius;

			if (ballPosition.x < -halfSize) {

				if (velocity.x < 0f) {

					ballPosition.x = halfSize;
					turnDirection = true;
				}

			} else  if (ballPosition.x > halfSize ) {

				if (velocity.x > 0f) {
					
					ballPosition.x = -halfSize;
					turnDirection = true;

				}

			}

			if (turnDirection) {
				
				rigid.MovePosition (ballPosition);

				if (ballTrail != null) {
					// Setting the trail time to zero hides the trail so no streak crosses the
					// screen; TrailTurn restores it to 0.3 s once the ball is on the other side.
					ballTrail.time = 0f;
					StartCoroutine (TrailTurn (ballTrail, 0.3f, ballPosition));
				}

			}

		}
	}


	IEnumerator TrailTurn(TrailRenderer trail,float time,Vector3 pos){

		// MovePosition takes effect on the next physics step, so the side recorded here is the one
		// the ball is leaving.
		bool startedRight = this.transform.position.x > 0;
		bool isRight = startedRight;
		while (true) {

			isRight = this.transform.position.x > 0;
			if (isRight != startedRight) {

				trail.time = time;
				break;
			}
			yield return new WaitForEndOfFrame ();

		}

	}



	/// <summary>
	/// On Android and iOS this checks the first touch by its finger id; on other platforms it
	/// checks the mouse pointer.
	/// </summary>
	public void IsPointInUI()
	{
		//判断是否碰撞到ui
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			bool isUI = UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
			if (!isUI)
			{
				isPointOnUI = false;
			}
			else
			{
				isPointOnUI = true;
			}
		}
		else
		{
			if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
			{
				isPointOnUI = false;
			}
			else
			{
				isPointOnUI = true;
			}
		}
	}


	void OnCollisionEnter2D(Collision2D collision){

		if (challengeHitHead.isFinish == false) {
			//检测到碰撞到物体
			if (collision.collider.name.Contains ("point")) {

				// A collider whose name contains "point" must carry an Obstacle. Each
				// ChallengeItem is counted once through AleadyHit, and only then do Pass and the
				// touch_obstacle event follow.
				Obstacle challengeObstacle = collision.transform.GetComponent<Obstacle> ();

				if (null != challengeObstacle.challengeItem && !challengeObstacle.challengeItem.AleadyHit) {
					challengeObstacle.challengeItem.AleadyHit = true;

					challengeObstacle.challengeMan.Pass ();
					ChallengeHitHead.EventDispatcher.DispatchEventWith<ChallengeItem, Part> ("touch_obstacle", challengeObstacle.challengeItem, challengeObstacle.part);
				}

				challengeHitHead.isOnFloor = false;

			} else if (collision.collider.tag == "Floor") {
				challengeHitHead.isOnFloor = true;
			}
		}


		// Touching RedBox ends the challenge as a loss, and this happens only once.
		if (collision.collider.name == "RedBox" && challengeHitHead.isFinish == false) {

			challengeHitHead.isFinish = true;

			challengeHitHead.GameOver (false);
		}

	}

	void OnCollisionExit2D(Collision2D collision){
		//小球没有接地
		challengeHitHead.isOnFloor = false;
	}




}
