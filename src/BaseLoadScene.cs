/*
 * Makes the Button on the GameObject named "Start" load the scene "GameScene" when clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BaseLoadScene : MonoBehaviour
{

    public Button button;

    private void Start()
    {
        button = GameObject.Find("Start").GetComponent<Button>();

        button.onClick.AddListener(LoadScene);
    }
           
    void LoadScene()
    {
        SceneManager.LoadScene("GameScene");
    }


}
