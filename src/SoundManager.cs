using UnityEngine;

/// <summary>
/// Plays the music and sound effects, each from an AudioSource of its own; lives across scene
/// loads. Nothing plays while sound is off.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static SoundManager Instance;
	/// <summary>1 when sound is on.</summary>
	public static int soundOn = 1;

	public AudioSource menuMusic;
	public AudioSource gameplayMusic;
	public AudioSource buttonClick;
	public AudioSource accessorieApplySound;
	public AudioSource objectHit;
	public AudioSource hintSound;
	public AudioSource missSound;

	void Awake() {
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Play_MenuMusic() {
		// Music already playing goes on rather than starting over.
		if (!menuMusic.isPlaying) Play(menuMusic);
	}

	public void Stop_MenuMusic() => menuMusic.Stop();

	public void Play_GameplayMusic() {
		if (!gameplayMusic.isPlaying) Play(gameplayMusic);
	}

	public void Stop_GameplayMusic() => gameplayMusic.Stop();

	public void Play_ButtonClick() => Play(buttonClick);

	public void Play_AccessorieApplySound() => Play(accessorieApplySound);

	public void Play_ObjectHit() => Play(objectHit);

	public void Play_HintSound() => Play(hintSound);

	public void Play_MissSound() => Play(missSound);

	private void Play(AudioSource source) {
		if (soundOn == 1) source.Play();
	}
}
