using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using BrameToUtil;
using UnityEngine;
using UnityEngine.UI ;

public class ButtonRotateAni : MonoBehaviour
{
	private Sequence _sequence;
	private void Start()
	{
		_sequence = DOTween.Sequence();
		float eulerAngles_1 = 10f;
        
		// Loops forever; each cycle is a 0.5 s tilt, a 1 s spring back and a 1 s pause, so 2.5 s
		// in all.
		TweenerCore<Quaternion, Vector3, QuaternionOptions> tweenerCore_Rotate1 = gameObject.transform.DORotate(new Vector3(0f,0f,eulerAngles_1),0.5f);
		TweenerCore<Quaternion, Vector3, QuaternionOptions> tweenerCore_Rotate2 = gameObject.transform.DORotate(new Vector3(0f,0, 0f), 1f).SetEase(Ease.OutElastic);
		_sequence.SetDelay(1f);
		_sequence.Append(tweenerCore_Rotate1);
		_sequence.Append(tweenerCore_Rotate2);
		_sequence.AppendInterval(1f);
		_sequence.SetLoops(-1, LoopType.Restart);
	}

	private void OnDestroy()
	{
		// Without this, the endless sequence would outlive this object.
		_sequence.Kill();
	}
}
