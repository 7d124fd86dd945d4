using UnityEngine;

public class BG_Pusher : MonoBehaviour
{

	void Start()
	{
		if (tag == "GROUNDTag")
		{
			CheckRecordAndMileSignsLanded();
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{

		if (other.tag == "BGTag")
		{

			if (tag == "GROUNDTag")
			{
				// The replacement ground piece is requested before this one is destroyed.
				_GM.instance.groundSpawner.SpawnGround();
				Destroy(gameObject);
			}

			//Push the other game objects - which all are 3D quad meshes - in this way to have lighting effects:
			else
				transform.Translate(_GM.instance.fBG_width * _GM.instance.iBG_Shift_Number, 0, 0);

		}

	}



	void CheckRecordAndMileSignsLanded()
	{
		if (gameObject.layer == 8)
		{ //8 = Bounds Layer; only through bounds collider, everything else is static
			var pos = _GM.instance.RecordSign.transform.position.x;
			var col = gameObject.GetComponent<PolygonCollider2D>();
			// The sign's x must lie strictly inside the collider bounds.
			if (pos > col.bounds.min.x & pos < col.bounds.max.x)
			{
				_GM.instance.LandRecordSign();
			}

			pos = _GM.instance.mileSign.transform.position.x;
			if (pos > col.bounds.min.x & pos < col.bounds.max.x)
			{
				_GM.instance.mileSign.GetComponent<MileSignMover>().LandMileSign();
			}

		}
	}

}
