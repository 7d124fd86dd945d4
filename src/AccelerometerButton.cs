using UnityEngine;

[RequireComponent(typeof(ButtonHelper))]
public class AccelerometerButton : MonoBehaviour
{

	public Color32 PassiveColor;
	public Color32 DisabledColor;

	Animator anim;
	Mesh mesh;
	int vertCount;
	Color32[] vcActive;
	Color32[] vcPassive;
	Color32[] vcDisabled;

	bool Active;
	bool Disabled;


	AudioSource disabledSound;


	/// <summary>
	/// Awake runs before any Start, so the saved choice is in Global before other scripts read it.
	/// The default "True" turns tilt on at first launch, and bool.Parse throws on any other stored
	/// text.
	/// </summary>
	void Awake()
	{
		//Ensuring that the button graphics will be set correctly on game launch:
		Active = bool.Parse(PlayerPrefs.GetString("Accelerometer", "True"));
		Global.bAccelerometerInputEnabled = Active;
	}

	// Use this for initialization
	void Start()
	{

		anim = GetComponent<Animator>();
		mesh = GetComponent<MeshFilter>().mesh;
		disabledSound = GetComponent<AudioSource>();


		vertCount = mesh.vertices.Length;
		// vcActive keeps the mesh's own colors. The passive and disabled arrays get one entry per
		// vertex so they can replace them whole.
		vcActive = mesh.colors32;

		if (vcActive.Length == 0)
		{
			Debug.LogError("MESH " + name + " HAS NO VERTEX COLORS!");
		}

		vcPassive = new Color32[vertCount];
		vcDisabled = new Color32[vertCount];

		for (int i = 0; i < vertCount; i++)
		{
			vcPassive[i] = PassiveColor;
			vcDisabled[i] = DisabledColor;
		}

		// Without an accelerometer the button is locked, and ColorUpdate forces tilt input off
		// whatever the saved value is.
		Disabled = !SystemInfo.supportsAccelerometer;
		GetComponent<ButtonHelper>().bIsButtonDisabled = Disabled;

		ColorUpdate();

	}


	void OnMouseDown()
	{

		_GM.instance.bButtonHitInThisFrame = true;

		// A locked button only plays its reaction, and the saved state stays unchanged.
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
		_GM.instance.optionsMenu.PlayClickSound();
		anim.SetTrigger("ButtonPressed");

		//Toggle state:
		Active = !Active;
		ColorUpdate();

		//Save the new state:
		PlayerPrefs.SetString("Accelerometer", Active.ToString());
		PlayerPrefs.Save();


	}

	/// <summary>
	/// Keeps the tilt input flag matching the shown color. Disabled takes priority over Active.
	/// </summary>
	void ColorUpdate()
	{
		if (Disabled == true)
		{
			Global.bAccelerometerInputEnabled = false;
			mesh.colors32 = vcDisabled;
			return;
		}

		if (Active == true)
		{
			Global.bAccelerometerInputEnabled = true;
			mesh.colors32 = vcActive;
		}

		else
		{
			Global.bAccelerometerInputEnabled = false;
			mesh.colors32 = vcPassive;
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
