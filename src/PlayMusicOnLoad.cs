/*
 * On Start, plays the BackgroundMusic found on the object tagged Music.
 */
using UnityEngine;

public class PlayMusicOnLoad : MonoBehaviour
{
    void Start()
    {
        GameObject.FindGameObjectWithTag("Music").GetComponent<BackgroundMusic>().PlayMusic();
    }
}
