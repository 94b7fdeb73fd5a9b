/*
 * Fades a dark grey UI Text in when its object is enabled, holds it, then fades it out and
 * deactivates the object. Alpha is kept on a 0–255 scale and changed by 500 per second, so each
 * fade takes about half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdText : MonoBehaviour
{
    private bool fadeIn, fadeOut;
    private float alpha = 0;

    /// <summary>
    /// Resetting the flags and alpha here lets the same message replay each time the object is
    /// enabled again.
    /// </summary>
    private void OnEnable()
    {
        fadeOut = false;
        alpha = 0;
        fadeIn = true;        
    }

    private void Update()
    {
        if (fadeIn && alpha <= 255)
        {
            alpha += Time.deltaTime * 500;
            GetComponent<Text>().color = new Color(0.2f, 0.2f, 0.2f, alpha / 255.0f);
        }
        else
        {
            if (alpha >= 1)
            {
                fadeIn = false;
                StartCoroutine(Fadeout());
            }
        }
        if (fadeOut)
        {
            alpha -= Time.deltaTime * 500;
            GetComponent<Text>().color = new Color(0.2f, 0.2f, 0.2f, alpha / 255.0f);
        }
        if (fadeOut && alpha <= 1)
        {
            gameObject.SetActive(false);
        } 
                 
    }

    IEnumerator Fadeout()
    {
        yield return new WaitForSeconds(2f);
        fadeOut = true;
    }
}
