/*
 * On start, forces the main camera to a 1.6 aspect and keeps the screen awake.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour
{




    void Start()
    { // 미디어 비율


        Camera.main.aspect = 1.6f; // 16:10

        Screen.sleepTimeout = SleepTimeout.NeverSleep; // 화면 흐려지기

    }

}
