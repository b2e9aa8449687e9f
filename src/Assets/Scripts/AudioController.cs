/*
 * Toggles global audio mute from a tappable sprite and stores the choice in the PlayerPrefs key
 * "Mute", so Awake can restore the volume and icon on load.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public Sprite on;
	public Sprite off;
	private SpriteRenderer sp;


	void Awake () {

		sp = GetComponent<SpriteRenderer>();


		if (PlayerPrefs.GetInt("Mute", 0) == 1){
		
			AudioListener.volume = 0;
			sp.sprite = off;
		}else{

			AudioListener.volume = 1;
			sp.sprite = on;

		}

	}



	void OnMouseDown(){

		transform.localScale = new Vector3(0.9f,0.9f,1f);



	}



	void OnMouseUp(){

		transform.localScale = new Vector3(1f,1f,1f);


		// The new state comes from the saved flag, not the current sprite, and is written to disk
		// afterwards.
		if (PlayerPrefs.GetInt("Mute",0) == 0) {

			AudioListener.volume = 0;
			PlayerPrefs.SetInt("Mute",1);
			sp.sprite = off;


		}else{

			AudioListener.volume = 1;
			PlayerPrefs.SetInt("Mute",0);
			sp.sprite = on;


		}


		FindObjectOfType<SoundManager>().PlaySound();




		PlayerPrefs.Save();



	}




}
