/*
 * Central audio player: one AudioSource plays music chosen by name and another plays effects.
 * Volume sliders on the menu and pause screens are kept in step and saved to GameData. Start loads
 * the saved volumes and attaches the click sound to every Button it finds.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class SoundItem {
	public string name;
	public AudioClip clip;
}
public class SoundManagers : MonoBehaviour {
	public static SoundManagers instance;

	public AudioSource BGM;
	public AudioSource SFX;

	public AudioClip buttonSound;
	public AudioClip DieSound;

	public Slider BGMSliderMenu;
	public Slider SFXSliderMenu;
	public Slider BGMSliderPause;
	public Slider SFXSliderPause;

	public SoundItem[] sounds;

	[HideInInspector] public Button[] allButton;
	UnityEngine.Events.UnityAction action;
	void Awake() {
		instance = this;

	}

	void Start () {

		BGM.volume = GameData.instance.getBGM;
		SFX.volume = GameData.instance.getSFX;

		// Sliders are optional; missing ones are skipped.
		if( BGMSliderMenu != null ){
			BGMSliderMenu.value = BGM.volume;
		}
		if( SFXSliderMenu != null ){
			SFXSliderMenu.value = SFX.volume;
		}
		
		if( BGMSliderPause != null ){
			BGMSliderPause.value = BGM.volume;
		}
		if( SFXSliderPause != null ){
			SFXSliderPause.value = SFX.volume;
		}

		action = new UnityEngine.Events.UnityAction(buttonSoundVoid);
		
		addButtonListener();
	}

	public void addButtonListener ()
	{

		allButton = FindObjectsOfType (typeof(Button)) as Button[];
		for (int i = 0; i < allButton.Length; i++) {
			// Removing before adding keeps each button at a single listener even though this runs
			// repeatedly.
			allButton [i].onClick.RemoveListener (action);
			allButton [i].onClick.AddListener (action);
		}

	}

	public void buttonSoundVoid ()
	{
		if (buttonSound != null) {
			instance.PlaySFX (buttonSound);
		}
		// Rescans after every click, so buttons that became active since Start also get the sound.
		addButtonListener ();
	}

	public void PlayBGM (string _name)
	{
		// Plays the first entry with a matching name; an unknown name leaves the current music
		// playing.
		for (int i = 0; i < sounds.Length; i++) {
			if (sounds [i].name == _name) {
				BGM.Stop ();
				BGM.clip = sounds [i].clip;
				BGM.Play ();
				break;
			}
		}
	}

	public void PlaySFX(AudioClip clip)
	{
		SFX.PlayOneShot(clip);
	}

	/// <summary>
	/// The menu slider sets the volume, the pause slider is synced to it and the value is saved;
	/// the other three setters mirror this.
	/// </summary>
	public void setBGMMenu(){

		if( BGMSliderMenu != null ){
			BGM.volume = BGMSliderMenu.value;
		}
		if( BGMSliderPause != null ){
			BGMSliderPause.value = BGM.volume;
		}
		
		GameData.instance.setBGM(BGM.volume);

	}

	public void setBGMPaused(){

		if( BGMSliderPause != null ){
			BGM.volume = BGMSliderPause.value;
		}
		if( BGMSliderMenu != null ){
			BGMSliderMenu.value = BGM.volume;
		}
		GameData.instance.setBGM(BGM.volume);
		
	}

	public void setSFXMenu(){

		if( SFXSliderMenu != null ){
			SFX.volume = SFXSliderMenu.value;
		}
		if( SFXSliderPause != null ){
			SFXSliderPause.value = SFX.volume;
		}
		GameData.instance.setSFX(SFX.volume);

	}

	public void setSFXPaused(){

		if( SFXSliderPause != null ){
			SFX.volume = SFXSliderPause.value;
		}
		if( SFXSliderMenu != null ){
			SFXSliderMenu.value = SFX.volume;
		}
		GameData.instance.setSFX(SFX.volume);
		
	}


}
