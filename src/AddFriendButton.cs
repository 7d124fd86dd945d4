using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(ButtonHelper))]
public class AddFriendButton : MonoBehaviour
{

	public Color32 DisabledColor;

	Animator anim;
	Mesh mesh;
	int vertCount;
	Color32[] vcActive;

	Color32[] vcDisabled;

	bool Disabled;
	AudioSource disabledSound;

	// Use this for initialization
	void Start()
	{

		anim = GetComponent<Animator>();
		mesh = GetComponent<MeshFilter>().mesh;
		disabledSound = GetComponent<AudioSource>();


		vertCount = mesh.vertices.Length;
		vcActive = mesh.colors32;

		if (vcActive.Length == 0)
		{
			Debug.LogError("MESH " + name + " HAS NO VERTEX COLORS!");
		}

		vcDisabled = new Color32[vertCount];

		for (int i = 0; i < vertCount; i++)
		{
			vcDisabled[i] = DisabledColor;
		}

		// The button is usable only while a Facebook login is active.
		Disabled = !FB.IsLoggedIn;

		ColorUpdate();

		// Started by name, so only StopCoroutine("Listen") can stop it.
		StartCoroutine("Listen");
	}


	void OnMouseDown()
	{
		_GM.instance.bButtonHitInThisFrame = true;

		if (Disabled == true)
		{
			//Play(): if-check is necessary to prevent audio duplicatiopn caused by prolonged / more complex player presses!
			if (!disabledSound.isPlaying)
			{
				anim.SetTrigger("DisabledReact");
				if (Global.bSoundActive)
					disabledSound.Play();
			}
			return;
		}

		//Play animation:
		anim.SetTrigger("ButtonPressed");
		_GM.instance.optionsMenu.PlayClickSound();

		// Only reached while logged in.
		_GM.instance.fbManager.InviteNewFriend();

	}

	/// <summary>
	/// Polls the login state every 0.2 s of real time, so it keeps running when timeScale is 0. It
	/// recolors only on a change but rewrites the ButtonHelper flag on every pass, for as long as
	/// the object lives.
	/// </summary>
	IEnumerator Listen()
	{
		while (true)
		{
			var prevState = Disabled;
			Disabled = !FB.IsLoggedIn;

			if (Disabled != prevState)
			{
				ColorUpdate();

			}

			GetComponent<ButtonHelper>().bIsButtonDisabled = Disabled;
			yield return new WaitForSecondsRealtime(0.2f);
		}
	}



	private void ColorUpdate()
	{
		if (Disabled == true)
		{
			mesh.colors32 = vcDisabled;
		}

		else
		{
			mesh.colors32 = vcActive;
		}
	}

	void LateUpdate()
	{
		//Hack: Sets this variable in _GMs Update() function after it has been set to false at the end of the last LateUpdate() function.
		//This is to make the component know wether a button has been clicked in this frame, because the order of Unitys execution order of script components
		//seems to be random. There are methods to prioritize this, but its not comfortable and results in worse code quality.
		_GM.instance.bButtonHitInThisFrame = false;
	}

}
