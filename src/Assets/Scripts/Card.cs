/*
 * The card shrinks while pressed, and on release it is passed to GameManager.CardClick, which
 * reveals its face sp.
 */
using UnityEngine;

public class Card : MonoBehaviour
{

    public Sprite sp;


    void OnMouseDown()
    {   
        transform.localScale = new Vector3(0.9f,0.9f,1f);

    }


    void OnMouseUp()
    { 


        transform.localScale = new Vector3(1f,1f,1f);


        FindObjectOfType<GameManager>().CardClick(this);          
        
    }

}
