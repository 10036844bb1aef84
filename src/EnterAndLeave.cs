using UnityEngine;

public class EnterAndLeave : MonoBehaviour {

	// The direction from which this item will enter from.
	public enum Direction {Top, Bottom, Left, Right, Ignore}
	/// <summary>
	/// Ignore skips entering: the object stays where it was placed and counts as done entering.
	/// </summary>
	public Direction EnterDir;

	// The direction in which this item will leave.
	public Direction LeaveDir;

	// The rate at which the object moves.
	const float DeltaDistance = 22f;
	// The rate at which the speed increases.
	const float DeltaAcc = 200;

	// This control's velocity and acceleration.
	float xVel = 0, yVel = 0, xAcc = 0, yAcc = 0;

	// The position after the object finishes entering.
	Vector2 targetPos;

	// Whether the object has travelled past its target.
	bool pastTarget = false;

	// The object is leaving. Start movement.
	bool leaving = false;

	// The item is entering. Start movement.
	bool entering = false;

	// Whether the object has passesd the target once.
	bool passedOnce = false;

	// Returns whether the item is entirely onscreen.
	bool doneEntering = false;
	public bool DoneEntering { get {
			return doneEntering;
		}
	}

	// Use this for initialization
	public void Start () {

		// Set the target position.
		targetPos = new Vector2(transform.position.x, transform.position.y);
		// The placed position is where the object finishes. Start moves it away from there.
		entering = true;

		// Determine the direction of the object, and set the velocity and acceleration based on that.
		switch (EnterDir) {
		case Direction.Top :
			xVel = 0; yVel = -DeltaDistance;
			yAcc = DeltaAcc;
			break;
		case Direction.Bottom :
			xVel = 0; yVel = DeltaDistance;
			yAcc = -DeltaAcc;
			break;
		case Direction.Left :
			xVel = DeltaDistance; yVel = 0;
			xAcc = -DeltaAcc;
			break;
		case Direction.Right :
			xVel = -DeltaDistance; xAcc = DeltaAcc;
			yVel = 0;
			break;
		case Direction.Ignore :
			entering = false;
			xVel = 0; yVel = 0;
			doneEntering = true;
			return;
		}

		// Move the object off-screen, based on which direction it needs to start from.
		this.transform.position = new Vector2(
			transform.position.x + -xVel,
			transform.position.y + -yVel);
	}

	// Update is called once per frame
	void Update () {
		if (leaving || entering) {
			if (passedOnce) {
				// Acceleration applies only after the first pass of the target. The object crosses
				// at full speed, then slows and comes back. With 22 and 200, it reverses after
				// 0.11 s, about 1.21 units past the target.
				xVel += xAcc * Time.deltaTime;
				yVel += yAcc * Time.deltaTime;
			} 

			// Move the object.
			transform.position = new Vector2(transform.position.x + Time.deltaTime * xVel,
			                                 transform.position.y + Time.deltaTime * yVel);
			
			bool travelFinished = false;
			
			if (entering) {

				// The first check looks for crossing the target in the travel direction. The
				// second looks for crossing it back after overshooting.
				if (!passedOnce) {
					// Determine if it has passed its target position.
					switch (EnterDir) {
					case Direction.Top :
						if (transform.position.y <= targetPos.y) travelFinished = true;
						break;
					case Direction.Bottom :
						if (transform.position.y >= targetPos.y) travelFinished = true;
						break;
					case Direction.Left :
						if (transform.position.x >= targetPos.x) travelFinished = true;
						break;
					case Direction.Right :
						if (transform.position.x <= targetPos.x) travelFinished = true;
						break;
					}
					if (travelFinished) passedOnce = true;
				} else {
					// Determine if it has passed its target position.
					switch (EnterDir) {
					case Direction.Top :
						if (transform.position.y >= targetPos.y) travelFinished = true;
						break;
					case Direction.Bottom :
						if (transform.position.y <= targetPos.y) travelFinished = true;
						break;
					case Direction.Left :
						if (transform.position.x <= targetPos.x) travelFinished = true;
						break;
					case Direction.Right :
						if (transform.position.x >= targetPos.x) travelFinished = true;
						break;
					}
					
					// If it has, move it to its target position, since its position is probably between both points.
					if (travelFinished) {
						// The position snaps to the target because the last step usually lands
						// slightly past it.
						transform.position = targetPos;
						entering = false;
						doneEntering = true;
					}
				}
			}
		}
	}

	public void Leave () {
		// Acceleration is cleared, so leaving runs at a constant 22 units per second. leaving is
		// never reset here, so the object keeps moving every frame.
		xAcc = 0; yAcc = 0;
		leaving = true;

		// Determine leaving direction, and set movement based on that.
		switch (LeaveDir) {
		case Direction.Top :
			xVel = 0; yVel = DeltaDistance;
			break;
		case Direction.Bottom :
			xVel = 0; yVel = -DeltaDistance;
			break;
		case Direction.Left :
			xVel = -DeltaDistance; yVel = 0;
			break;
		case Direction.Right :
			xVel = DeltaDistance; yVel = 0;
			break;
		// With Ignore, the velocity is left as it was, but Update does not move the object unless
		// entering is still true.
		case Direction.Ignore :
			leaving = false;
			return;
		}
	}
}
