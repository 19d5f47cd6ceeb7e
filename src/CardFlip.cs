using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles one face-down card. When clicked it is compared with the card held open in
/// GameController, and matched pairs reduce closeCard.
/// </summary>
public class CardFlip : MonoBehaviour {

    public int num;

    public int card;

    public GameController gc;

    Image img;

    Transform canvas;

    Transform next;

    // Start is called before the first frame update
    void Start() {
        img = GetComponent<Image>();
        gc = GameObject.Find("Main Camera").GetComponent<GameController>();
        canvas = GameObject.Find("Canvas").transform;
        next = canvas.Find("next");
        next.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {

    }

    public void Flip() {
        // A card that already shows its face, or any card while a mismatched pair waits to turn
        // back, takes no flip.
        if (img.sprite == gc.sps[num] || gc.turningBack) {
            return;
        }
        // lastCard of -1 means no card is waiting for a partner, so this flip becomes the first of
        // a pair.
        if (gc.lastCard == -1) {
            gc.lastNum = num;
            gc.lastCard = card;
            img.sprite = gc.sps[num];
        } else {
            // Cards are matched by num, and the partner is looked up by its "card_" name, so names
            // must stay unique.
            if (num == GameObject.Find("card_" + gc.lastCard).GetComponent<CardFlip>().num) {
                gc.lastCard = -1;
                img.sprite = gc.sps[num];
                gc.closeCard -= 2;
            } else {
                img.sprite = gc.sps[num];
                gc.turningBack = true;
                // The short pause lets the second face show before TurnBack turns both back to
                // sps[0].
                Invoke("TurnBack", 0.2f);
            }
        }
        // Once closeCard reaches zero every pair is open, so the level is counted as cleared and
        // time is frozen.
        if (gc.closeCard == 0) {
            next.gameObject.SetActive(true);
            gc.level++;
            Time.timeScale = 0;
        }
    }
    void TurnBack() {
        img.sprite = gc.sps[0];
        GameObject.Find("card_" + gc.lastCard).GetComponent<Image>().sprite = gc.sps[0];

        gc.lastCard = -1;
        gc.turningBack = false;
        
    }
}
