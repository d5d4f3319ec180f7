/*
 * Rocks this object endlessly: after a one-second delay it turns to 10 degrees on Z, springs back
 * to zero with an elastic ease, waits a second and restarts.
 */
using DG.Tweening;
using BrameToUtil;
using UnityEngine;
using UnityEngine.UI ;

public class ButtonRotateAni : MonoBehaviour
{
	private Sequence _sequence;
	private void Start()
	{
		_sequence = DOTween.Sequence();
        
		_sequence.SetDelay(1f);
		_sequence.Append(gameObject.transform.DORotate(new Vector3(0f, 0f, 10f), 0.5f));
		_sequence.Append(gameObject.transform.DORotate(new Vector3(0f, 0f, 0f), 1f).SetEase(Ease.OutElastic));
		_sequence.AppendInterval(1f);
		_sequence.SetLoops(-1, LoopType.Restart);
	}

	private void OnDestroy()
	{
		_sequence.Kill();
	}
}
