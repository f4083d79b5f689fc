using UnityEngine;

[RequireComponent(typeof(Camera))]
public class MainCam : PartialSingleton<MainCam> {
	[SerializeField] private float camOffset;
	[SerializeField] private float worldCamWidth = 6.5f;
	public Camera Cam { get; private set; }
	private Player player;
	private float prevOffset;
	private float worldMin;
	private float worldMax;
	private bool lockCameraPos;
	private float zoomMod;
	private float shakeStrength;
	private float shakeTimeRemaining;
	private Vector3 cameraPosition;
	private Vector3 cameraPositionMod; // Additional offset added to camera position, for effects like camera shake

	protected void OnEnable() {
		Cam = GetComponent<Camera>();
		player = GameObject.FindWithTag("Player").GetComponent<Player>();
		zoomMod = 1;

		GameObject worldMinObj = GameObject.FindWithTag("WorldMin");
		if(worldMinObj != null) {
			worldMin = worldMinObj.transform.position.x;
		}
		else {
			// Without a WorldMin or WorldMax tagged object, that side is unbounded.
			worldMin = float.MinValue;
		}

		GameObject worldMaxObj = GameObject.FindWithTag("WorldMax");
		if(worldMaxObj != null) {
			worldMax = worldMaxObj.transform.position.x;
		}
		else {
			worldMax = float.MaxValue;
		}

		lockCameraPos = false;

		// update x pos immediately (without lerping)
		var pos = transform.position;
		pos.x = player.transform.position.x;
		transform.position = pos;
	}

	protected void LateUpdate() {
		cameraPositionMod = GetCameraShake();
		shakeTimeRemaining -= Time.deltaTime;

		// Update cam position
		if(!lockCameraPos) {
			cameraPosition = transform.position;

			// Offset x if player is moving
			float xOffset;
			float zoomAmt = 1;
			if(player.Movement.usingBerryPower) {
				xOffset = 0;
				zoomAmt = 0.75f; // Zoom out

			}
			else {
				xOffset = camOffset * (player.Movement.facingRight ? 1 : -1);
			}

			// Zoom
			zoomMod = Mathf.Lerp(zoomMod, zoomAmt, Time.deltaTime * 15f);
			// For example 6.5 * 2 / (16/9) ≈ 7.3, scaled by zoomMod, so 0.75 shows three quarters
			// as much.
			Cam.orthographicSize = worldCamWidth * 2 / Cam.aspect * zoomMod;

			// Smooth out movement
			var smoothedOffset = Mathf.MoveTowards(prevOffset, xOffset, Time.deltaTime * 15);
			prevOffset = smoothedOffset;

			// Update pos
			cameraPosition.x = player.transform.position.x + smoothedOffset;
			// The minimum is the unzoomed size, so while zoomMod ≤ 1 the view's bottom edge stays
			// at or above world y 0.
			float minY = worldCamWidth * 2 / Cam.aspect;
			cameraPosition.y = Mathf.Max(minY, player.transform.position.y);

			// Stop camera left of world min, right of world max
			float halfWidth = Cam.orthographicSize * Cam.aspect;
			cameraPosition.x = Mathf.Clamp(cameraPosition.x, worldMin + halfWidth, worldMax - halfWidth);
			// Reaching the right bound locks the camera until the next OnEnable. Shake is still
			// added below.
			if(cameraPosition.x == worldMax - halfWidth) {
				lockCameraPos = true;
			}
		}

		transform.position = cameraPosition + cameraPositionMod;
	}

	// Returns an offset (in transform pos) to camera position
	private Vector3 GetCameraShake() {
		var shakeOffset = Vector3.zero;

		// decay
		if(shakeTimeRemaining > 0) {
			// Amplitude falls linearly from shakeStrength to zero over the 1 second set by
			// CamShake.
			shakeOffset = Random.insideUnitSphere * shakeStrength * shakeTimeRemaining;
			shakeOffset.z = 0; // keep z pos the same
		}

		return shakeOffset;
	}

	/// <summary>
	/// A new shake replaces any running one.
	/// </summary>
	public void CamShake(float strength) {
		shakeStrength = strength;
		shakeTimeRemaining = 1;
	}
}
