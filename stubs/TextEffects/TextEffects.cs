// Plain stand-ins for the text-effect package (EffectManager) and its screen transition
// (EMTransition): they keep the text and the state the scripts set, and animate nothing.
using UnityEngine;

public class EffectManager : MonoBehaviour
{
	public string Text = string.Empty;
	bool playing;
	public void PlayAnimation() { PlayAnimation(0); }
	public void PlayAnimation(float delay) { playing = true; }
	public void ResetAnimation() { playing = false; }
}

public class EMTransition : MonoBehaviour
{
	public float duration = 1.5f;
	bool flipped;
	int plays;
	public void Play() { plays++; }
	public void SetFlipCurve() { flipped = !flipped; }
}
