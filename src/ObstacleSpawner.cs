/*
 * While in game, spawns a random obstacle prefab on the ground under this object each time it has
 * moved more than easyDistance along x since the last spawn, tilted to match the ground slope.
 */
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour
{
    public float easyDistance;
    public float mediumDistance;
    public float hardDistance;

    public GameObject[] obstacles;

    private float fCurrentDistance; 
    LayerMask lMask = 1 << 8;


	void Start () {
        fCurrentDistance = transform.position.x;
    }

    void Update ()
    {
        if (!_GM.instance.bIsInGame)
            return;

        if ((transform.position.x - fCurrentDistance) > easyDistance)
        {
            fCurrentDistance = transform.position.x;
            SpawnObstacle();
        }

    }


    private void SpawnObstacle()
    {

        // launch probe phased
        RaycastHit2D hit = Physics2D.Raycast(
            transform.position,
            -Vector2.up,
            20f,
            lMask);

        // The spawn distance is already reset, so after a miss the next try waits another
        // easyDistance.
        if (hit.collider == null)
        {
            Debug.LogError("=========== NO GROUND TO SPAWN ON! ============");
            return;
        }


        // randomer
        int iPrefab = Mathf.RoundToInt(Random.Range(0, obstacles.Length));


        // track by normal
        Vector3 posAlignHit = hit.normal;
        // Keeps forward on z and points the obstacle's up axis along the ground normal.
        Quaternion targetRotation = Quaternion.LookRotation(Vector3.forward, posAlignHit);

        // spawn
        Instantiate(obstacles[iPrefab], hit.point, targetRotation);

    }
}
