/*
 * In edit mode, fills Vals with a 100-step series each time Check is ticked, then clears Check so
 * the series is built only once per tick.
 */
using UnityEngine;
[ExecuteInEditMode]
public class FuelFormula : MonoBehaviour {

    public float[] Vals;
    public float StartVal=35f;
    public float Diff=0.5f;
    public int level=1;
    public float Threshold=20f;
    public bool Check;
    void OnEnable()
    {
        Vals = new float[100];
    }

    void Update()
    {
        if (Check)
        {
            level = 1;
            for (int j = 0; j < Vals.Length; j++)
            {
                if (j == 0)
                {
                    Vals[0] = StartVal;

                }
                else
                {
                    // The defaults give 35, then 35 + 20/0.5 = 75, then 75 + 20/1 = 95, then 95 +
                    // 20/1.5 ≈ 108.3, so each step shrinks as level grows.
                    Vals[j] = Vals[j - 1] + Threshold / (level * Diff);
                    level++;
                }
            }
            Check = false;
        }
    }

}
