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
        tween.time = Convert.ToSingle(args["time"]);
        tween.elapsed = 0;
        tween.enabled = true;
    }
}

public class iTweenScale : MonoBehaviour
{
    internal Vector3 from, to;
    internal float time, elapsed;

    void Update()
    {
        elapsed += Time.deltaTime;
        float k = time > 0 ? Mathf.Min(1, elapsed / time) : 1;
        transform.localScale = Vector3.Lerp(from, to, k);
        if (k >= 1)
        {
            enabled = false;
        }
    }
}
