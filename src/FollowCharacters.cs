/*
 * Moves the camera each physics step toward the middle of a box spanning the living tagged players
 * and, optionally, the tagged items. The player list is read once in Start, while items are looked
 * up again every step. Each living player widens the box upward by its collider height and
 * downward by half of it. The camera's depth grows with the box's spread, the camera moves a fixed
 * fraction of the remaining gap each step, and a random shake is added while shakeFrames counts
 * down.
 */
using UnityEngine;
using System; // For Math and Array only
using Random = UnityEngine.Random;

public class FollowCharacters : MonoBehaviour {

	public float horizontalPush;
	public float verticalPush;
	public float minimalDistance;
	public float adjustmentSpeed = 0.04f;
	public bool followPlayers;
	public bool followItems;
	public int shakeFrames;
	public float shakeIntensity = 1;
	public int shakeCicleLength = 1;
	public bool shakeOnZ;

	private GameObject[] players;
	private GameObject[] items;
	private GameObject[] followedItems;

	private Vector3 boundingBoxTopLeftPoint;
	private Vector3 boundingBoxBottomRightPoint;
	private Vector3 center;
	private Camera camera;
	private Random random;
	private Vector3 shake;
	private int frameNumber;

	// Use this for initialization
	void Start () {
		// Players spawned after Start are never followed, and each one needs a
		// CCharacterController and a Collider for FixedUpdate.
		players = GameObject.FindGameObjectsWithTag("Player");
		boundingBoxTopLeftPoint = new Vector3(0, 0, 0);
		boundingBoxBottomRightPoint = new Vector3(0, 0, 0);
		center = new Vector3(0, 0, 0);
		camera = GetComponent<Camera>();
		random = new Random ();
		shake = Vector3.zero;
		frameNumber = 0;
	}
	
	void FixedUpdate () {

		frameNumber ++;

		// Seeds the box with the first living player, or the first player when all are dead.
		GameObject first = Array.Find (players, p => !p.GetComponent<CCharacterController>().isDead) ?? players [0];
		// The box starts at this player even when followPlayers is off, so that player's position
		// always stays inside it.
		boundingBoxTopLeftPoint = first.transform.position;
		boundingBoxBottomRightPoint = first.transform.position;
		// Items are searched for again every step, so pieces that appear or vanish change the box
		// at once.
		items = GameObject.FindGameObjectsWithTag ("Item");

		if (followPlayers) {
			// finding appropriate top-left and bottom-right points of "bounding box"
			foreach (var p in players) {
				// this player is dead? raise your hand
				if (p.GetComponent<CCharacterController>().isDead)
					continue;
				
				boundingBoxTopLeftPoint.x = boundingBoxTopLeftPoint.x >= p.transform.position.x ? p.transform.position.x : boundingBoxTopLeftPoint.x;
				// The top edge is the player's position plus the full collider height, so the
				// camera keeps room above the players.
				boundingBoxTopLeftPoint.y = boundingBoxTopLeftPoint.y <= p.transform.position.y + p.GetComponent<Collider>().bounds.size.y ? p.transform.position.y + p.GetComponent<Collider>().bounds.size.y : boundingBoxTopLeftPoint.y;

				boundingBoxBottomRightPoint.x = boundingBoxBottomRightPoint.x <= p.transform.position.x ? p.transform.position.x : boundingBoxBottomRightPoint.x;
				// The bottom edge only goes half a collider height below the position.
				boundingBoxBottomRightPoint.y = boundingBoxBottomRightPoint.y >= p.transform.position.y - p.GetComponent<Collider>().bounds.size.y/2 ? p.transform.position.y - p.GetComponent<Collider>().bounds.size.y/2 : boundingBoxBottomRightPoint.y;
			}
		}

		if (followItems) {
			foreach (var i in items) {
				// Items count as bare points, with no collider size added.
				boundingBoxTopLeftPoint.x = boundingBoxTopLeftPoint.x >= i.transform.position.x ? i.transform.position.x : boundingBoxTopLeftPoint.x;
				boundingBoxTopLeftPoint.y = boundingBoxTopLeftPoint.y <= i.transform.position.y ? i.transform.position.y : boundingBoxTopLeftPoint.y;

				boundingBoxBottomRightPoint.x = boundingBoxBottomRightPoint.x <= i.transform.position.x ? i.transform.position.x : boundingBoxBottomRightPoint.x;
				boundingBoxBottomRightPoint.y = boundingBoxBottomRightPoint.y >= i.transform.position.y ? i.transform.position.y : boundingBoxBottomRightPoint.y;
			}
		}

		// calculating "center" position of the "bounding box"
		center = (boundingBoxTopLeftPoint + boundingBoxBottomRightPoint)/2;
		var width = boundingBoxBottomRightPoint.x - boundingBoxTopLeftPoint.x;
		// Height is top minus bottom because y grows upward here.
		var height = boundingBoxTopLeftPoint.y - boundingBoxBottomRightPoint.y;

		// calculating camera Z-position
		var zPosition = minimalDistance - Math.Max(width*horizontalPush, height*verticalPush);

		// assigning camera position
		center.z = zPosition;

		// A new offset is drawn every step, in the range from -shakeIntensity to shakeIntensity on
		// each axis, with z left at 0 unless shakeOnZ is set.
		shake = new Vector3 (Random.Range (-shakeIntensity, shakeIntensity),
			Random.Range (-shakeIntensity, shakeIntensity),
			(shakeOnZ? Random.Range(-shakeIntensity, shakeIntensity) : 0));

		// The count drops before it is tested below, so a value of 3 gives two shaking steps.
		if (shakeFrames > 0)
			shakeFrames--;

		// Easing example: with adjustmentSpeed 0.04 and the target 10 units away, the camera moves
		// 0.4 units this step. The shake is added only on steps where frameNumber is a multiple of
		// shakeCicleLength. Depth example: with width 10 and horizontalPush 0.5, height 4 and
		// verticalPush 1, the larger product is 5, so a minimalDistance of -10 gives a z of -15.
		camera.transform.position = camera.transform.position + 
			(center - camera.transform.position) * adjustmentSpeed + 
			(shakeFrames > 0 && (frameNumber % shakeCicleLength == 0)?
				shake : Vector3.zero);
	}
}
