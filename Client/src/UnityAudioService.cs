using System.Collections.Generic;
using Domain;
using Services;
using UnityEngine;

/// <summary>
/// Keeps one AudioSource holder per sound name, created on first use and reused after that, so
/// repeated plays never load the clip again.
/// </summary>
public class UnityAudioService : IAudioService
{
  private Dictionary<string, GameObject> dict;

  /// <summary>
  /// The mute flag is read from local storage only once and is then held in memory; SetSoundIsOff
  /// keeps both copies in step.
  /// </summary>
  private bool everCheckedSoundIsOff = false;
  private bool soundIsOff = false;
  public const string SoundIsOffName = "SoundIsOff";

  //plays back sound with the given name
  //names are typically mapped to data elements which resolve to a url for the down loadable resource
  public bool PlaySound(GameState gs, string name, int times = 1, float volume = 1f)
  {
    var audioSource = LoadSound(gs, name);
    // LoadSound runs before the null check on gs, so a null state can still create the holder
    // object; it only stops playback.
    if (audioSource == null || gs == null || gs.fact == null)
      return false;

    if (GetSoundIsOff(gs))
      return false;

    // PlayOneShot lets plays of the same sound overlap instead of cutting off one already playing.
    // The times argument is not used here.
    audioSource.PlayOneShot(audioSource.clip, audioSource.volume);

    return true;
  }

  /// <summary>
  /// Holders are cached by name even when no clip loads, so a missing resource is not looked up
  /// again on later calls.
  /// </summary>
  private AudioSource LoadSound(GameState gs, string name)
  {
    if (dict == null) dict = new Dictionary<string, GameObject>();
    if (string.IsNullOrEmpty(name)) return null;

    GameObject containerObject = null;
    AudioSource source = null;

    // The entry is read again when the cached object has been destroyed, because a destroyed
    // GameObject compares equal to null.
    if (dict.ContainsKey(name))
      containerObject = dict[name];

    if (containerObject == null)
    {
      var audioContainer = GameObjectUtils.FindSingleton("AudioContainer");
      if (audioContainer == null)
      {
        audioContainer = new GameObject();
        audioContainer.name = "AudioContainer";
      }

      GameObject audioGo = GameObjectUtils.FindSingleton("Audio" + name);   //try and find it first
      if (audioGo == null)
        containerObject = new GameObject(); //create a new one
      else
        containerObject = audioGo; //use the one we found to load new sound into

      containerObject.name = "Audio" + name;
      containerObject.transform.parent = audioContainer.transform;
      source = containerObject.GetComponent<AudioSource>();
      if (source == null)
        source = containerObject.AddComponent<AudioSource>();

      var resourceName = name;
      // Any name containing "music", in any case, loops; for example "MainMusic".
      if (name.ToLower().IndexOf("music") >= 0)
        source.loop = true;

      if (gs != null && gs.data != null)
      {
        var df = gs.data.GetDataFile(name);
        // A data file entry with a Url sends the load to that resource path; if there is none, the
        // sound name itself is used as the path.
        if (df != null && !string.IsNullOrEmpty(df.Url))
          resourceName = df.Url;
      }

      var clip = Resources.Load(resourceName) as AudioClip;
      if (clip != null)
        source.clip = clip;

      dict[name] = containerObject;
    }

    return containerObject.GetComponent<AudioSource>();
  }

  public void PreloadAudio(GameState gs)
  {
    if (gs.data == null || gs.data.DataFiles == null)
      return;

    foreach (var df in gs.data.DataFiles)
    {
      // Only data files whose Url contains "Audio", which is case sensitive, are loaded up front.
      if (df.Url != null && df.Url.IndexOf("Audio") >= 0)
        LoadSound(gs, df.Key);
    }
  }

  //gets the playback object, loading it if needed
  public object GetAudioObject(GameState gs, string name)
  {
    return LoadSound(gs, name);
  }

  //stops all audio
  public void StopAllAudio(GameState gs)
  {
    if (dict == null)
      return;

    foreach (var containerObject in dict.Values)
    {
      var audioSource = containerObject.GetComponent<AudioSource>();

      if (audioSource != null && audioSource.clip != null && audioSource.isPlaying)
      {
        //stop manually
        audioSource.Stop();
      }
    }
  }

  //toggles the state of the sound on/off
  public void ToggleSound(GameState gs)
  {
    if (gs == null)
      return;
    SetSoundIsOff(gs, !GetSoundIsOff(gs));
    gs.Dispatch("ShowSoundButton", null);
  }

  //turns the sound on or off
  public void SetSoundIsOff(GameState gs, bool val)
  {
    if (gs == null || gs.fact == null)
      return;

    var locRepoSvc = gs.fact.GetInstance<LocalRepositoryService>();
    locRepoSvc.Save(gs, SoundIsOffName, val.ToString());
    everCheckedSoundIsOff = true;
    soundIsOff = val;
    if (val)
      StopAllAudio(gs);
  }

  //cheese override that allows you to check for sounds on
  public bool GetSoundIsOff(GameState gs)
  {
    if (gs == null || gs.fact == null) return false;

    if (!everCheckedSoundIsOff)
    {
      var locRepoSvc = gs.fact.GetInstance<LocalRepositoryService>();
      //check to see if there's a sound off override
      var soundIsOffVal = locRepoSvc.Load(gs, SoundIsOffName);
      // A missing value or anything other than "true" in any case counts as sound on.
      soundIsOff = (soundIsOffVal != null && soundIsOffVal.ToLower() == "true");
      everCheckedSoundIsOff = true;
    }
    return soundIsOff;
  }
}
