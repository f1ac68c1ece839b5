/*
 * Tracks hits and death: trigger contact with enemies, blocks, obstacles and gates either destroys
 * the object while boosting or hurts or kills the player. Solid collisions are sorted by which
 * side of the player's box they strike, using corner angles that Awake computes from the scaled
 * collider. dead() sets isPlayerDead, which Scores reads to finish the run, freezes time so
 * PlayerControl stops handling input, and counts deaths in PlayerPrefs.
 */
using UnityEngine;

public class PlayerHealth : MonoBehaviour
{
	public static PlayerHealth instance;
	public int health;
	public AudioClip[] ouchClips;

	public bool isPlayerDead = false;
	private float topAngle;
	private float sideAngle;
	bool done = false;

	public GameObject PopUpGateDead;
	public ParticleSystem ExplosionEffect;
	void Awake()
	{
		instance = this;
		health = 3;
		Vector2 size = GetComponent<BoxCollider2D>().size;
		size = Vector2.Scale(size, gameObject.transform.localScale);

		// Angle from vertical to the collider's corner; a scaled size of 1×2 gives atan(0.5) ≈
		// 26.6° for the top sector and 63.4° for each side sector.
		topAngle = Mathf.Atan(size.x / size.y) * Mathf.Rad2Deg;
		sideAngle = 90 - topAngle;
		ExplosionEffect.gameObject.SetActive(false);

		// Submits the stored death count to the leaderboard on each Awake.
		SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore("leaderboard2", PlayerPrefs.GetInt("TotalDead", 0));


	}


	void OnTriggerEnter2D(Collider2D col)
	{
		switch (col.gameObject.tag)
		{
			// Enemies cost one health and are removed whether or not a boost is active.
			case "Enemy":
				ExplosionEffect.gameObject.SetActive(true);
				ExplosionEffect.Play();

				col.gameObject.SetActive(false);
				if (health >= 1)
				{
					TakeDamage();
				}
				break;
			// Outside a boost, trigger contact with a Block does nothing here; solid Block
			// collisions are handled in OnCollisionEnter2D.
			case "Block":
				if(endLessController.instance.isBoosting)
				{
					ExplosionEffect.gameObject.SetActive(true);
					ExplosionEffect.Play();

					col.gameObject.SetActive(false);
				}
				break;
			case "Obstacle":
				if(endLessController.instance.isBoosting)
				{
					ExplosionEffect.gameObject.SetActive(true);
					ExplosionEffect.Play();

					col.gameObject.SetActive(false);
				}
				else {
					dead();
				}
				break;
			// Passing a gate while boosting ends the boost and switches the environment; reaching
			// one at normal speed is fatal.
			case "Gate 1":
				if(endLessController.instance.isBoosting)
				{
					endLessController.instance.normalingSpeed();
					PlayerControl.instance.anim.SetTrigger("Pindah");
					endLessController.instance.switchEnvirontment(endLessController.whatsActive.forestEnvirontment);
				}
				else {
					dead();
				}
				break;
			case "Gate 2":
				if(endLessController.instance.isBoosting)
				{
					endLessController.instance.normalingSpeed();
					PlayerControl.instance.anim.SetTrigger("Pindah");
					endLessController.instance.switchEnvirontment(endLessController.whatsActive.snowEnvirontment);
				}
				else {
					dead();
				}
				break;
			case "Gate 3":
			if(endLessController.instance.isBoosting)
			{
				endLessController.instance.normalingSpeed();
				PlayerControl.instance.anim.SetTrigger("Pindah");
				endLessController.instance.switchEnvirontment(endLessController.whatsActive.woodEnvirontment);
			}
				else {
					dead();
				}
				break;
		}
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		// Direction of the first contact from the player's centre, sorted into sectors: 1 top, 2
		// right, 3 left, 4 bottom.
		Vector3 contact = col.contacts[0].point - transform.position;
		
		int contactSide = 0;
		if (Vector3.Angle(contact, transform.up) <= topAngle)
		{
			contactSide = 1;
		}
		else if (Vector3.Angle(contact, transform.right) <= sideAngle)
		{
			contactSide = 2;
		}
		else if (Vector3.Angle(contact, -transform.right) <= sideAngle)
		{
			contactSide = 3;
		}
		else
		{
			contactSide = 4;
		}
        // Obstacles and gates kill only on a right-side hit; gates also show the gate-death popup.
        switch (contactSide)
        {
			case 2:
		switch (col.gameObject.tag)
		{
			case "Obstacle":
				dead();
				break;
			case "Gate 1":
			PopUpGateDead.SetActive(true);
			dead();
			break;
			case "Gate 2":
			PopUpGateDead.SetActive(true);
			dead();
			break;
			case "Gate 3":
			PopUpGateDead.SetActive(true);
			dead();
			break;
		}
				break;
			default:
				break;
		}

				// Blocks and traps are handled whichever side was hit.
				switch (col.gameObject.tag)
		{
			case "Block":
				ExplosionEffect.gameObject.SetActive(true);
				ExplosionEffect.Play();

				col.gameObject.SetActive(false);
				if (health >= 1)
				{
					TakeDamage();
				}
				break;
			case "Trap":
				dead();
				break;
		}
	}

	void dead()
	{
		PlayerControl.instance.anim.SetBool("Dead", true);
		PlayerControl.instance.anim.SetTrigger("Mati");
		isPlayerDead = true;

		endLessController.instance.GameOverAnimPlay();
		Time.timeScale = 0;

		PlayerPrefs.SetInt("TotalDead", PlayerPrefs.GetInt("TotalDead", 0) + 1);
	}

	/// <summary>
	/// Removes one health and plays a random hurt sound when a SoundManagers instance exists.
	/// </summary>
	void TakeDamage()
	{
		health--;
		int index = Random.Range(0, ouchClips.Length);
		if (SoundManagers.instance != null)
		{
			SoundManagers.instance.PlaySFX(ouchClips[index]);
		}
	}

	public void MatiinPopUp()
	{
		PopUpGateDead.SetActive(false);
	}
}
