/*
 * Remembers a sprite object's starting look and its grid cell, so CallRefresh can restore it after
 * 0.1 seconds and let InGameManager decide its sprite again.
 */
using System;
using UnityEngine;
using MyNamespace;

public class DeadGemScript : MonoBehaviour {
    private Sprite defaultSprite;
    private Quaternion defaultRotation;
    private Vector3 defaultScale;
    private bool defaultState;
    private int i, j;

    void Awake(){
        defaultSprite = gameObject.SpriteRenderer().sprite;
        defaultRotation = transform.rotation;
        defaultScale = transform.localScale;
        defaultState = GetComponent<Renderer>().enabled;

        //check gameobject name
        j = (Int32.Parse(name.Remove(0, 10)) / 9);
        // The name minus its first 10 characters must parse as an index; with 9 columns, index 23
        // gives j = 2 and i = 5.
        i = (Int32.Parse(name.Remove(0, 10)) - j * 9);
    }

	void ResetSprite (){
        gameObject.SpriteRenderer().sprite = defaultSprite;
	}

    public void TotalResetSprite()
    {
        gameObject.SpriteRenderer().sprite = defaultSprite;

        transform.rotation = defaultRotation;
        transform.localScale = defaultScale;
        GetComponent<Renderer>().enabled = defaultState;

        InGameManager.activeObject.DecideDeadSprite(i, j);
    }

    public void CallRefresh()
    {
        Invoke("TotalResetSprite", 0.1f);
    }
}
