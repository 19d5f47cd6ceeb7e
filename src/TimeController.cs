using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Shows the seconds left for the level and ends the game at zero.
/// </summary>
public class TimeController : MonoBehaviour {

    public GameController gc;

    public int time;

    public int startTime;

    public GameObject retry;

    public GameObject gameover;

    // Start is called before the first frame update
    void Start() {
        startTime = (int)Time.time;
    }

    // Update is called once per frame
    void Update() {
        // While a cleared level or a timeout freezes time, the shown count stays as it was.
        if (Time.timeScale == 0) {
            return;
        }
        // The count is whole seconds since startTime, and GameController resets startTime each
        // time a level is dealt.
        time = (int)(Time.time - startTime);
        // The limits are 10, 20 and 30 seconds. Any level above 2 uses 30.
        if (gc.level == 1) {
            GetComponent<Text>().text = (10 - time).ToString();
            if (10 - time <= 0) {
                gameover.SetActive(true);
                retry.SetActive(true);
                // The game freezes at timeScale 0 until StartGame sets it back to 1.
                Time.timeScale = 0;
            }
        } else if (gc.level == 2) {
            GetComponent<Text>().text = (20 - time).ToString();
            if (20 - time <= 0) {
                gameover.SetActive(true);
                retry.SetActive(true);
                Time.timeScale = 0;
            }
        } else {
            GetComponent<Text>().text = (30 - time).ToString();
            if (30 - time <= 0) {
                gameover.SetActive(true);
                retry.SetActive(true);
                Time.timeScale = 0;
            }
        }
    }
}
