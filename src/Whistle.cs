/*
 * Runs a pull-down whistle handle in the UI. While dragging, the handle follows the mouse
 * vertically within 100 units below its starting position, a one-shot clip plays and the steam
 * audio fades in over 1 s. Ending the drag fades the audio out and tweens the handle back to rest
 * in 0.1 s.
 */
using UnityEngine;

public class Whistle : MonoBehaviour
{
  public GameObject whistleSteam;
  public AudioClip sound;
  public AudioSource audioSource;

  private bool isDragging = false;
  private float minimumY;
  private float maximumY;
  private float lastMouseY;
  private RectTransform rectTransform;
  private AudioSource whistleAudio;
  private float maxVolume = 1f;
  private float maxParticleRate = 400f;

  void Start()
  {
    maximumY = GetComponent<RectTransform>().anchoredPosition.y;
    // The starting position is the top limit, so the handle can only be pulled down.
    minimumY = maximumY - 100;
    rectTransform = GetComponent<RectTransform>();
    whistleAudio = whistleSteam.GetComponent<AudioSource>();
  }

  void Update()
  {
    if (isDragging)
    {
      // Example: the mouse moving from y 300 to 280 gives a delta of 20 and lowers the handle 20
      // units before clamping.
      float deltaMouseY = lastMouseY - Input.mousePosition.y;
      float yPos = rectTransform.anchoredPosition.y - deltaMouseY;
      yPos = yPos < minimumY ? minimumY : yPos;
      yPos = yPos > maximumY ? maximumY : yPos;
      lastMouseY = Input.mousePosition.y;
      setYPosition(yPos);
    }
  }

  public void beginDrag()
  {
    isDragging = true;
    lastMouseY = Input.mousePosition.y;
    audioSource.PlayOneShot(sound);
    startWhistle();
  }

  public void endDrag()
  {
    isDragging = false;
    stopWhistle();
    iTween.ValueTo(this.gameObject, iTween.Hash("from", rectTransform.anchoredPosition.y, "to", maximumY, "time", 0.1f, "onupdate", "setYPosition"));
  }

  private void startWhistle()
  {
    iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", maxVolume, "time", 1f, "onupdate", "updateWhistleVolume"));
  }

  private void updateWhistleVolume(float volume)
  {
    whistleAudio.volume = volume;
  }

  private void stopWhistle()
  {
    iTween.ValueTo(this.gameObject, iTween.Hash("from", maxVolume, "to", 0, "time", 1f, "onupdate", "updateWhistleVolume"));
  }

  private void setYPosition(float y)
  {
    Vector3 anchoredPosition = rectTransform.anchoredPosition;
    anchoredPosition.y = y;
    rectTransform.anchoredPosition = anchoredPosition;
  }
}
