using UnityEngine;

public class BagSpawn : MonoBehaviour {

	public GameObject bag;

	public void Spawn(){
		//instantiate prefabs for the bags,
		_GM.instance.bagsGO = new GameObject[_GM.instance.iBagCount];
		for (int i = 0; i < _GM.instance.iBagCount; i++) {
			// Bags stack 3.7 units apart starting 2.5 up, at 2.5, 6.2 and 9.9, with z stepping
			// 0.01 so no two share a depth.
			_GM.instance.bagsGO [i] = Instantiate (bag, transform.position + new Vector3 (-2.7f, 3.7f * i + 2.5f, 0.01f * i) , Quaternion.identity);
			_GM.instance.bagsGO [i].name = _GM.instance.bagsGO [i].name + i.ToString ();


			//This is done within the spawner because its prefefined specifically.
			//Tutorial highlight object on last bag (so the 2 bags), optional for v2 REQUIREMENT: this is not generic, but works for 3 bags AND tutorial only demands 2.
			if (i == _GM.instance.iBagCount - 1 && !_GM.instance.tutorial.bTutorialDone) {
                // Expects the bag prefab to have a second child that has at least one child of its
                // own.
                GameObject child_BagVisual = _GM.instance.bagsGO[i].transform.GetChild(1).transform.GetChild(0).gameObject;
                if (child_BagVisual != null) {
                    child_BagVisual.AddComponent<TutorialHelper>();
                }


            }

        }

		//Bag references
		_GM.instance.bags = GameObject.FindGameObjectsWithTag ("BagForcePoint");
		GameObject[] bagVisual = GameObject.FindGameObjectsWithTag ("BagVisual");

		//cache bag components
		Rigidbody2D[] rbCacheArray = new Rigidbody2D[_GM.instance.iBagCount];
		SkinnedMeshRenderer[] smrArray = new SkinnedMeshRenderer[_GM.instance.iBagCount];

		for (int i = 0; i < _GM.instance.bags.Length; i++)
		{
			rbCacheArray[i] = _GM.instance.bags[i].GetComponent<Rigidbody2D> ();//separate  components on top bag and bottom bag parent elements
			smrArray[i] = bagVisual[i].GetComponent<SkinnedMeshRenderer>();
		}

		_GM.instance.bagsRB = rbCacheArray;
		_GM.instance.bagsSMesh = smrArray;
	}
}
