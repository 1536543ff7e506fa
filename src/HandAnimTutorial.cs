/*
 * Blinks two sprite groups in turn. Start hides both groups and deactivates the GameObject.
 * Animatuj, when run as a coroutine, loops forever and swaps the visible group every blinkInterval
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class HandAnimTutorial : MonoBehaviour
{
	public SpriteRenderer[] mySprites0;
    public SpriteRenderer[] mySprites1;
    public float blinkInterval = 0.22f;

	// Use this for initialization
	void Start ()
	{
		for(int i=0;i<mySprites0.Length;i++)
            mySprites0[i].enabled = false;

        for(int i=0;i<mySprites1.Length;i++)
            mySprites1[i].enabled = false;

        gameObject.SetActive(false);
	}

    IEnumerator Animatuj()
    {
        while(true)
        {
            for(int i=0;i<mySprites0.Length;i++)
                mySprites0[i].enabled = false;

            for(int i=0;i<mySprites1.Length;i++)
                mySprites1[i].enabled = true;

            // With the default 0.22 s, one full cycle of both phases takes 0.44 s.
            yield return new WaitForSeconds(blinkInterval);

            for(int i=0;i<mySprites0.Length;i++)
                mySprites0[i].enabled = true;

            for(int i=0;i<mySprites1.Length;i++)
                mySprites1[i].enabled = false;

            yield return new WaitForSeconds(blinkInterval);
        }
    }
}
