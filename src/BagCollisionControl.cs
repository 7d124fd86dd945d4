using UnityEngine;

[RequireComponent(typeof(PolygonCollider2D))]
public class BagCollisionControl : MonoBehaviour
{

	//3 Collider for regular, toasted, dead
	public PolygonCollider2D[] ColliderShapes;

	void OnCollisionEnter2D(Collision2D other)
	{

		//Lose only when it is not a ladder pull strike!   &  spread collider hitting logic for all players
		if (other.gameObject.name.Contains("bag") & !_GM.instance.bIsReviving)
		{
			//Donkey - H2E Counter:
			if (name.Contains("DonkeyAnimated") & !_GM.instance.bGameLost)
			{
				_GM.instance.bWasHitByBag = true;
				//Only for Donkey (potential player!): activate DonkeyToast - State:
				SwapColliders();

			}


			// Lose Game Setting:
			_GM.instance.bGameLost = true;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Replaces the inspector array with every PolygonCollider2D on this object, in component
		// order.
		ColliderShapes = gameObject.GetComponents<PolygonCollider2D>();
	}

	void SwapColliders()
	{
		// Turns the first collider off and the second on. With a single collider nothing changes.
		if (ColliderShapes.Length > 1)
		{
			ColliderShapes[0].enabled = false;
			ColliderShapes[1].enabled = true;
		}
	}
}
