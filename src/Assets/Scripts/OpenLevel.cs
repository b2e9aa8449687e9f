/*
 * This button shrinks while pressed. On release it plays a click, resets Time.timeScale to 1 and
 * loads levelName.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenLevel : MonoBehaviour {


	public string levelName;


	void OnMouseDown(){
		
		transform.localScale = new Vector3(0.9f,0.9f,1f);



	}



	void OnMouseUp(){

		transform.localScale = new Vector3(1f,1f,1f);
		FindObjectOfType<SoundManager>().PlaySound();

		Time.timeScale = 1;
		SceneManager.LoadScene(levelName);


	}




}
