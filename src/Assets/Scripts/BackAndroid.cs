/*
 * The Escape key (Android back) loads the scene named in ParentLeveleName, or quits if it is
 * "Quit", then plays a click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackAndroid : MonoBehaviour {

	public string ParentLeveleName;

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)){

			if (ParentLeveleName != "Quit") {
				SceneManager.LoadScene(ParentLeveleName);


			} else {
				Application.Quit();	
			}
			FindObjectOfType<SoundManager>().PlaySound();


		}

	}



}
