/*
 * Keeps the run's score and distance. Update adds distance over time, scaled by
 * distanceMultiplier; it raises the multiplier when a boost starts and ends the boost once
 * boostLimit distance is covered. After the player dies it submits and saves the results once and
 * fills the end-of-run labels, while getCoin handles each coin pickup.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scores : MonoBehaviour
{
    public static Scores instance;
    public Text TotalBananaLbl;
    public Text CurrentHealthLbl;
    public Text CurrentHealthLblRevive;

    public Text ScoreEndLbl;
    public Text DistanceEndLbl;
    public Text BestDistance;

    public AudioClip coinSound;
    public Text scoreLbl;
    public Text distanceText;
    [HideInInspector]public float totalCoins;
    public int distanceMultiplier = 1;
    bool isDone = false;
    int normalMultiplier = 1;
    [HideInInspector] public int startDistance;
    float boostSpeed;
    float normalSpeed;
    public float tempDistance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // One-time grant of 5 revives, remembered through the doneRevive PlayerPrefs flag.
        if(PlayerPrefs.GetInt("doneRevive",0) == 0)
        {
            GameData.instance.setConsumableItem("Revive",5);
            PlayerPrefs.SetInt("doneRevive",1);
        }
        GameData.instance.resetTempCoin();
        // Baseline multiplier, restored when a boost ends.
        normalMultiplier = distanceMultiplier;
        boostSpeed = endLessController.instance.boostSpeed;
        normalSpeed = endLessController.instance.normalSpeed;

        
    }

    bool isdoneagain;

    void Update()
    {
        if (!PlayerHealth.instance.isPlayerDead)
        {

            if (Time.timeScale < 1f)
            {
                return;
            }
            // Cleared on every live frame, so a revived run reports its results again at the next
            // death.
            isdoneagain = false;
            distanceText.text = Mathf.CeilToInt(tempDistance).ToString();

            if (endLessController.instance.isBoosting)
            {
                if (!isDone)
                {
                    isDone = true;
                    startDistance = Mathf.CeilToInt(tempDistance);
                    // The multiplier grows by the rounded-up speed ratio; a boost speed of 20 over
                    // a normal speed of 8 gives ceil(2.5) = 3.
                    distanceMultiplier = distanceMultiplier * (Mathf.CeilToInt(boostSpeed / normalSpeed));
                }
                else if (tempDistance - startDistance >= GameData.instance.boostLimit)
                {
                    // The boost ends after boostLimit distance units from where it began.
                    endLessController.instance.normalingSpeed();
                    isDone = false;
                    distanceMultiplier = normalMultiplier;
                }
            }

            if (endLessController.instance.groundSpeed > 0f)
            {
                // Distance only grows while the ground moves, at distanceMultiplier units per
                // second.
                tempDistance += Time.deltaTime * distanceMultiplier;
            }
        }
        else {
            if(!isdoneagain)
            {
                isdoneagain = true;
                endLessController.instance.reviveDone = false;

            SA_Singleton<UM_GameServiceManager>.Instance.SubmitScore(GameData.instance.leaderBoard_Id,Mathf.CeilToInt(tempDistance));

            GameData.instance.saveCoin();
            GameData.instance.setDistance(tempDistance);

            ScoreEndLbl.text = GameData.instance.tempCoin.ToString();
                        DistanceEndLbl.text = "Distance : " + Mathf.CeilToInt(tempDistance).ToString();
            BestDistance.text = "Best : " + GameData.instance.getDistance.ToString();
            }

        }
    }

    public void getCoin()
    {
        SoundManagers.instance.PlaySFX(coinSound);
        // Double coins award 2 per pickup; every pickup also charges the boost meter.
        if(GameData.instance.doubleBanana)
        {
            totalCoins+=2;
            GameData.instance.addCoin(2);
        }
        else
        {
        totalCoins++;
            GameData.instance.addCoin(1);
        }
        scoreLbl.text = totalCoins.ToString();
        endLessController.instance.addBoostAmount();

    }

    public void OpenShop()
    {
        TotalBananaLbl.text = GameData.instance.getCoin.ToString();
    }

}
