/*
 * Keeps a pool of AudioSource objects, each a copy of one hidden template GameObject whose source
 * holds the serialized clip. Get may start playback and, once the clip's length has passed, return
 * the source and run an optional callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Calsazo;
using Calsazo.Utils;

public class AudioClipPool : PooleableBaseBehaviour
{
	[SerializeField]
	UnityEngine.AudioClip audioClip;

	#region Properties

	public UnityEngine.AudioClip AudioClip { get { return audioClip; } set { audioClip = value; } }

	#endregion

	protected override void InitializePool ()
	{
		GameObject sample = new GameObject();
		sample.name = "AudioClip";
		sample.hideFlags = HideFlags.HideInHierarchy;

		AudioSource source = sample.AddComponent<AudioSource>(); 
		source.clip = audioClip;

		Pool = new GameObjectPool(Container, sample, true, initialSize, null, go => ItemDisable(go), go => ItemActivate(go), null, false);

	}

	public virtual List<AudioSource> GetUsedItems()
	{
		return DoGetUsedItems<AudioSource>();
	}

	public virtual AudioSource Get()
	{
		return Get(true, true, null);
	}

	public virtual AudioSource Get(bool autoPlay, bool returnOnComplete, Action returnCallback)
	{
		var item = DoGet<AudioSource>();
		if(autoPlay)
		{
			item.Play();
		}
		if (returnOnComplete)
		{
			// The delay is read from item.clip.length when Get is called. A 2.5 s clip therefore
			// comes back 2.5 s later, even if it was stopped early.
			this.Invoke(() =>
			{
				Return(item);
				if(returnCallback != null)
				{
					returnCallback();
				}
			}, item.clip.length);
		}
		return item;
	}
	
	public virtual void Return(AudioSource item)
	{
		item.Stop();
		DoReturn(item.gameObject);
	}

}
