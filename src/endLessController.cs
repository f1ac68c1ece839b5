/*
 * Keeps the endless run's speed, boost gauge, environment and game-over flow behind a static
 * instance set in Awake. addBoostAmount fills the gauge until it is full, boostingSpeed spends it
 * for boostSpeed until normalingSpeed is called, and RestartGame either revives the player in
 * place or reloads scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class endLessController : MonoBehaviour
{
	public static endLessController instance;
	public enum whatsActive { forestEnvirontment, snowEnvirontment, woodEnvirontment }

	public GameObject player;
	public float normalSpeed = 10f;
	public float boostSpeed = 30f;
	[HideInInspector] public float groundSpeed;
	public Image fillBoostImage;
	public float boostAmount = 0.1f;
	[HideInInspector] public bool isBoosting;
	public GameObject GameOverPanel;
	// forest, snow and wood, in the order of whatsActive
	public GameObject[] environtments;
	[HideInInspector] public bool revive;
	[HideInInspector] public bool reviveDone;

	void Awake()
	{
		instance = this;
		groundSpeed = normalSpeed;
	}

	public void addBoostAmount()
	{
		// Ignored while boosting, so the gauge only refills after normalingSpeed.
		if (isBoosting)
			return;
		fillBoostImage.fillAmount += boostAmount;
		// The Image clamps fillAmount to 1, so for example 0.95 + 0.1 gives 1 and shows Boost.
		if (fillBoostImage.fillAmount >= 1f)
			Tutorial.instance.Boost.SetActive(true);
	}

	public void boostingSpeed(int limit)
	{
		isBoosting = true;
		groundSpeed = boostSpeed;
		fillBoostImage.fillAmount = 0;
		Tutorial.instance.Boost.SetActive(false);
		GameData.instance.boostLimit = limit;
	}

	public void normalingSpeed()
	{
		isBoosting = false;
		groundSpeed = normalSpeed;
	}

	public void switchEnvirontment(whatsActive active)
	{
		for (int i = 0; i < environtments.Length; i++)
			environtments[i].SetActive(i == (int)active);
	}

	public void GameOverAnimPlay()
	{
		GameOverPanel.SetActive(true);
		SoundManagers.instance.PlaySFX(SoundManagers.instance.DieSound);
		Scores.instance.CurrentHealthLblRevive.text = GameData.instance.getConsumableItem("Revive").ToString();
	}

	public void RestartGame(bool useHeart)
	{
		// A revive costs reviveMultiplier Revive items and is allowed once, because reviveDone is
		// never cleared here; if revive is already true, the revive happens without the cost.
		if (useHeart && !reviveDone && GameData.instance.getConsumableItem("Revive") >= GameData.instance.reviveMultiplier)
		{
			GameData.instance.consumeConsumableItem("Revive", GameData.instance.reviveMultiplier);
			revive = true;
		}
		if (revive)
		{
			PlayerHealth.instance.isPlayerDead = false;
			PlayerHealth.instance.health = 3;
			PlayerControl.instance.anim.SetBool("Dead", false);
			PlayerControl.instance.setItDown();
			GameOverPanel.SetActive(false);
			PlayerHealth.instance.MatiinPopUp();
			Time.timeScale = 1;
			GameData.instance.resetTempCoin();
			revive = false;
			reviveDone = true;
		}
		else if (!useHeart)
		{
			SceneManager.LoadScene(1);
		}
	}
}
