/*
 * Declares a MonoBehaviour whose Start and Update bodies are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;

public class GameContactPhoneHand : MonoBehaviour 
{
	void Start ()
	{
	}
	
	void Update ()
	{
	}
}
