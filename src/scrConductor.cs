using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class scrConductor : MonoBehaviour
{
	public static scrConductor instance;

	public static float GlobalSongVolume = 1f;

	public int barNumber;

	public int barNumberToGo;

	/// <summary>
	/// Prolong and BeatLoopOnly hold the bar: it lasts another bar's time without running the level's bar code again.
	/// </summary>
	public bool barHeld;

	public int barNumberUpdateOnBar;

	public int lastBarScrubbed;

	public int lastOnBeatFrame;

	public int crotchetsPerBar = 8;

	public float bpm;

	public float crotchet;

	public float unscaledCrotchet;

	public float currentBeat;

	public float mainVolume = 1f;

	public float visualBeatLengthMultiplier = 1f;

	public double visualPos;

	public double startOfNextBar;

	public double startOfNextBarRefreshOnlyOnBar;

	public bool isScrubbing;

	public bool isScrubbingRefreshOnBar;

	public bool runningScrubToNextBar;

	public bool oneSongAtATime;

	public AudioSource currentSong;

	public AudioSource previousSong;

	public Dictionary<string, SongOffset> externalSoundData;

	public PlayStyleChange playStyle;

	private List<BPMChange> barBpms = new List<BPMChange> { new BPMChange(0, 0f, LevelBase.DefaultBPM, 0f) };

	private List<BPMChange> playingBpms = new List<BPMChange> { new BPMChange(0, 0f, LevelBase.DefaultBPM, 0f) };

	private List<BPMChange> nextBarBpms;

	private double dspSongZero;

	private double songDsp;

	public float speed = 1f;

	private bool running;

	private bool barStarted = true;

	private void Awake()
	{
		instance = this;
		SetBPM(LevelBase.DefaultBPM);
	}

	public void StartConductor(float speed, float delay)
	{
		this.speed = speed;
		dspSongZero = AudioSettings.dspTime + delay;
		visualPos = -delay * speed;
		barNumberToGo = 1;
		startOfNextBar = 0.0;
		running = true;
		PreBar(0.0);
		if (isScrubbing)
		{
			ScrubTo((scnGame)scnBase.instance, delay);
		}
	}

	/// <summary>
	/// Runs the bars before the bar at once, then moves song time zero back so that bar starts after the delay, the song
	/// started while scrubbing with it. Beats due before that bar are dropped unjudged.
	/// </summary>
	private void ScrubTo(scnGame game, float delay)
	{
		int bar = game.barToScrubTo;
		while (running && !(barStarted && barNumberToGo >= bar))
		{
			Step(double.MaxValue);
		}
		double start = startOfNextBar + TimeAtBeat(barBpms, crotchetsPerBar);
		while (scrExecuteOnCertainBeat.NextTime() < start)
		{
			visualPos = Math.Max(visualPos, scrExecuteOnCertainBeat.NextTime());
			Refresh();
			scrExecuteOnCertainBeat.RunNext();
		}
		foreach (Beat beat in game.beats.FindAll(b => b.inputTime < start))
		{
			game.beats.Remove(beat);
			Destroy(beat.gameObject);
		}
		double shift = -start / speed;
		dspSongZero += shift;
		currentSong?.PlayScheduled(songDsp + shift);
		visualPos = start - delay * speed;
		isScrubbing = false;
		Debug.Log(FormattableString.Invariant($"Scrubbed to bar {bar} at {start:0.###} s"));
		PreBar(start);
	}

	private void Update()
	{
		if (!running)
		{
			return;
		}
		if (AudioListener.pause)
		{
			dspSongZero += Time.unscaledDeltaTime;
			return;
		}
		Advance((AudioSettings.dspTime - dspSongZero) * speed);
	}

	/// <summary>
	/// Runs the prebars, bars and scheduled actions due by the song time now, in time order, each at its own time.
	/// </summary>
	public void Advance(double now)
	{
		while (running && Step(now))
		{
		}
		visualPos = Math.Max(visualPos, now);
		Refresh();
	}

	private bool Step(double now)
	{
		double nextBar = startOfNextBar + TimeAtBeat(barBpms, crotchetsPerBar);
		double barTime = barStarted ? Math.Max(startOfNextBar, nextBar - 60.0 / barBpms[barBpms.Count - 1].bpm) : startOfNextBar;
		double actionTime = scrExecuteOnCertainBeat.NextTime();
		double t = Math.Min(barTime, actionTime);
		if (t > now)
		{
			return false;
		}
		visualPos = Math.Max(visualPos, t);
		Refresh();
		if (actionTime < barTime || barStarted && actionTime < barTime + 1e-9)
		{
			scrExecuteOnCertainBeat.RunNext();
		}
		else if (barStarted)
		{
			PreBar(nextBar);
		}
		else
		{
			NewBar();
		}
		return true;
	}

	private void PreBar(double start)
	{
		barHeld = playStyle is PlayStyleChange.Prolong or PlayStyleChange.BeatLoopOnly;
		barNumber = barHeld || playStyle == PlayStyleChange.Loop ? Math.Max(barNumber, 1) : barNumberToGo;
		startOfNextBar = start;
		barBpms = new List<BPMChange> { new BPMChange(barNumber, 0f, barBpms[barBpms.Count - 1].bpm, 0f) };
		barStarted = false;
		if (!barHeld)
		{
			Call(scnBase.instance.OnPreBar);
		}
	}

	private void NewBar()
	{
		barStarted = true;
		barNumberUpdateOnBar = barNumber;
		barNumberToGo = barNumber + 1;
		startOfNextBarRefreshOnlyOnBar = startOfNextBar;
		playingBpms = barBpms;
		isScrubbingRefreshOnBar = isScrubbing;
		Debug.Log(FormattableString.Invariant($"Bar {barNumber} at {startOfNextBar:0.###} s: {bpm} BPM, {crotchetsPerBar} crotchets"));
		Call(scnBase.instance.OnNewBar);
	}

	private static void Call(Action action)
	{
		try
		{
			action();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	private void Refresh()
	{
		currentBeat = TimeToBeatRefreshOnBar(visualPos - startOfNextBarRefreshOnlyOnBar);
		if (barStarted)
		{
			BPMChange change = playingBpms.FindLast(c => c.beat <= currentBeat) ?? playingBpms[0];
			bpm = change.bpm;
			crotchet = unscaledCrotchet = 60f / bpm;
		}
	}

	public static double TimeAtBeat(List<BPMChange> bpms, float beat)
	{
		BPMChange change = bpms.FindLast(c => c.beat <= beat) ?? bpms[0];
		return change.time + (beat - change.beat) * 60.0 / change.bpm;
	}

	public static float BeatAtTime(List<BPMChange> bpms, double time)
	{
		BPMChange change = bpms.FindLast(c => c.time <= time) ?? bpms[0];
		return change.beat + (float)((time - change.time) * change.bpm / 60.0);
	}

	public (double start, List<BPMChange> bpms) Bar(bool onBar)
	{
		return onBar ? (startOfNextBarRefreshOnlyOnBar, playingBpms) : (startOfNextBar, barBpms);
	}

	/// <summary>
	/// Runs an action with its own bar as the bar being prepared, as when it was scheduled, though the next bar's prebar
	/// may have run; a tempo set meanwhile carries on into the bar being prepared.
	/// </summary>
	public void RunInBar(Action action, double barStart, List<BPMChange> bpms)
	{
		if (bpms == barBpms)
		{
			action();
			return;
		}
		(double start, List<BPMChange> prepared, bool started) = (startOfNextBar, barBpms, barStarted);
		(startOfNextBar, barBpms, barStarted, nextBarBpms) = (barStart, bpms, true, prepared);
		try
		{
			action();
		}
		finally
		{
			(startOfNextBar, barBpms, barStarted, nextBarBpms) = (start, prepared, started, null);
		}
	}

	/// <summary>
	/// The song time of a beat counted from the start of the bar being prepared, or with onBar of the bar playing.
	/// </summary>
	public double SongTime(float beat, bool onBar)
	{
		(double start, List<BPMChange> bpms) = Bar(onBar);
		return start + TimeAtBeat(bpms, beat);
	}

	public double DspTime(double songTime)
	{
		return dspSongZero + songTime / speed;
	}

	private static void PutBpm(List<BPMChange> bpms, int bar, float beat, float newBpm)
	{
		bpms.RemoveAll(c => Mathf.Abs(c.beat - beat) < 0.001f);
		bpms.Add(new BPMChange(bar, beat, newBpm, 0f));
		bpms.Sort((a, b) => a.beat.CompareTo(b.beat));
		for (int i = 1; i < bpms.Count; i++)
		{
			bpms[i].time = bpms[i - 1].time + (bpms[i].beat - bpms[i - 1].beat) * 60f / bpms[i - 1].bpm;
		}
	}

	/// <summary>
	/// A level's own file first, else the game's clip in the folder.
	/// </summary>
	private static AudioClip FindClip(string sound, string folder)
	{
		LevelBase level = (scnBase.instance as scnGame)?.currentLevel;
		if (level != null && level.preparedAudioClips.TryGetValue(sound, out AudioClip clip))
		{
			return clip;
		}
		return Singleton<AudioManager>.Instance.FindOrLoadAudioClip(folder + sound);
	}

	private AudioSource MakeSource(string sound, string folder, float volume, AudioMixerGroup group, float pitch, float pan)
	{
		AudioSource source = new GameObject(sound).AddComponent<AudioSource>();
		source.transform.SetParent(transform);
		source.clip = FindClip(sound, folder);
		source.volume = volume;
		source.pitch = pitch * speed;
		source.panStereo = pan;
		source.outputAudioMixerGroup = group;
		return source;
	}

	public static void LoadSavedAudioSettings()
	{
		scrGameManager.muteInBackground = Persistence.GetMuteInBackground();
	}

	public static AudioSource PlayImmediately(string sound, float volume = 1f, AudioMixerGroup mixerGroup = null, float pitch = 1f, float pan = 0f, bool flag = false, bool flag2 = false, bool flag3 = false)
	{
		AudioClip clip = FindClip(sound, GC.InternalSoundEffectsFolder);
		AudioSource source = AudioManager.PlayExternal(clip, AudioSettings.dspTime, volume, false, mixerGroup, pitch, pan);
		source.name = sound;
		return source;
	}

	public static AudioSource PlayImmediatelyIgnoringTimeScale(string sound, float volume, AudioMixerGroup mixerGroup, float pitch = 1f, float pan = 0f)
	{
		return PlayImmediately(sound, volume, mixerGroup, pitch, pan);
	}

	public static AudioSource PlayImmediatelyLevelEditor(string sound, AudioMixerGroup mixerGroup, float volume, float pitch)
	{
		return PlayImmediately(sound, volume, mixerGroup, pitch);
	}

	public static void PlayFeedback(GameSoundType soundType, float volume, AudioMixerGroup mixerGroup)
	{
		RDLevelEditor.RDGameSoundData sound = RDGameSounds.Get(soundType);
		PlayImmediately(sound.filename, sound.volume * volume, mixerGroup, sound.maxPitch, sound.pan);
	}

	/// <summary>
	/// Plays a sound at a time in seconds from the start of the bar being prepared.
	/// </summary>
	public AudioSource PlayBeat(string sound, float time, float volume = 1f, AudioMixerGroup instrument = null, float minPitch = 1f, float maxPitch = 1f, float pan = 0f, float offset = 0f, bool flag = false, bool flag2 = false)
	{
		AudioSource source = MakeSource(sound, GC.InternalSoundEffectsFolder, volume, instrument, UnityEngine.Random.Range(minPitch, maxPitch), pan);
		source.PlayScheduled(DspTime(startOfNextBar + time + offset));
		Destroy(source.gameObject, (float)(startOfNextBar + time - visualPos) / speed + (source.clip != null ? source.clip.length : 0f) + 1f);
		return source;
	}

	public AudioSource PlayBeatInCrotchets(string sound, float beat, float volume = 1f, AudioMixerGroup group = null, float pitch = 1f, float pan = 0f)
	{
		return PlayBeat(sound, BeatToTime(beat), volume, group, pitch, pitch, pan);
	}

	/// <summary>
	/// Starts a song so that its offset (from the level's song data) falls on the song time now, or in a prebar on the start
	/// of the bar being prepared.
	/// </summary>
	public AudioSource PlaySong(string song, AudioMixerGroup group, float pitch = 1f, float pan = 0f, bool loop = false, float volume = 1f)
	{
		if (oneSongAtATime && currentSong != null)
		{
			currentSong.Stop();
		}
		AudioSource source = MakeSource(song, "Music/", volume * GlobalSongVolume, group, pitch, pan);
		source.loop = loop;
		float offset = externalSoundData != null && externalSoundData.TryGetValue(song, out SongOffset songOffset) ? songOffset.offset : 0f;
		songDsp = DspTime(Math.Max(visualPos, startOfNextBar)) - offset / source.pitch;
		source.PlayScheduled(songDsp);
		Debug.Log(FormattableString.Invariant($"Song {song} ({(source.clip != null ? source.clip.length : 0f):0.###} s) from {offset:0.###} s"));
		return source;
	}

	public void PlayNoSong()
	{
		currentSong?.Stop();
		currentSong = null;
	}

	public void StopSong(float duration)
	{
		AudioSource song = currentSong;
		if (song == null)
		{
			return;
		}
		song.DOKill();
		song.DOFade(0f, duration).OnComplete(song.Stop);
	}

	public void FadeSong(float volume, float duration)
	{
		currentSong?.DOFade(volume * GlobalSongVolume, duration);
	}

	/// <summary>
	/// Sets the tempo from the current beat of the bar (its start while the bar is being prepared).
	/// </summary>
	public void SetBPM(float newBpm, bool flag = false)
	{
		bpm = newBpm;
		crotchet = unscaledCrotchet = 60f / bpm;
		PutBpm(barBpms, barNumber, barStarted && running ? BeatAtTime(barBpms, visualPos - startOfNextBar) : 0f, newBpm);
		if (nextBarBpms != null)
		{
			PutBpm(nextBarBpms, barNumber, 0f, newBpm);
		}
	}

	public void AddBPMChange(float beat, float newBpm)
	{
		PutBpm(barBpms, barNumber, beat, newBpm);
	}

	/// <summary>
	/// Loop, Prolong and BeatLoopOnly repeat the bar until another style is set; the others go on to barNumberToGo after it (the next bar
	/// unless the level sets another). Like the level's next-bar changes, it is not set while scrubbing.
	/// </summary>
	public void SetPlayStyle(PlayStyleChange playStyle, bool flag = false)
	{
		if (isScrubbingRefreshOnBar)
		{
			return;
		}
		this.playStyle = playStyle;
	}

	public void Freeze(PlayStyleChange playStyle)
	{
		SetPlayStyle(playStyle);
	}

	/// <summary>
	/// Seconds from the start of the bar being prepared to a beat counted from 0.
	/// </summary>
	public float BeatToTime(float beat, bool flag = true)
	{
		return (float)TimeAtBeat(barBpms, beat);
	}

	public float TimeToBeatRefreshOnBar(double time)
	{
		return BeatAtTime(playingBpms, time);
	}

	public float DurationBeatsToTime(float durationBeats)
	{
		return durationBeats * crotchet;
	}

	public float DurationBeatsToTime(float startBeat, float durationBeats, bool flag = true)
	{
		return (float)(TimeAtBeat(barBpms, startBeat + durationBeats) - TimeAtBeat(barBpms, startBeat));
	}
}
