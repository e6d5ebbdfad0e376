/*
 * Encodes a list of pixel frames into a GIF file through a worker while a coroutine waits.
 * WriteGif hands an encoder, the frames and the path to the worker, whose callbacks report
 * progress and set the state to Complete; the coroutine yields each frame until then and calls the
 * caller's callback once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System;

namespace Moments.Encoder
{
  public class GifFrame 
  {  
    public int Width;
    public int Height;
    public Color32[] Data;
  }
}

public class GifMaker
{
  public enum State { Paused = 0, Processing = 1, Complete = 2 }
  
  string _filepath;

  int quality;
  System.Threading.ThreadPriority priority;

  public GifMaker (string filepath, int quality = 10, System.Threading.ThreadPriority priority = System.Threading.ThreadPriority.BelowNormal)
  {
    state = State.Paused;
    _filepath = filepath;
    this.quality = quality;
    this.priority = priority;
  }

  public State state { get; private set; }
  public float progress { get; private set; }

  public string filepath { get { return _filepath; } }

  public IEnumerator WriteGif (List<Moments.Encoder.GifFrame> frames, float duration, Action onComplete) 
  {
    state = State.Processing;
    progress = 0;

    var encoder = new Moments.Encoder.GifEncoder (0, quality);

    // Spreads the total duration evenly: 2 seconds over 40 frames gives 50 ms per frame.
    int millisPerFrame = Mathf.RoundToInt (duration * 1000f / frames.Count);
    encoder.SetDelay (millisPerFrame);

    var worker = new Moments.Worker (priority) {
      m_Encoder = encoder,
      m_Frames = frames,
      m_FilePath = _filepath,
      m_OnFileSaved = OnComplete,
      m_OnFileSaveProgress = OnProgress,
    };

    worker.Start ();

    // Polls once per frame; while waiting, state changes only in OnComplete.
    while (state == State.Processing) { yield return null; }

    if (onComplete != null) { onComplete(); onComplete = null; }
  }

  void OnProgress (int workerId, float progress) 
  {
    this.progress = progress;
  }

  void OnComplete (int workerId, string filepath) 
  {
    state = State.Complete;
  }
}
