/*
 * Pauses the game on load and plays menu music. StartGame puts the player at its first position
 * and resumes time at scale 1. While the game is paused, a first Escape press arms exit and a
 * second one quits. Show and Hide toggle UI objects.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour {
	
	bool ExitGame;
	public GameObject MainMenu;
	
	public void StartGame ()
	{
		endLessController.instance.player.transform.position = PlayerControl.instance.FirstPosition;
		Time.timeScale = 1;
	}

	// Use this for initialization
	void Start () {
		SoundManagers.instance.PlayBGM("Menu");
		Time.timeScale = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Escape is handled only while the game is paused.
		if (Time.timeScale > 0)
			return;
		
		if(Input.GetKeyDown(KeyCode.Escape) && !ExitGame)
		{
       		// The first press only arms the exit; the flag is never cleared here.
       		ExitGame = true;

       		return;
   		} 
		else if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			Application.Quit();
		}
	}
	
	public void Show(GameObject objectToShow)
	{
		objectToShow.SetActive (true);
	}
	
	public void Hide(GameObject objectToHide)
	{
		objectToHide.SetActive (false);
	}
	
	public void Exit()
	{
		Application.Quit();
	}
}
