/*
 * Holds the Boost and TutorialPopUp objects and exposes the instance through a static field.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    public GameObject Boost;
    public GameObject TutorialPopUp;
    public static Tutorial instance;

    public void Awake()
    {
        instance = this;
    }
}
