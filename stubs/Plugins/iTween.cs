// Stand-in for iTween and its UGUI helper iTweenUGUI: Hash and a linear ScaleTo only.
using System;
using System.Collections;
using UnityEngine;

public static class iTween
{
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }
}

public static class iTweenUGUI
{
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        iTweenScale tween = target.GetComponent<iTweenScale>();
        if (!tween)
        {
            tween = target.AddComponent<iTweenScale>();
        }
        tween.from = target.transform.localScale;
        tween.to = (Vector3)args["scale"];
        tween.duration = Convert.ToSingle(args["time"]);
        tween.ResetToBeginning();
        tween.enabled = true;
    }
}

// The same linear tween as TweenPosition's, on the local scale.
public class iTweenScale : UITweener
{
    protected override void Apply(Vector3 value)
    {
        transform.localScale = value;
    }
}
