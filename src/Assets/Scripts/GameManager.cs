/*
 * Runs a pair-matching game. Start deals clones of the card prefab in pairs to shuffled positions,
 * and CardClick turns cards face up until two are open. CheckEndGame then compares them by
 * GameObject name: it destroys a match or flips a mismatch back. When no Card remains, it shows
 * particles and returns to the main scene after five seconds. The firstGuess and secondGuess flags
 * keep more than two cards from opening while a comparison runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;



public class GameManager : MonoBehaviour
{


    /// <summary>
    /// CreateCards changes this template's clip, sp and name before each Instantiate, so the two
    /// clones of a pair copy those values.
    /// </summary>
    public GameObject card;
    public Sprite cardBg;
    public Sprite[] cardsSprites;
    /// <summary>
    /// Matched by index with cardsSprites: a pair gets the clip at the same index as its sprite.
    /// </summary>
    public AudioClip[] cardsAudios;
    /// <summary>
    /// Needs an even count of at most 36, one base-36 character per index. It also needs no more
    /// than twice cardsSprites.Length entries, because each pair uses up one sprite and drawing
    /// from an empty pool makes Substring throw.
    /// </summary>
    public Vector2[] cardsPos;
    public GameObject particles;

    /// <summary>
    /// Set by CardClick and read by CheckEndGame.
    /// </summary>
    Card firstCard;
    Card secondCard;
    /// <summary>
    /// Set as each card of a turn is picked; both are cleared only at the end of CheckEndGame.
    /// </summary>
    bool firstGuess;
    bool secondGuess;

    void Start()
    {

        CreateCards();
    }


    /// <summary>
    /// Maps 0–35 to one character: 0–15 through hex format "X", and 16–35 to G–Z. For example, 11
    /// gives "B" and 20 gives "K"; values above 35 give an empty string.
    /// </summary>
    string ConvertToBase36(int i)
    {
        string returnValue = string.Empty;

        if (i <= 15)
        {
            returnValue = i.ToString("X");
        }
        else
        {
            switch (i)
            {
                case 16:
                    returnValue = "G";
                    break;
                case 17:
                    returnValue = "H";
                    break;
                case 18:
                    returnValue = "I";
                    break;
                case 19:
                    returnValue = "J";
                    break;
                case 20:
                    returnValue = "K";
                    break;
                case 21:
                    returnValue = "L";
                    break;
                case 22:
                    returnValue = "M";
                    break;
                case 23:
                    returnValue = "N";
                    break;
                case 24:
                    returnValue = "O";
                    break;
                case 25:
                    returnValue = "P";
                    break;
                case 26:
                    returnValue = "Q";
                    break;
                case 27:
                    returnValue = "R";
                    break;
                case 28:
                    returnValue = "S";
                    break;
                case 29:
                    returnValue = "T";
                    break;
                case 30:
                    returnValue = "U";
                    break;
                case 31:
                    returnValue = "V";
                    break;
                case 32:
                    returnValue = "W";
                    break;
                case 33:
                    returnValue = "X";
                    break;
                case 34:
                    returnValue = "Y";
                    break;
                case 35:
                    returnValue = "Z";
                    break;
            }
        }

        return returnValue;
    }


    /// <summary>
    /// Reverses ConvertToBase36: hex parsing handles 0–9 and A–F, and a parse failure falls into
    /// the G–Z switch, so "K" throws and then yields 20. Anything unmatched returns -1.
    /// </summary>
    int ConvertToInt(string digit)
    {
        int returnValue = -1;
        try
        {
            returnValue = int.Parse(digit, NumberStyles.HexNumber);
        }
        catch {
            switch (digit)
            {
                case "G":
                    returnValue = 16;
                    break;
                case "H":
                    returnValue = 17;
                    break;
                case "I":
                    returnValue = 18;
                    break;
                case "J":
                    returnValue = 19;
                    break;
                case "K":
                    returnValue = 20;
                    break;
                case "L":
                    returnValue = 21;
                    break;
                case "M":
                    returnValue = 22;
                    break;
                case "N":
                    returnValue = 23;
                    break;
                case "O":
                    returnValue = 24;
                    break;
                case "P":
                    returnValue = 25;
                    break;
                case "Q":
                    returnValue = 26;
                    break;
                case "R":
                    returnValue = 27;
                    break;
                case "S":
                    returnValue = 28;
                    break;
                case "T":
                    returnValue = 29;
                    break;
                case "U":
                    returnValue = 30;
                    break;
                case "V":
                    returnValue = 31;
                    break;
                case "W":
                    returnValue = 32;
                    break;
                case "X":
                    returnValue = 33;
                    break;
                case "Y":
                    returnValue = 34;
                    break;
                case "Z":
                    returnValue = 35;
                    break;
            }
        
    }

        return returnValue;
    }






    /// <summary>
    /// Builds the position and sprite pools as strings of index characters. Each pass removes one
    /// random sprite character and two random position characters, so nothing repeats. For example,
    /// with 4 positions and 3 sprites, the pools "0123" and "012" might draw sprite "1" onto
    /// positions 3 and 0, and the next pass uses the two positions left.
    /// </summary>
    void CreateCards()
    {

        string ranPos = string.Empty;
        string ranSprite = string.Empty;

        for (int i = 0; i < cardsPos.Length; i++)
        {
            ranPos = ranPos + ConvertToBase36(i);

        }


        for (int i = 0; i < cardsSprites.Length; i++)
        {
            ranSprite = ranSprite + ConvertToBase36(i);

        }  

        for (int i = 0; i < cardsPos.Length; i = i + 2)
        {


            int ranIndex = Random.Range(0, ranSprite.Length);
            int cardsIndex = ConvertToInt(ranSprite.Substring(ranIndex, 1));
            ranSprite = ranSprite.Remove(ranIndex, 1);



            card.GetComponent<AudioSource>().clip = cardsAudios[cardsIndex];
            card.GetComponent<Card>().sp = cardsSprites[cardsIndex];
            // Both clones are named from the sprite index, and CheckEndGame detects a match by
            // comparing these names.
            card.name = cardsIndex.ToString();



            // 하나 배치
                ranIndex = Random.Range(0, ranPos.Length);
                cardsIndex = ConvertToInt(ranPos.Substring(ranIndex, 1));
                ranPos = ranPos.Remove(ranIndex, 1);


            Instantiate(card, cardsPos[cardsIndex] , Quaternion.identity);
                

            // 두개 배치
            ranIndex = Random.Range(0, ranPos.Length);
            cardsIndex = ConvertToInt(ranPos.Substring(ranIndex, 1));
            ranPos = ranPos.Remove(ranIndex, 1);

            Instantiate(card, cardsPos[cardsIndex], Quaternion.identity);


        }







    }

    /// <summary>
    /// Waits one second so both faces stay visible before resolving. The 0.1s wait after Destroy is
    /// needed because destruction takes effect at the end of the frame, so FindObjectOfType would
    /// still find the removed cards.
    /// </summary>
    IEnumerator CheckEndGame()
    {

        yield return new WaitForSeconds(1);


        if (firstCard.name == secondCard.name)
        { // 일치

            yield return new WaitForSeconds(0.5f);
            Destroy(firstCard.gameObject);
            Destroy(secondCard.gameObject);

            yield return new WaitForSeconds(0.1f);
            if (FindObjectOfType<Card>() == null)
            {

                Debug.Log("finish");
                particles.SetActive(true);
                // 게임 끝
                Invoke("BackToMain", 5);

            }

        }
        else
        { // 불일치

            yield return new WaitForSeconds(0.5f);
            // 다시 뒤집기
            firstCard.GetComponent<SpriteRenderer>().sprite = cardBg;
            secondCard.GetComponent<SpriteRenderer>().sprite = cardBg;  

            // Turns back on the colliders that CardClick disabled, so these cards can be picked
            // again.
            firstCard.GetComponent<Collider2D>().enabled = secondCard.GetComponent<Collider2D>().enabled = true;
         

        }

        GetComponent<AudioSource>().Play();

        // The flags are cleared last, so clicks are ignored for the whole comparison.
        firstGuess = secondGuess = false;
    }




    /// <summary>
    /// Fills the first slot and then the second; a further click while both flags are set does
    /// nothing. Disabling the collider stops one card from counting as both guesses.
    /// </summary>
    public void CardClick(Card card)
    {

        if (!firstGuess)
        {

            firstGuess = true;
            firstCard = card;
            card.GetComponent<SpriteRenderer>().sprite = card.sp;
            card.GetComponent<AudioSource>().Play();
            card.GetComponent<Collider2D>().enabled = false;

        }
        else if (!secondGuess)
        {

            secondGuess = true;
            secondCard = card;
            card.GetComponent<SpriteRenderer>().sprite = card.sp;
            card.GetComponent<AudioSource>().Play();
            card.GetComponent<Collider2D>().enabled = false;

            StartCoroutine(CheckEndGame());

        }
    }

    /// <summary>
    /// Called by name through Invoke, five seconds after the board is cleared.
    /// </summary>
    void BackToMain()
    {
        SceneManager.LoadScene("1. Main");
    }
}
