/*
 * Deals each level of a card-matching round and resets the shared state that the card scripts read
 * and write: the face-up card waiting for a partner, the pause flag while a mismatch turns back,
 * and the count of face-down cards. StartGame hides the panel and retry UI, restarts the timer,
 * destroys the previous cards, then deals a shuffled grid whose size and layout depend on level.
 * Each card is named "card_" plus its index so the flip logic can find the first card of a pair by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class GameController : MonoBehaviour {

    public Transform canvas;
    public GameObject go;
    /// <summary>
    /// Index of the face-up card still waiting for a partner, or -1 when none is waiting.
    /// </summary>
    public int lastCard;

    public int lastNum;

    public bool turningBack;

    public Sprite[] sps;

    /// <summary>
    /// Cards still face down; it starts at the deck size, and when it reaches 0 the level is
    /// cleared.
    /// </summary>
    public int closeCard;

    public GameObject panel;

    public GameObject retry;

    public GameObject com;

    public int level = 1;

    // Start is called before the first frame update
    void Start() {

        StartGame();
    }

    // Update is called once per frame
    void Update() {

    }

    public void StartGame() {
        panel.SetActive(false);
        retry.SetActive(false);
        lastCard = -1;
        turningBack = false;
        // A cleared level or a timeout sets timeScale to 0, and the timer skips counting while it
        // stays 0.
        Time.timeScale = 1;
        canvas.Find("time").GetComponent<TimeController>().startTime = (int)Time.time;

        // GetComponentsInChildren also returns the container itself, so the name check keeps the
        // container and removes only the old cards.
        foreach (Transform child in canvas.Find("Card").GetComponentsInChildren<Transform>()) {
            if (child.name != "Card") {
                Destroy(child.gameObject);
            }

        }

        List<int> nums = new List<int>();

        int count = 0;
        switch (level) {
            case 1:
                nums = new List<int> { 1, 1, 2, 2, 3, 3 };
                closeCard = 6;
                for (int i = 0; i < 2; i++) {
                    for (int j = 0; j < 3; j++) {
                        // Values are drawn without replacement, so each value is placed exactly
                        // twice; with the int overload, the upper bound nums.Count is excluded.
                        int r = Random.Range(0, nums.Count);
                        GameObject obj = Instantiate(go, Vector3.zero, Quaternion.identity, canvas.Find("Card"));
                        obj.name = "card_" + count;
                        obj.GetComponent<CardFlip>().card = count++;

                        // For level 1, j = 0..2 gives x = -330, 0 and 330, and i = 0..1 gives y =
                        // 150 and -150.
                        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-330 + 330 * j, 150 - 300 * i);
                        obj.GetComponent<CardFlip>().num = nums[r];
                        nums.RemoveAt(r);
                        print(nums.Count);
                    }
                }
            break;

            case 2:
                nums = new List<int> { 1, 1, 2, 2, 3, 3, 4, 4 };
                closeCard = 8;
                for (int i = 0; i < 2; i++) {
                    for (int j = 0; j < 4; j++) {
                        int r = Random.Range(0, nums.Count);
                        GameObject obj = Instantiate(go, Vector3.zero, Quaternion.identity, canvas.Find("Card"));
                        obj.name = "card_" + count;
                        obj.GetComponent<CardFlip>().card = count++;

                        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-450 + 300 * j, 150 - 300 * i);
                        obj.GetComponent<CardFlip>().num = nums[r];
                        nums.RemoveAt(r);
                        print(nums.Count);
                    }
                }
            break;
            case 3:
                nums = new List<int> { 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6 };
                closeCard = 12;
                for (int i = 0; i < 3; i++) {
                    for (int j = 0; j < 4; j++) {
                        int r = Random.Range(0, nums.Count);
                        GameObject obj = Instantiate(go, Vector3.zero, Quaternion.identity, canvas.Find("Card"));
                        obj.name = "card_" + count;
                        obj.GetComponent<CardFlip>().card = count++;

                        obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(-450 + 300 * j, 300 - 300 * i);
                        obj.GetComponent<CardFlip>().num = nums[r];
                        nums.RemoveAt(r);
                        print(nums.Count);
                    }
                }
            break;
            // Any level past 3 deals no cards; it hides the next button and the timer and shows
            // the completion object.
            default:
                canvas.Find("next").gameObject.SetActive(false);
                canvas.Find("time").gameObject.SetActive(false);
                com.SetActive(true);
                break;
        }
    }
}
