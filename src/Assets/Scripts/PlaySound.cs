using UnityEngine;

public class PlaySound : MonoBehaviour
{


    void OnMouseDown()
    { // 아이템 터치 했을 때


        transform.localScale = new Vector3(0.9f, 0.9f, 1f);




    }



    void OnMouseUp()
    { // 아이템 클릭 했을 때


        transform.localScale = new Vector3(1f, 1f, 1f);

        GetComponent<AudioSource>().Play();


    }
}
