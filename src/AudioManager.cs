/*
 * Singleton that plays background music on its own AudioSource and plays sound effects either at a
 * world point or through the main camera's AudioSource, with clips loaded into index lists from
 * Resources folders at Init. Both effect paths respect the settings panel's sound switch, while
 * music volume follows its music switch only when SetBGMVolume is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : SingletonMono<AudioManager>
{
	private AudioSource mBGMSource;
    private AudioSource cameraSource;
    [SerializeField]
    private List<AudioClip> SoundList;
    private List<AudioClip> BGMList;

	public override void Init ()
	{
		base.Init ();

        BGMList = new List<AudioClip>();
        // The serialized SoundList is replaced here, so its contents come only from the Sounds
        // folder.
        SoundList = new List<AudioClip>();
        mBGMSource = gameObject.AddComponent<AudioSource> ();
		mBGMSource.clip = null;
		mBGMSource.loop = false;
		
		SoundList.AddRange(Resources.LoadAll<AudioClip>("Sounds"));
        BGMList.AddRange(Resources.LoadAll<AudioClip>("BackgroundMusic"));

        // Camera.main must exist when Init runs, and PlaySound needs an AudioSource on that
        // camera.
        this.transform.parent = Camera.main.transform;
        cameraSource = Camera.main.GetComponent<AudioSource>();
    }

	public void PlayerBGM(int index, bool loop = true)
	{
		mBGMSource.clip = BGMList[index];
		mBGMSource.loop = loop;
		mBGMSource.Play ();
	}

	public void StopPlayBGM()
	{
		mBGMSource.Stop ();
		mBGMSource.loop = false;
	}

	public void SetBGMVolume()
	{
		mBGMSource.volume = SettingsPanel.MusicEnable ? 1 : 0;
	}

	public void PlaySoundAtPoint(int index, Vector3 point)
	{
        if (!SettingsPanel.SoundEnable) return;

		// An out-of-range index falls back to clip 2, so SoundList needs at least three clips;
		// with four clips, index 7 plays clip 2.
		if(index >= SoundList.Count || index <= -1)
        {
            AudioSource.PlayClipAtPoint(SoundList[2], point);
            return;
        }
		AudioSource.PlayClipAtPoint(SoundList[index], point);
	}

    public void PlaySound(int index)
    {
        if (!SettingsPanel.SoundEnable) return;

        // The index is not range-checked here, and the one camera source holds a single clip, so a
        // new sound replaces the one playing.
        cameraSource.clip = SoundList[index];
        cameraSource.Play();
    }
}
