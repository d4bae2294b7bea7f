/*
 * Initializes the Android Facebook plugin once, when this component starts.
 */
using UnityEngine;
using Prime31;


public class FacebookController : MonoBehaviour
{
	void Start()
	{
		FacebookAndroid.init(true);
	}


	void Update ()
	{
	
	}
}
