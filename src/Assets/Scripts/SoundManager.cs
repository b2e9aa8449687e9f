/*
 * Persists across scene loads, moves from startup scene 0 to scene 1, and PlaySound plays clip
 * ac[soundNum], defaulting to 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour {

    public AudioClip[] ac;


	void Awake () {
		DontDestroyOnLoad(gameObject);

		if (SceneManager.GetActiveScene().buildIndex == 0)
			SceneManager.LoadScene(1);

        
	}



    public void PlaySound(int soundNum = 0)
    {

        GetComponent<AudioSource>().clip = ac[soundNum];
        GetComponent<AudioSource>().Play();


    }
}
