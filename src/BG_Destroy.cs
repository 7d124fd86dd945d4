using UnityEngine;

public class BG_Destroy : MonoBehaviour
{

	public float respawnDistance;

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "BGTag")
		{

			//Respawn Clouds, Destroy other Objects (e.g. mountains):
			if (tag == "CloudTag")
			{

				//Hack: Respawns Clouds by replacing their position to the right side of the screen:
				//Respawning by actually instantiating new Objects was taking a lot of frames, breaking the parallex and other ongoing effects!
				var pos = transform.position;
				// Clouds wrap right by the spawn spread plus 10 units. For example, a spread of 40
				// moves a cloud 50 units.
				pos.x += respawnDistance + 10;

				transform.position = pos;

			}
			else
				Destroy(gameObject);


		}
	}


}
