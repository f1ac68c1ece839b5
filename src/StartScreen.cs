/*
 * Loads scene index 1 on every frame while LoadScene is true.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartScreen : MonoBehaviour
{
	public bool LoadScene = false;
	void Update()
	{
		if(LoadScene)
			SceneManager.LoadScene(1);
	}
}
