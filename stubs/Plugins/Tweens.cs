// Stand-in for NGUI's TweenPosition and TweenRotation: while enabled, a linear tween of the local position / rotation from `from` to `to`.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public Vector3 from, to;
    public float duration = 1f;
    float elapsed;

    void OnEnable()
    {
        elapsed = 0;
    }

    void Update()
    {
        if (elapsed >= duration)
        {
            return;
        }
        elapsed = Mathf.Min(elapsed + Time.deltaTime, duration);
        Apply(Vector3.Lerp(from, to, duration > 0 ? elapsed / duration : 1));
    }

    public void ResetToBeginning()
    {
        elapsed = 0;
        Apply(from);
    }

    protected abstract void Apply(Vector3 value);
}

public class TweenPosition : UITweener
{
    protected override void Apply(Vector3 value)
    {
        transform.localPosition = value;
    }
}

public class TweenRotation : UITweener
{
    protected override void Apply(Vector3 value)
    {
        transform.localEulerAngles = value;
    }
}
