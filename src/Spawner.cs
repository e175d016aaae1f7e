/*
 * Creates challenge items under original, each sliding in from off-screen on the side set by
 * InLeft. Start places the first item from a fixed spot, and Spawn adds later items at random
 * heights.
 */
using UnityEngine;

public class Spawner : MonoBehaviour {

	public Transform original;
	public ChallengeItem[] spawners;

	/// <summary>
	/// 自动生成的方向
	/// </summary>
	ChallengeItem.DirectionType direction;

	bool inleft = false;
	public bool InLeft {
		get {
			return inleft;
		}

		private set {
			inleft = value;
		}
	}


	int currentIndex = -1;


	// Use this for initialization
	void Start () {
		GameStart ();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void TurnDirection(){
		InLeft = !InLeft;
	}
		

	public void Spawn(){

		if (InLeft) {
			direction = ChallengeItem.DirectionType.Left;
		} else {
			direction = ChallengeItem.DirectionType.Right;
		}
			

		// Items start 5 units beyond ScreenSize.x on the chosen side and stop at x = -2.45 or
		// 2.45.
		float x = InLeft ? -GameFacade.Instance.ScreenSize.x - 5f : GameFacade.Instance.ScreenSize.x + 5f;
		float xPos = InLeft ? -2.45f : 2.45f;



		float Ypos = 0f;
		// GameStart sets currentIndex to 0, so after Start this branch always runs. With
		// ScreenSize.y 10, the height falls between -5 and 1. Before Start, the first item goes at
		// height -2.
		if (currentIndex >= 0) {
			currentIndex = spawners.GenerateRandom (currentIndex);
			Ypos = Random.Range(GameFacade.Instance.ScreenSize.y * -0.5f,GameFacade.Instance.ScreenSize.y * 0.1f);
		} else {
			currentIndex = 0;
			Ypos = -2f;
		}

		ChallengeItem prefab = spawners [currentIndex];

		ChallengeItem item = Instantiate (prefab, original);

		//随机生成钢针的高度
		item.InitPosition (direction,new Vector3 (x, Ypos, 0f), new Vector3 (xPos, Ypos, 0f));
		item.Show();

	}

	void GameStart(){

		currentIndex = 0;

		ChallengeItem prefab = spawners [0];
		ChallengeItem start = Instantiate (prefab, original);
		start.InitPosition (direction,new Vector3 (7.75f, -1.63f, 0f), new Vector3 (2.19f, -1.63f, 0f));
		start.Show ();

	}

}
