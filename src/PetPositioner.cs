/*
 * Keeps pet anchor transforms trailing the player. Awake records each anchor's offset from the
 * player, and while the player lives, Update eases each anchor toward the player position minus
 * that offset. The ease factor is deltaTime × updateSpeed: at speed 10 and 60 frames per second,
 * an anchor covers about a sixth of the remaining gap each frame.
 */
using UnityEngine;

public class PetPositioner : MonoBehaviour
{
	[SerializeField]
	private GameObject GRPrefab;

	public Transform[] petPositions;
	public Vector3[] petOffsets;

	private PlayerComponent player;
	private PlayerPhysics playerPhysics;

	[SerializeField]
	private float updateDelay;
	[SerializeField]
	private float updateSpeed;

	private Vector3 _cachedPlayerPos;

	void Awake()
	{
		if (!player)
		{
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerComponent>();
			playerPhysics = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerPhysics>();
		}

		for (int i = 0; i < petPositions.Length; i++) 
		{
			// petOffsets needs at least as many entries as petPositions.
			petOffsets[i] = player.transform.position - petPositions[i].position;
		}
	}

	void Update()
	{
		if (player.IsAlive())
		{
			_cachedPlayerPos = player.transform.position;
			for (int i = 0; i < petPositions.Length; i++) 
			{
				petPositions[i].position = Vector3.Lerp(petPositions[i].position, _cachedPlayerPos - petOffsets[i], Time.deltaTime * updateSpeed);
			}
		}
	}
}
