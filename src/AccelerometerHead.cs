using UnityEngine;

public class AccelerometerHead : MonoBehaviour
{

	private float time; // Internal timer
	private int direction = 0; // The direction variable (-1 = left, 1 = right)
	private float rotationSpeed; //The speed at which the image rotates when moving
	
	public float minX = -1f; // X position limit on left side
	public float maxX = 1f; // X position limit on right side
	public float speed = 2.0f; // X movement speed
	
	void Start() 
	{
		// Degrees per second giving one full turn per 1.88 units travelled. With speed 2 that is 2
		// / 1.88 * 360, about 383.
		rotationSpeed = speed / 1.88f * 360f;
		}

	void Update() 
	{
		if (Mathf.Abs(Input.acceleration.x) > 0.2f) 
		{ // The device is being moved left or right
			time += Time.deltaTime; // Internal timer increases
			// The timer is not cleared when the tilt drops below 0.2, so short tilts add up across
			// pauses.
			if (time > 1) { // Requires a second of movement in the same direction before changing the direction
				time = 0;
				direction = (int)Mathf.Sign(Input.acceleration.x);
			}
		}
	
		// Update Key presses in Editor Player
		if (Input.GetKey(KeyCode.J)) {
			direction = -1;
		}
		if (Input.GetKey(KeyCode.K)) {
			direction = 1;
		}
		// Move and rotate while inside the X limits, otherwise stop
		if (direction < 0 && transform.position.x > minX || direction > 0 && transform.position.x < maxX) {
			transform.Translate(Vector3.right * speed * direction * Time.deltaTime, Space.World);
			// The spin sign is opposite to the travel direction.
			transform.Rotate (Vector3.forward, rotationSpeed * -direction * Time.deltaTime, Space.World);
		}
		else 
		{
			// At a limit the character stops until a new direction comes from tilt or key.
			direction = 0;
		}
		}
	}
