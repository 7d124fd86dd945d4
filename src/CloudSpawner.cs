using UnityEngine;

public class CloudSpawner : MonoBehaviour
{

	public GameObject cloudPrefab;
	public float spawnDistance;
	public float scaleVariation;
	public int count;

	float yMin, yMax;

	// Use this for initialization
	void Start()
	{

		yMin = transform.GetComponent<Collider2D>().bounds.min.y;
		yMax = transform.GetComponent<Collider2D>().bounds.max.y;

		for (int i = 0; i < count; i++)
		{
			Spawn(i);
		}

	}

	public void Spawn(int offset)
	{

		//Instantiate at spawner position, so always further right than the visible background:
		var scale = Random.Range(-scaleVariation, scaleVariation);
		var pos = transform.position;
		// Spreads clouds evenly over spawnDistance. For example, 40 and a count of 4 give offsets
		// 0, 10, 20 and 30.
		pos.x += offset * spawnDistance / count;
		pos.y = Random.Range(yMin, yMax);
		pos.z -= scale * 2;

		var cloud = Instantiate(cloudPrefab, pos, Quaternion.identity);

		var script = cloud.gameObject.GetComponent<ParallaxShift>();
		script.parallaxRatio -= scale / 4;

		var BG_Destroyer = cloud.gameObject.GetComponent<BG_Destroy>();
		//Assign already existing spawn distance: 
		BG_Destroyer.respawnDistance = spawnDistance;
		cloud.transform.localScale += new Vector3(scale, scale, 0);

	}
}
