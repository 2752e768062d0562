/*
 * Evaluates an AnimationCurve, either at a given time or along a coroutine-driven clock. On Awake
 * it uses reflection to store itself in the target component's instance field named fieldName,
 * public or not. Reset clears its references in edit mode and stops playback while playing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

public class ObvobexInterpolator : MonoBehaviour
{
  public Component target;
	public AnimationClip sourceClip;
	public AnimationCurve curve;
	public string fieldName;
  public float interpolationValue;
  bool _evaluateAutomatically = false;
  float _currentTimeLast = 0f;
	float _currentTime = 100.0123f * 1000f * 10f;

	void Awake ()
	{
		if (target == null)
		{
			Debug.Log("Interpolator has no target!");
			return;
		}

    RegisterInterpolator();
	}
	public void Reset()
	{
		if (Application.isPlaying)
		{
			ResetRuntime();
			return;
		}

		target = null;
		sourceClip = null;
		curve = null;
		fieldName = null;
	}
	private void ResetRuntime()
	{
    StopAllCoroutines();
    _evaluateAutomatically = false;
		_currentTime = 100.0123f * 1000f * 10f;
	}

  public float Evaluate(float time)
  {
    if (curve == null)
    {
      return 0f;
    }
    // While _currentTime still holds its starting value, _currentTimeLast keeps its previous
    // value.
    if (_currentTime != 100.0123f * 1000f * 10f)
    {
      _currentTimeLast = _currentTime;
    }
    return curve.Evaluate(time);
  }

  public float EvaluateAutomatically()
  {
    if (curve == null)
    {
      return 0f;
    }
    // A finished run leaves _currentTime past the last key, so a later call restarts;
    // StartCoroutine runs WorkAuto up to its first yield, so _currentTime is already 0 when
    // Evaluate reads it.
    if (_evaluateAutomatically == false)
    {
      if (_currentTime > 0f)
      {
        StartCoroutine(WorkAuto());
      }
    }
    return Evaluate(_currentTime);
  }
  public float GetCurrentTimeForEditor()
  {
    return _currentTimeLast;
  }
  IEnumerator WorkAuto()
  {
    _evaluateAutomatically = true;
		_currentTime = 0f;
    // The run lasts until the last key's time, so the curve needs at least one key.
    float finishTime = curve.keys[curve.keys.Length - 1].time;
    while (_currentTime <= finishTime)
    {
      yield return null;
			_currentTime += Time.deltaTime;
    }
    _evaluateAutomatically = false;
  }
  
  private void RegisterInterpolator()
  {
    FieldInfo field = target.GetType().GetField(fieldName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
    if (field == null)
    {
      return;
    }
    field.SetValue(target, this);
  }
}
