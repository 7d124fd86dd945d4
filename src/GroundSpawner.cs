using UnityEngine;

public class GroundSpawner : MonoBehaviour
{
    public GameObject startGround;
    public GameObject[] easyGround;
    public GameObject[] mediumGround;

    int randomID;
    Vector3 offset;

	// Use this for initialization
	void Start ()
    {
        // only create out first ground tile. let the spawn function handle the rest!

        GameObject.Instantiate(startGround, this.transform.position, Quaternion.identity);

        for (int i=1;i<_GM.instance.iBG_Shift_Number; i++)
        {
            offset = new Vector3(_GM.instance.fBG_width * i, 0, 0);
            // Random.Range(int, int) excludes the max, so any prefab in each array can be picked.
            randomID = Mathf.RoundToInt(UnityEngine.Random.Range(0, easyGround.Length));
            GameObject.Instantiate(easyGround[randomID], this.transform.position+offset, Quaternion.identity);
        }
    }
    public void SpawnGround()
    {
        // Each new tile goes one tile width further on for every tile spawned so far, so
        // iGroundCount has to start right after the initial tiles.
        offset = new Vector3(_GM.instance.fBG_width * _GM.instance.iGroundCount, 0f, 0f);
        randomID = Mathf.RoundToInt(UnityEngine.Random.Range(0, mediumGround.Length));
        GameObject.Instantiate(mediumGround[randomID], this.transform.position+offset, Quaternion.identity);
        _GM.instance.iGroundCount++;
    }


}
