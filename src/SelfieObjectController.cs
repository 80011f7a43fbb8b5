/*
 * Moves the current animal in front of a fixed camera during selfie mode. One finger or the left
 * mouse button pans and the scroll wheel zooms. A right-button drag rotates. Two fingers rotate
 * when SelfieMode.allowRotate is set and pinch-zoom otherwise. Before handling input each frame,
 * it recomputes the X, Y and Z limits from the camera frustum at the animal's depth and scales the
 * pan speed to that depth, so moves are clamped to what the camera sees. On iOS the model's Y
 * scale, the pan and rotate directions and the X and Y bounds are mirrored, and culling is
 * inverted on the camera while the controller exists.
 */
using UnityEngine;

public class SelfieObjectController : MonoBehaviour {

	private GameObject animal;
	private Camera cam;
	private GameObject ARCamera;


	/// <summary>
	/// Pan speed at the default distance; UpdatePanSpeed scales it into PanSpeed.
	/// </summary>
	[SerializeField] private float DefaultPanSpeed = 3.5f;
	/// <summary>
	/// Overwritten by UpdatePanSpeed in Awake and every frame, so an inspector value does not last.
	/// </summary>
	[SerializeField] private float PanSpeed = 3.5f;
	[SerializeField] private float ZoomSpeedTouch = 0.025f;
	[SerializeField] private float ZoomSpeedMouse = 2f;
	/// <summary>
	/// Z distance at which ResetAnimal places the animal and at which PanSpeed equals
	/// DefaultPanSpeed.
	/// </summary>
	[SerializeField] private float DefaultOffset = 5f;
	/// <summary>
	/// Zoom limits measured along Z from the camera; CalculateBounds turns them into BoundsZ.
	/// </summary>
	[SerializeField] private float MinZoomDistance = 1f;
	[SerializeField] private float MaxZoomDistance = 10f;

	/// <summary>
	/// Each bounds array holds a minimum then a maximum, rebuilt by CalculateBounds every frame.
	/// </summary>
	[SerializeField] float[] BoundsX;
	[SerializeField] float[] BoundsY;
	[SerializeField] float[] BoundsZ;
	[SerializeField] Vector3 lastPanPosition;
	[SerializeField] Vector3 startRotatePosition;
	[SerializeField] Vector3 lastRotatePosition;

	/// <summary>
	/// Finger that began the current one-finger pan; moves from other fingers are ignored.
	/// </summary>
	int panFingerId;

	/// <summary>
	/// Cleared whenever the touch count is not two, so the first frame of a new two-finger gesture
	/// only records positions.
	/// </summary>
	bool wasRotatingLastFrame;
	bool wasZoomingLastFrame;

	/// <summary>
	/// Both finger positions from the previous pinch frame, used to measure the change in their
	/// distance.
	/// </summary>
	Vector2[] lastZoomPositions;

	InvertCullingScript invertCullingScript;
	TargetRendererToggler currentToggler;

	[SerializeField] private bool isiOS;


	void Awake ()
	{
		isiOS = Application.platform == RuntimePlatform.IPhonePlayer;

		animal = Animals.currentAnimal;
		currentToggler = animal.GetComponent<TargetRendererToggler>();

		ARCamera = GameObject.Find("ARCamera");
		cam = Camera.main;

		if(isiOS)
		{
			// OnDestroy undoes this component's culling change and removes it.
			invertCullingScript = cam.gameObject.AddComponent<InvertCullingScript>();// iOS fix
		}
		// Bounds and pan speed are ready before the first Update or input reads them.
		CalculateBounds();
		UpdatePanSpeed();
	}

	void Start ()
	{
		Invoke("ResetAnimal", 0.1667f);

	}

	void ResetAnimal()
	{
		// With identity rotation the translate runs along world Z, so the animal lands at (0, 0,
		// DefaultOffset), e.g. (0, 0, 5), and LookAt then turns it toward the origin.
		animal.transform.rotation = Quaternion.identity;
		animal.transform.position = Vector3.zero;
		animal.transform.Translate(0, 0, DefaultOffset);
		animal.transform.LookAt(Vector3.zero, Vector3.up);
		animal.GetComponent<TargetRendererToggler>().ShowTrackedObject();
		if(isiOS)
		{
			var localScale = animal.transform.localScale;
			// Only a positive Y scale is negated, so a second call does not flip it back;
			// SelfieMode.Deactivate restores it with Mathf.Abs.
			if(localScale.y > 0) localScale.y *= -1;
			animal.transform.localScale = localScale;
		}
	}


	void Update () 
	{

		// Bounds and pan speed depend on the animal's depth, which zooming changes, so both are
		// recomputed before input is applied.
		CalculateBounds();
		UpdatePanSpeed();


		// Touch input is used where supported, except in WebGL builds, which fall back to the
		// mouse.
		if(Input.touchSupported && Application.platform != RuntimePlatform.WebGLPlayer)
		{
			HandleTouch();
		}
		else
		{
			HandleMouse();
		}

		// do this only in device, otherwise we mess it with the unity gyro camera controller
		if(Application.isMobilePlatform){
			// On devices, the renderers are forced back on and both camera transforms are reset
			// whenever they leave the origin or identity rotation.
			if(!currentToggler.IsVisible)currentToggler.ShowTrackedObject();
			if(ARCamera.transform.position != Vector3.zero || ARCamera.transform.rotation != Quaternion.identity)
			{
				ARCamera.transform.Reset(false);
			}

			if(cam.transform.position != Vector3.zero || cam.transform.rotation != Quaternion.identity)
			{
				cam.transform.Reset(false);
			}
		}
	}


	void HandleTouch()
	{

		switch(Input.touchCount)
		{
			case 1: // Single touch
				// A single touch ends any pinch or rotate, so a later two-finger gesture starts
				// fresh.
				wasZoomingLastFrame = false;
				wasRotatingLastFrame = false;

				var touch = Input.GetTouch(0);

				// Handle finger movements based on cocuhces (down, hold, up)
				if(touch.phase == TouchPhase.Began)
				{
					// Began only records the start point; movement is applied on later Moved
					// phases.
					lastPanPosition = touch.position;
					panFingerId = touch.fingerId;
				}
				else if(touch.fingerId == panFingerId && touch.phase == TouchPhase.Moved)
				{
					PanObject(touch.position);
				}

			break;
			case 2:   // Double touch

				// With rotation allowed, two fingers rotate by the second finger's drag and never
				// zoom.
				if(SelfieMode.allowRotate)
				{
					if (!wasRotatingLastFrame) // Just started, but second finger did not touch yet
					{   
						// The first two-finger frame only seeds the rotate position, so the first
						// delta is not measured from an old point.
						startRotatePosition = lastRotatePosition = Input.GetTouch (1).position;
						wasRotatingLastFrame = true;
					}
					else 
					{
						RotateObject ( Input.GetTouch (1).position );
					}
				}
				else
				{
					var newZoomPositions = new Vector2[]{ 
						Input.GetTouch(0).position,
						Input.GetTouch(1).position
					};

					if(!wasZoomingLastFrame)
					{
						lastZoomPositions = newZoomPositions;
						wasZoomingLastFrame = true;
					}
					else
					{
						// Zoom based on the distance between the new positions compared to the 
						// distance between the previous positions
						var newDistance = Vector2.Distance(newZoomPositions[0], newZoomPositions[1]);
						var oldDistance = Vector2.Distance(lastZoomPositions[0], lastZoomPositions[1]);
						// Example: fingers 200 pixels apart last frame and 230 now give offset 30;
						// with ZoomSpeedTouch 0.025 the animal moves 0.75 toward negative Z.
						var offset = newDistance - oldDistance;

						ZoomObject(offset, ZoomSpeedTouch);

						lastZoomPositions = newZoomPositions;
					}
				}

			break;


			// No touch, or three or more, ends any pinch or rotate.
			default: 
				wasZoomingLastFrame = false;
				wasRotatingLastFrame = false;
				break;
		}

	}

	void HandleMouse()
	{

		// Both buttons seed their last position on the press frame and apply deltas while held.
		if(Input.GetMouseButtonDown(0))
		{
			lastPanPosition = Input.mousePosition;
		}
		else if(Input.GetMouseButton(0))
		{
			PanObject(Input.mousePosition);
		}

		if(Input.GetMouseButtonDown(1))
		{
			startRotatePosition = lastRotatePosition = Input.mousePosition;
		}
		else if(Input.GetMouseButton(1))
		{
			RotateObject(Input.mousePosition);
		}

		float offset = Input.GetAxis("Mouse ScrollWheel");// negative = zooming out
		// ZoomObject returns at once for a zero value, so this does nothing on frames without
		// scrolling.
		ZoomObject(offset, ZoomSpeedMouse);
	}

	void PanObject(Vector3 newPanPosition)
	{
		// Determine how much to move the object
		Vector3 offset = cam.ScreenToViewportPoint(lastPanPosition - newPanPosition);

		// The delta is last minus new, so negating it moves the object with the pointer: dragging
		// 100 pixels right on a 1000-pixel-wide screen gives offset.x -0.1 and, at PanSpeed 3.5, a
		// move of +0.35 in X.
		Vector3 move = new Vector3(-offset.x * PanSpeed, -offset.y * PanSpeed, 0);

		// On iOS the Y move is flipped; on other mobile platforms the X move is.
		if(Application.isMobilePlatform)
		{
			if(!isiOS)
			{
				move.x *= -1;
			}
			else
			{
				move.y *= -1;
			}

		}

		transform.Translate(move, Space.World);

		// Check Bounds
		Vector3 newPos = transform.position;
		// Only X and Y are clamped, since panning never changes Z.
		newPos.x = Mathf.Clamp(transform.position.x, BoundsX[0], BoundsX[1]);
		newPos.y = Mathf.Clamp(transform.position.y, BoundsY[0], BoundsY[1]);
		transform.position = newPos;

		// Remember this position for next frame
		lastPanPosition = newPanPosition;
	}

	void RotateObject(Vector3 newRotatePosition)
	{
		// The viewport delta is scaled to degrees by 100, so dragging across the full screen
		// height turns the animal 100 degrees.
		Vector3 offset = cam.ScreenToViewportPoint(lastRotatePosition - newRotatePosition);

		if(isiOS)
		{
			offset.y *= -1;
		}
		else
		{
			offset.x *= -1;
		}

		// The axes come from the camera, but Space.Self applies them in the animal's local frame.
		transform.Rotate(cam.transform.right, offset.y * 100, Space.Self);
		transform.Rotate(cam.transform.up, offset.x * 100, Space.Self);
		transform.eulerAngles = transform.eulerAngles.SetZ(0);
		lastRotatePosition = newRotatePosition;
	}

	void ZoomObject(float offset, float speed)
	{
		// A zero offset leaves position and clamping untouched.
		if(offset == 0) return;

		// Positive offsets, from spreading fingers or scrolling up, move toward negative Z; e.g. a
		// scroll of 0.1 at ZoomSpeedMouse 2 moves 0.2.
		var zoom = new Vector3(0, 0, -offset * speed);
		transform.Translate(zoom, Space.World);


		Vector3 newPos = transform.position;
		newPos.x = Mathf.Clamp(transform.position.x, BoundsX[0], BoundsX[1]);
		newPos.y = Mathf.Clamp(transform.position.y, BoundsY[0], BoundsY[1]);
		// Z stays between MinZoomDistance and MaxZoomDistance ahead of the camera, e.g. 1 to 10
		// with the camera at Z 0.
		newPos.z = Mathf.Clamp(transform.position.z, BoundsZ[0], BoundsZ[1]);
		transform.position = newPos;
	}

	void CalculateBounds()
	{
		float distance = animal.transform.position.z - cam.transform.position.z;
		// Example: distance 5 and a 60-degree field of view give height 2 × 5 × tan 30° ≈ 5.77; at
		// aspect 16/9 the width is ≈ 10.26, so X spans camera X ± 5.13 and Y spans ± 2.89.
		float frustumHeight = 2.0f * distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad); 
		float frustumWidth = frustumHeight * cam.aspect;


		BoundsX = new float[2]{ 
			cam.transform.position.x - (frustumWidth * 0.5f),
			cam.transform.position.x + (frustumWidth * 0.5f)
		};

		BoundsY = new float[2]{ 
			cam.transform.position.y - (frustumHeight * 0.5f),
			cam.transform.position.y + (frustumHeight * 0.5f)
		};

		BoundsZ = new float[2]{ 
			cam.transform.position.z + MinZoomDistance,
			cam.transform.position.z + MaxZoomDistance
		};

		if(isiOS)
		{
			// On iOS the bounds are negated to match the mirrored space; each pair is swapped as it is
			// negated, so it stays ordered.
			BoundsX = new float[2]{ -BoundsX[1], -BoundsX[0] };
			BoundsY = new float[2]{ -BoundsY[1], -BoundsY[0] };
		}
	}

	void UpdatePanSpeed()
	{
		
		float distance = animal.transform.position.z - cam.transform.position.z;
		// Speed grows in proportion to depth: with DefaultOffset 5, a distance of 5 gives 3.5 and
		// a distance of 10 gives 7, so a drag covers a similar share of the screen at any zoom.
		float offset = distance / DefaultOffset;

		PanSpeed = DefaultPanSpeed * offset;
	}

	void OnDestroy()
	{
		if(isiOS && invertCullingScript != null)
		{
			// OnPostRender sets GL.invertCulling back to false before the component is destroyed,
			// so culling is not left inverted.
			invertCullingScript.OnPostRender();
			Destroy(invertCullingScript);
		}
	}
}
