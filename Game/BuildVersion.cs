/*
 * Appends the build number to the attached label's existing text once, at start.
 */
using UnityEngine;

public class BuildVersion : MonoBehaviour {
	
	void Start () {
		GetComponent<UILabel>().text += Version.BuildNumber.ToString();
	}
}
