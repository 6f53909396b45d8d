/*
 * Keeps a finite sheet of water under the player. Start lays out a TileGridSize by TileGridSize
 * grid of tiles centred on the spawn point, then waits until the player is ready. After that, each
 * FixedUpdate moves a tile that has fallen more than 1.33 tile sizes behind along the player's
 * direction of travel ahead by the full grid width.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterGrid : MonoBehaviour
{
	public GameObject WaterTilePrefab;
	public float TileSize = 10;
	public int TileGridSize = 3;

	Transform[] groundTiles;
	Rigidbody playerBody;

	IEnumerator Start ()
	{
		var game = Dependencies.Get<Game>();
		var playerPos = game.PlayerSpawn.position;
		playerPos.y = 0;

		groundTiles = new Transform[TileGridSize * TileGridSize];

		// create grid
		int index = 0;
		for (int i = 0; i < TileGridSize; ++i)
			for (int ii = 0; ii < TileGridSize; ++ii) {
				var result = Instantiate(WaterTilePrefab, transform);
				// Integer division centres the grid. With size 3 and TileSize 10, the offsets are
				// -10, 0 and 10.
				result.transform.position = playerPos + new Vector3(
					(i - TileGridSize/2) * TileSize, 0, (ii - TileGridSize/2) * TileSize
				);
				groundTiles[index++] = result.transform;
			}

		yield return new WaitUntil(() => game.IsPlayerReady);

		var player = Dependencies.Get<Game>().PlayerSailBoat;
		playerBody = player.Body;
	}

	void FixedUpdate ()
	{
		if (playerBody == null)
			return;
		
		var velocity = playerBody.velocity;
		var playerPos = playerBody.position;
		float borderSize = TileSize * 1.33f;
		for (int i = 0; i < groundTiles.Length; ++i) {
			var tile = groundTiles[i];
			bool changed = false;
			if (velocity.x > 0) {
				if (tile.transform.position.x < playerPos.x - borderSize) {
					tile.transform.position += new Vector3(TileSize * TileGridSize, 0, 0);
					changed = true;
				}
			} else if(velocity.x < 0) {
				if (tile.transform.position.x > playerPos.x + borderSize) {
					tile.transform.position -= new Vector3(TileSize * TileGridSize, 0, 0);
					changed = true;
				}
			}

			if (velocity.z > 0) {
				if (tile.transform.position.z < playerPos.z - borderSize) {
					tile.transform.position += new Vector3(0, 0, TileSize * TileGridSize);
					changed = true;
				}
			} else if(velocity.z < 0) {
				if (tile.transform.position.z > playerPos.z + borderSize) {
					tile.transform.position -= new Vector3(0, 0, TileSize * TileGridSize);
					changed = true;
				}
			}

			// At most one tile moves per physics step. For larger jumps, the rest follow on later
			// steps.
			if (changed)
				break;
		}
	}
}
