/*
 * Plays the new-record sound each time a "FirstAnimationEnded" message arrives while this
 * component is enabled. The view argument is not used.
 */
using UnityEngine;

public class BestScoreSoundReseiver : MonoBehaviour {
    
	void OnEnable() {
        Messenger.AddListener<GameObject>("FirstAnimationEnded", PlayNewRecord);
	}

	void OnDisable() {
        Messenger.RemoveListener<GameObject>("FirstAnimationEnded", PlayNewRecord);
	}

    void PlayNewRecord(GameObject view) {
        MusicController.Instance.SoundPlay(MusicController.Instance.newRecord);
    }
}
