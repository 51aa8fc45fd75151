using UnityEngine;

/// <summary>
/// The world map camera. When the map opens it travels from where it stands to StartPos in
/// MoveTime seconds, then raises CameraOnStartPosEvent; isMoving is true on the way.
/// </summary>
public class WorldmapCamera : MonoBehaviour
{
	public static WorldmapCamera Instance;

	public bool isMoving;

	public event System.Action CameraOnStartPosEvent;

	/// <summary>
	/// Where the camera rests once the map is open.
	/// </summary>
	public Transform StartPos;

	public float MoveTime = 2f;

	private Vector3 FromPos;
	private Quaternion FromRot;
	private float MoveTimer;

	private void Awake()
	{
		Instance = this;
		isMoving = true;
	}

	private void Start()
	{
		FromPos = transform.position;
		FromRot = transform.rotation;
		MoveTimer = 0f;
	}

	private void Update()
	{
		if (!isMoving)
		{
			return;
		}

		MoveTimer += Time.deltaTime;
		float t = MoveTimer >= MoveTime ? 1f : MoveTimer / MoveTime;
		// Eases out: fast at first, slowing down on arrival.
		float eased = 1f - (1f - t) * (1f - t);
		transform.position = FromPos + (StartPos.position - FromPos) * eased;
		transform.rotation = Quaternion.Slerp(FromRot, StartPos.rotation, eased);

		if (t >= 1f)
		{
			isMoving = false;
			if (CameraOnStartPosEvent != null)
			{
				CameraOnStartPosEvent();
			}
		}
	}
}
